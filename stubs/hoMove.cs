// Stand-in for Simple Waypoint System's hoMove: StartMove moves the object through its waypoints at
// its speed.
using UnityEngine;

public class hoMove : MonoBehaviour {
	public Vector3[] waypoints = new Vector3[0];
	public float speed = 5f;

	private int nextWaypoint = -1;

	public void StartMove ()
	{
		nextWaypoint = 0;
	}

	void Update () {
		if (nextWaypoint >= 0 && nextWaypoint < waypoints.Length) {
			Vector3 way = waypoints[nextWaypoint] - transform.position;
			float step = speed * Time.deltaTime;

			if (way.magnitude <= step) {
				transform.position = waypoints[nextWaypoint++];
			} else {
				transform.position = transform.position + way.normalized * step;
			}
		}
	}
}
