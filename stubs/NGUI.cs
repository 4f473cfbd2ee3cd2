// Stand-in for the NGUI widgets that the scripts use: a label's text, a sprite's name and a slider's
// value. Nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text = "";
}

public class UISprite : MonoBehaviour {
	public string spriteName = "";
}

public class UISlider : MonoBehaviour {
	public float value = 1f;
}
