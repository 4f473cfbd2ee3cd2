using UnityEngine;

/// <summary>
/// Runs one round of play: the stamina countdown, the enemies, kills and meat, and the way back to the
/// menu after a win or a game over.
/// </summary>
public class GameController : MonoBehaviour {
	public KTPlayer player;
	public KTSlider staminaSlider;
	public SoundManager soundManager;
	public Enemy[] enemies;
	public bool isDay = true;

	private static GameController sharedController;

	// Only the first of a win and a game over counts
	private bool isRoundOver = false;

	public static GameController SharedController ()
	{
		return sharedController;
	}

	void Awake () {
		sharedController = this;
	}

	void Start () {
		soundManager.PlayBackgroundSound(isDay);

		if (IsBattle()) {
			soundManager.PlayBattleStartSound();
		}

		staminaSlider.SliderEmpty += GameOver;
		staminaSlider.Init(Controller.GetStamina());
	}

	void Update () {
		staminaSlider.UpdateSlider();
	}

	private bool IsBattle ()
	{
		return Controller.GetGameType() == Constants.GameType.kGameTypeBattles;
	}

	private void Win ()
	{
		if (!isRoundOver) {
			isRoundOver = true;
			soundManager.PlayWinSound();
			Invoke("BackToMenu", 3f);
		}
	}

	private void GameOver ()
	{
		if (!isRoundOver) {
			isRoundOver = true;
			player.Die();
			soundManager.PlayLoseSound();
			Controller.shouldSwitchToUpgrades = true;
			Invoke("BackToMenu", 3f);
		}
	}

	private void BackToMenu ()
	{
		Application.LoadLevel("MenuScene");
	}

	// PUBLIC

	/// <summary>
	/// Called once the intro is over; in battles only the enemies of the battle type come out.
	/// </summary>
	public void CallEnemyGenerator ()
	{
		for (int i = 0; i < enemies.Length; i++) {
			if (!IsBattle() || enemies[i].type == Controller.GetBattleType()) {
				enemies[i].gameObject.SetActive(true);
			}
		}
	}

	public void DamagePlayer (float damage)
	{
		if (player.CanTakeDamage()) {
			player.TakeDamage();
			staminaSlider.UpdateSliderValue(damage);
		}
	}

	public void EnemyKilled (Enemy enemy)
	{
		Controller.UpdateKills(enemy.type);
		Controller.UpdateCurrency(enemy.meatUnits);
		enemy.gameObject.SetActive(false);

		if (IsBattle()) {
			for (int i = 0; i < enemies.Length; i++) {
				if (enemies[i].type == Controller.GetBattleType() && enemies[i].gameObject.activeSelf) {
					return;
				}
			}

			Win();
		}
	}

	/// <summary>
	/// Touching the mate ends the adventure: more stamina left gives more stars.
	/// </summary>
	public void CheckForMateAdventure ()
	{
		if (!isRoundOver) {
			float staminaLeft = staminaSlider.GetComponent<UISlider>().value;
			int stars = (staminaLeft > 2f / 3f) ? 3 : ((staminaLeft > 1f / 3f) ? 2 : 1);

			Controller.CompleteAdventure(Controller.adventureNumber, stars);
			Win();
		}
	}
}
