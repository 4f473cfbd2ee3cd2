/*
 * Plays a menu chase: after chaseStartDelay this object starts running along its hoMove path, and
 * callEnemyDelay later it makes the enemy run, so by default the enemy starts 3.5 seconds in.
 */
using UnityEngine;
using System.Collections;

public class MenuPlayer : MonoBehaviour {
	public MenuEnemy enemy;

	public string runAnimName;
	public float chaseStartDelay = 0.5f;
	public float callEnemyDelay = 3f;
	public float runSpeed = 1f;

	void Start () {
		animation[runAnimName].speed = runSpeed;

		StartCoroutine(Chase());
	}

	private IEnumerator Chase ()
	{
		yield return new WaitForSeconds (chaseStartDelay);

		animation.Play(runAnimName);
		gameObject.GetComponent<hoMove>().StartMove();

		StartCoroutine(CallEnemy());
	}

	private IEnumerator CallEnemy ()
	{
		yield return new WaitForSeconds (callEnemyDelay);
		enemy.Run();
	}
}
