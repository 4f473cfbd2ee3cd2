// Stand-in for the iTween tweening library: MoveTo eases an object to x and y (local when "islocal")
// over "time", then sends "onComplete" to "onCompleteTarget".
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { easeInOutQuad }

	private Hashtable args;
	private Vector3 from;
	private float elapsed;

	public static Hashtable Hash (params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void MoveTo (GameObject target, Hashtable args)
	{
		target.AddComponent<iTween>().args = args;
	}

	private bool IsLocal { get { return args["islocal"] is bool isLocal && isLocal; } }

	void Start () {
		from = IsLocal ? transform.localPosition : transform.position;
	}

	void Update () {
		elapsed += Time.deltaTime;
		float p = Mathf.Clamp(elapsed / (float)args["time"], 0f, 1f);
		// Ignores any "easetype" in the hash and always eases in and out quadratically, where
		// iTween applies the given ease type.
		float eased = p < 0.5f ? 2f * p * p : 1f - 2f * (1f - p) * (1f - p);
		Vector3 to = new Vector3((float)args["x"], (float)args["y"], from.z);
		Vector3 position = from + (to - from) * eased;

		if (IsLocal) {
			transform.localPosition = position;
		} else {
			transform.position = position;
		}

		if (p >= 1f) {
			Destroy(this);
			((GameObject)args["onCompleteTarget"]).SendMessage((string)args["onComplete"]);
		}
	}
}
