/// <summary>
/// Saved progress through KTPlayerPrefs, and the values the menu hands on to the game for this run.
/// </summary>
public static class Controller {
	/// <summary>
	/// Flags shared between scenes for this run only: GameController.GameOver sets
	/// shouldSwitchToUpgrades.
	/// </summary>
	public static bool shouldSwitchToUpgrades = false;
	public static bool isProVersion = false;
	public static bool canPlayStartingAd = true;
	public static int adventureNumber = 1;

	/// <summary>
	/// Session values live only in static memory and never go to KTPlayerPrefs; they start over
	/// only when the process does.
	/// </summary>
	private static Constants.GameType gameType = Constants.GameType.kGameTypeNormal;
	private static Constants.EnemyType battleType = Constants.EnemyType.kEnemyTypeSmall;
	private static int playerAttackType = 1;

	/// <summary>
	/// Stores the first-launch values once; later calls change nothing.
	/// </summary>
	public static void Init () {
		// The first-launch values are written only while Initialized reads 0, and setting it to 1
		// last ends that.
		if (KTPlayerPrefs.GetInt("Initialized") == 0) {
			KTPlayerPrefs.SetInt("StrengthPoints", 1);
			KTPlayerPrefs.SetInt("SpeedPoints", 1);
			KTPlayerPrefs.SetInt("StaminaPoints", 1);
			KTPlayerPrefs.SetInt("RewardVideoValue", 100);
			KTPlayerPrefs.SetInt("Initialized", 1);
		}
	}

	/// <summary>
	/// A read, add and write on one key: Currency at 500 with a delta of -300 becomes 200. No bound
	/// is applied here.
	/// </summary>
	private static void Add (string key, int delta) {
		KTPlayerPrefs.SetInt(key, KTPlayerPrefs.GetInt(key) + delta);
	}

	// CURRENCY AND KILLS

	public static int GetCurrency () { return KTPlayerPrefs.GetInt("Currency"); }
	public static int GetTotalCurrency () { return KTPlayerPrefs.GetInt("TotalCurrency"); }

	/// <summary>
	/// A gain counts towards the lifetime total too; a spending does not.
	/// </summary>
	public static void UpdateCurrency (int delta) {
		Add("Currency", delta);

		// A spending (negative delta) or a zero delta leaves TotalCurrency as it is; a gain of 50
		// adds 50 to both keys.
		if (delta > 0) {
			Add("TotalCurrency", delta);
		}
	}

	public static int GetKills (int type) { return KTPlayerPrefs.GetInt("Kills" + type); }
	public static int GetTotalKills () { return KTPlayerPrefs.GetInt("TotalKills"); }

	public static void UpdateKills (Constants.EnemyType type) {
		// The cast makes the key use the enum's number, so kEnemyTypeLarge counts under "Kills3".
		Add("Kills" + (int)type, 1);
		Add("TotalKills", 1);
	}

	// UPGRADES

	public static int GetStrengthPoints () { return KTPlayerPrefs.GetInt("StrengthPoints"); }
	public static int GetSpeedPoints () { return KTPlayerPrefs.GetInt("SpeedPoints"); }
	public static int GetStaminaPoints () { return KTPlayerPrefs.GetInt("StaminaPoints"); }

	public static void UpdateStrength () { Add("StrengthPoints", 1); }
	public static void UpdateSpeed () { Add("SpeedPoints", 1); }
	public static void UpdateStamina () { Add("StaminaPoints", 1); }

	/// <summary>
	/// Each price is 100 per point already owned: 3 strength points make the next one cost 300.
	/// </summary>
	public static int GetStrengthUpgradePrice () { return GetStrengthPoints() * 100; }
	public static int GetSpeedUpgradePrice () { return GetSpeedPoints() * 100; }
	public static int GetStaminaUpgradePrice () { return GetStaminaPoints() * 100; }

	// Damage of one attack
	public static int GetStrength () { return GetStrengthPoints() * 10; }
	/// <summary>
	/// Speed is 100 plus 20 per point, so the starting single point gives 120.
	/// </summary>
	public static int GetSpeed () { return 100 + GetSpeedPoints() * 20; }
	// Seconds of stamina in one round
	public static int GetStamina () { return 30 + GetStaminaPoints() * 10; }

	public static int GetRewardVideoValue () { return KTPlayerPrefs.GetInt("RewardVideoValue"); }
	/// <summary>
	/// Each call raises the reward by 50: 100 at first launch, then 150, then 200.
	/// </summary>
	public static void UpdateRewardVideoValue () { Add("RewardVideoValue", 50); }

	// ADVENTURES

	public static bool IsAdventureUnlocked (int num) {
		// Adventure 1 is always open; any other opens only once its key holds 1.
		return num == 1 || KTPlayerPrefs.GetInt("AdventureUnlocked" + num) == 1;
	}

	public static int GetLevelStars (int num) { return KTPlayerPrefs.GetInt("AdventureStars" + num); }

	/// <summary>
	/// Keeps the best stars of the adventure and unlocks the next one.
	/// </summary>
	public static void CompleteAdventure (int num, int stars) {
		// Only a better result is stored: 2 stars after 3 leaves 3.
		if (stars > GetLevelStars(num)) {
			KTPlayerPrefs.SetInt("AdventureStars" + num, stars);
		}

		// The next adventure is unlocked on every completion, even a repeat; finishing adventure 5
		// writes AdventureUnlocked6.
		KTPlayerPrefs.SetInt("AdventureUnlocked" + (num + 1), 1);
	}

	// SCENE ROTATION

	public static int GetDayBackgroundSoundValue () { return KTPlayerPrefs.GetInt("DayBackgroundSound"); }
	public static void SetDayBackgroundSoundValue (int val) { KTPlayerPrefs.SetInt("DayBackgroundSound", val); }
	public static int GetNightBackgroundSoundValue () { return KTPlayerPrefs.GetInt("NightBackgroundSound"); }
	public static void SetNightBackgroundSoundValue (int val) { KTPlayerPrefs.SetInt("NightBackgroundSound", val); }

	public static int GetCombinationValue () { return KTPlayerPrefs.GetInt("LiveCombination"); }

	public static void UpdateCombinationValue () {
		// Cycles 0, 1, 2, 0 with kLiveCombinations at 3.
		KTPlayerPrefs.SetInt("LiveCombination", (GetCombinationValue() + 1) % Constants.kLiveCombinations);
	}

	// SESSION

	public static void SetGameType (Constants.GameType type) { gameType = type; }
	public static Constants.GameType GetGameType () { return gameType; }

	public static void SetBattleType (Constants.EnemyType type) { battleType = type; }
	public static Constants.EnemyType GetBattleType () { return battleType; }

	public static int GetPlayerAttackType () { return playerAttackType; }

	/// <summary>
	/// Switches between attack types 1 and 2.
	/// </summary>
	public static void SetPlayerAttackType () {
		// Starts at 1, so the first call gives 2 and the next gives 1 again.
		playerAttackType = (playerAttackType == 1) ? 2 : 1;
	}
}
