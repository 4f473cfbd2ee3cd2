/// <summary>
/// The game's shared enums and values.
/// </summary>
public static class Constants {
	public const int kLiveCombinations = 3;

	public enum PlayerState {
		kPlayerIdle,
		kPlayerWalking,
		kPlayerRunning,
		kPlayerJumpingUp,
		kPlayerJumpingDown,
		kPlayerAttacking,
		kPlayerTakingDamage,
		kPlayerDead
	}

	public enum GameType {
		kGameTypeNormal,
		kGameTypeAdventures,
		kGameTypeBattles
	}

	public enum ExtraType {
		kExtraNone,
		kExtraCrocodile
	}

	// Starts at 1: the menu's kill counters read GetKills(i + 1).
	public enum EnemyType {
		kEnemyTypeSmall = 1,
		kEnemyTypeMedium,
		kEnemyTypeLarge
	}
}
