/*
 * Sets the run clip speed at start; Run then cross-fades that clip and starts the hoMove path.
 */
using UnityEngine;

public class MenuEnemy : MonoBehaviour {
	public string runAnimName;
	public float runAnimSpeed = 1f;

	void Start () {
		animation[runAnimName].speed = runAnimSpeed;
	}

	public void Run ()
	{
		animation.CrossFade(runAnimName);
		gameObject.GetComponent<hoMove>().StartMove();
	}
}
