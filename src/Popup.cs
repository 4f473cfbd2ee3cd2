/*
 * Message box shown by Init and hidden by Hide; IsPopupActive reads only the object's own active
 * flag.
 */
using UnityEngine;

public class Popup : MonoBehaviour {
	public UILabel messageLabel;

	void Start () {}

	public void Init (string text)
	{
		messageLabel.text = text;
		gameObject.SetActive(true);
	}

	public void Hide ()
	{
		gameObject.SetActive(false);
	}

	public bool IsPopupActive ()
	{
		return gameObject.activeSelf;
	}
}
