using UnityEngine;
using System.Collections;

/// <summary>
/// Prey that the player hunts: once provoked it attacks the player within range until it dies.
/// </summary>
public class Enemy : MonoBehaviour {
	public Constants.EnemyType type = Constants.EnemyType.kEnemyTypeSmall;
	public Constants.ExtraType extra = Constants.ExtraType.kExtraNone;
	public int health = 100;
	public int meatUnits = 50;
	public float attackRange = 10f;
	public float attackDamage = 2f;	// Seconds of stamina taken by one attack
	public float attackInterval = 1.5f;

	private bool isProvoked = false;
	private bool isDead = false;

	// Set to false by the player once the enemy has been inside the lock-on sphere
	public bool IsSafe { get; set; } = true;

	public bool CanProvoke ()
	{
		return !isDead && !isProvoked;
	}

	public void Provoked ()
	{
		isProvoked = true;

		StartCoroutine(AttackPlayer());
	}

	private IEnumerator AttackPlayer ()
	{
		while (!isDead) {
			yield return new WaitForSeconds(attackInterval);

			GameController controller = GameController.SharedController();

			if (!isDead && Vector3.Distance(transform.position, controller.player.transform.position) <= attackRange) {
				controller.DamagePlayer(attackDamage);
			}
		}
	}

	public void ApplyDamage (int damage)
	{
		if (!isDead) {
			health -= damage;

			if (health <= 0) {
				isDead = true;
				GameController.SharedController().EnemyKilled(this);
			}
		}
	}
}
