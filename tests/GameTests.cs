/*
 * Drives the game end to end by feeding command lines to Program.Execute and checking the text
 * from Program.Screen, or by reading scene objects, PlayerPrefs and Controller state directly.
 * Open registers the scenes, loads one, advances one frame and then runs the commands. Launch
 * first wipes PlayerPrefs. Printed captures what scripts write to the console while an action
 * runs. The tests share static state: the engine's object list, PlayerPrefs, Time and Console.Out.
 * Parallel runs are turned off because tests running at once would see each other's objects and
 * output.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job through the example's scenes and commands, as a player would run it.
/// </summary>
public class GameTests {
	/// <summary>
	/// Lines run strictly in order and only the screen after the last one is returned, so earlier
	/// lines only have to leave the game in the state being checked.
	/// </summary>
	private static string Run (params string[] lines)
	{
		foreach (string line in lines) {
			Program.Execute(line);
		}
		return Program.Screen();
	}

	private static string Open (string scene, params string[] lines)
	{
		Scenes.Register();
		Application.LoadLevel(scene);
		Engine.Frame();
		return Run(lines);
	}

	// A first launch: nothing saved yet.
	private static string Launch (params string[] lines)
	{
		PlayerPrefs.DeleteAll();
		return Open("MenuScene", lines);
	}

	private static T Find<T> (string name) where T : Component
	{
		// The stub's GameObject.Find skips inactive objects, so a missing or inactive name throws
		// NullReferenceException here rather than returning null.
		return GameObject.Find(name).GetComponent<T>();
	}

	private static string Printed (Action action)
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		// Console.Out is restored in finally, so a throwing action doesn't leave later tests
		// writing into this buffer; the text is read only after the swap back.
		try {
			action();
		} finally {
			Console.SetOut(console);
		}
		return output.ToString();
	}

	[Fact]
	public void MenuOpensOnSavedProgressWithAnInterstitial ()
	{
		// Saved progress is made by direct Controller calls: 250 meat and one stamina step, which
		// the screen below shows as 2 stamina bars priced 200 against 1 bar and 100 for the
		// others.
		Launch();
		Controller.UpdateCurrency(250);
		Controller.UpdateStamina();

		// Only the second open and its 1.1-second wait are captured, so the interstitial line must
		// come from reopening the menu.
		string printed = Printed(() => Open("MenuScene", "wait 1.1"));
		string screen = Run("Menu ShowUpgradesMenu", "wait 0.5");

		Assert.Contains("Interstitial ad shows", printed);
		Assert.Contains("UpgradesMenu\nMeat: 250\nRewardVideo: 100\nStrengthBars: 1 lit\nSpeedBars: 1 lit\nStaminaBars: 2 lit\nStrengthPrice: 100\nSpeedPrice: 100\nStaminaPrice: 200", screen);
	}

	[Fact]
	public void PanelsSlideButNotWhileThePopupShows ()
	{
		Assert.StartsWith("== MenuScene\nKillsMenu", Launch("Menu ShowKillsMenu", "wait 0.5"));
		Assert.StartsWith("== MenuScene\nMainMenu", Run("Menu HideKillsMenu", "wait 0.5"));

		// The second ShowRewardedVideo leaves the "not available" popup up, and ShowBattlesMenu
		// then leaves MainMenu in front; once HideUpgradesPopup runs, the same command slides
		// BattlesMenu in.
		string screen = Run("Menu ShowRewardedVideo", "Menu ShowRewardedVideo", "Menu ShowBattlesMenu", "wait 0.5");
		Assert.StartsWith("== MenuScene\nMainMenu", screen);
		Assert.Contains("Popup: Video not available.", screen);

		Assert.StartsWith("== MenuScene\nBattlesMenu", Run("Menu HideUpgradesPopup", "Menu ShowBattlesMenu", "wait 0.5"));
	}

	[Fact]
	public void UpgradesPayLightABarAndRaiseThePriceUntilTen ()
	{
		Launch("Menu ShowUpgradesMenu", "wait 0.5");
		Controller.UpdateCurrency(100);

		// 100 meat pays one strength step exactly: meat 100 to 0, bars 1 to 2 lit, price 100 to
		// 200; speed still costs 100, so the next upgrade with 0 meat gets the popup.
		string screen = Run("Menu UpgradeStength");
		Assert.Contains("Meat: 0\nRewardVideo: 100\nStrengthBars: 2 lit", screen);
		Assert.Contains("StrengthPrice: 200", screen);
		Assert.Contains("Popup: Not enough meat units to upgrade.  Watch video", Run("Menu UpgradeSpeed"));

		// Eight free stamina steps take the bars from 1 to 9; the price then is 9 × 100 = 900, so
		// the 900 meat leaves 0, and at 10 bars the price line is gone.
		for (int i = 0; i < 8; i++) {
			Controller.UpdateStamina();
		}
		Controller.UpdateCurrency(900);
		screen = Run("Menu HideUpgradesPopup", "Menu UpgradeStamina");
		Assert.Contains("StaminaBars: 10 lit", screen);
		Assert.DoesNotContain("StaminaPrice", screen);
		Assert.Equal(0, Controller.GetCurrency());
	}

	[Fact]
	public void RewardedVideoCreditsMeatOnceUntilCachedAgain ()
	{
		// The first video credits 100 meat and the RewardVideo line goes from 100 to 150; the
		// second finds no video, so the total stays at 100 rather than 200.
		string screen = Launch("Menu ShowUpgradesMenu", "wait 0.5", "Menu ShowRewardedVideo", "Menu ShowRewardedVideo");

		Assert.Contains("Meat: 100\nRewardVideo: 150", screen);
		Assert.Contains("Popup: Video not available.", screen);
		Assert.Equal(100, Controller.GetTotalCurrency());
	}

	[Fact]
	public void PlayLoadsWithItsGameTypeButALockedAdventureStays ()
	{
		// A locked adventure only prints its message, and after a second the screen is still the
		// menu scene.
		Assert.Contains("still locked 2", Printed(() => Launch("Menu LoadAdventure 2", "wait 1")));
		Assert.StartsWith("== MenuScene", Program.Screen());

		Assert.StartsWith("== GamePlayScene", Launch("Menu LoadAdventure 1", "wait 1"));
		Assert.Equal(Constants.GameType.kGameTypeAdventures, Controller.GetGameType());

		string screen = Launch("Menu StartBattle kEnemyTypeMedium", "wait 1");
		Assert.Equal(Constants.GameType.kGameTypeBattles, Controller.GetGameType());
		// Only the enemy named by the battle command shows a health line, one medium enemy at 60.
		Assert.Equal(new[] { "MediumEnemy: health 60" }, screen.Split('\n').Where(line => line.Contains("health")));

		Launch("Menu StartWildPlay", "wait 1");
		Assert.Equal(Constants.GameType.kGameTypeNormal, Controller.GetGameType());
	}

	[Fact]
	public void TheMenuPlayerRunsAndTheEnemyChasesLater ()
	{
		Launch("wait 1");
		// A second in, the menu player has moved forward along z while the enemy still stands at x
		// = -8; by four seconds the enemy has moved and plays Run.
		Assert.True(Find<Transform>("MenuPlayer").position.z > 0f);
		Assert.Equal(-8f, Find<Transform>("MenuEnemy").position.x);

		Run("wait 3");
		Assert.True(Find<Transform>("MenuEnemy").position.x > -8f);
		Assert.True(Find<Animation>("MenuEnemy").IsPlaying("Run"));
	}

	[Fact]
	public void ThePlayerWalksRunsAndStopsAfterTheIntroInsideTheLimits ()
	{
		// The Move given 0.52 s in leaves the player idle at z = 0; the same Move afterwards walks
		// 3.6 along z in a second, and a 0,30 run ends exactly at z = 100.00.
		Assert.Contains("kPlayerIdle at (0.00, 16.86, 0.00)", Launch("Menu StartWildPlay", "wait 0.52", "Player Move 0,1 kPlayerWalking", "wait 1"));
		Assert.Contains("kPlayerWalking at (0.00, 16.86, 3.60) heading 0 clip Walk", Run("Player Move 0,1 kPlayerWalking", "wait 1"));
		Assert.Contains("kPlayerRunning at (0.00, 16.86, 100.00) heading 0 clip Run", Run("Player Move 0,30 kPlayerRunning", "wait 1"));
		Assert.Contains("kPlayerIdle at (0.00, 16.86, 100.00) heading 0 clip Idle", Run("Player Move 0,-1 kPlayerIdle", "wait 1"));

		// Over half a second airborne, walking along x keeps the fall's speed (the stand-in has no gravity: the test gives it).
		Transform player = Find<Transform>("Player");
		player.position = new Vector3(0f, 30f, 0f);
		player.rotation = Quaternion.Euler(0f, 90f, 0f);
		Run("Player Move 0,1 kPlayerWalking", "wait 0.6");
		Find<Rigidbody>("Player").velocity = new Vector3(0f, -5f, 0f);
		Run("wait 0.5");
		// 27.5 is 30 − 5 × 0.5: the velocity the test sets has to last the whole half second while
		// the walk goes on.
		Assert.Equal(27.5f, player.position.y, 2);
	}

	[Fact]
	public void AttacksAlternateHurtEnemiesWithinTenAndGoBackToIdle ()
	{
		Launch("Menu StartWildPlay", "wait 1");
		// The first attack's screen shows both enemies' health; 0.8 s later the player is idle,
		// and the next attack must use the other of Attack1 and Attack2, whichever came first.
		string first = Run("Player Attack");
		Assert.Contains("kPlayerAttacking", first);
		Assert.Contains("SmallEnemy: health 20\nMediumEnemy: health 60", first);

		Assert.Contains("kPlayerIdle", Run("wait 0.8"));
		string second = Run("Player Attack");
		Assert.Contains(first.Contains("clip Attack1") ? "clip Attack2" : "clip Attack1", second);
	}

	[Fact]
	public void LockOnProvokesEnemiesButNotTheCrocodileAndTheyHurt ()
	{
		Launch("Menu StartWildPlay", "wait 0.6");
		// The crocodile is placed at the player's height, 8 units along −x; after 1.5 s the small
		// enemy can't be provoked while the crocodile still can.
		Find<Transform>("Crocodile").position = new Vector3(-8f, 16.8569f, 0f);
		Run("wait 1.5");

		Assert.False(Find<Enemy>("SmallEnemy").CanProvoke());
		Assert.True(Find<Enemy>("Crocodile").CanProvoke());
		Assert.Contains("kPlayerTakingDamage", Program.Screen());
		Assert.Contains("Stamina: 0.91", Program.Screen());

		// Once dead, the player takes no more damage.
		float stamina = Find<UISlider>("StaminaBar").value;
		Find<KTPlayer>("Player").Die();
		Assert.Contains("kPlayerDead at (0.00, 16.86, 0.00) heading 0 clip Die", Run("wait 1.5"));
		Assert.Equal(stamina - 1.5f / 40f, Find<UISlider>("StaminaBar").value, 3);
	}

	[Fact]
	public void KillsAndMeatAreSavedAndABattleIsWon ()
	{
		// Three attacks, each followed by a second, finish the small battle, and the last
		// AudioSource on the main camera is then expected to hold the "Win" clip.
		Launch("Menu StartBattle kEnemyTypeSmall", "wait 1", "Player Attack", "wait 1", "Player Attack", "wait 1", "Player Attack", "wait 1");
		Assert.Equal("Win", Camera.main.gameObject.GetComponents<AudioSource>().Last().clip.name);

		string screen = Run("wait 2.1", "Menu ShowKillsMenu", "wait 0.5");
		Assert.Contains("KillsMenu\nTotalKills: 1\nTotalMeat: 50\nSmallKills: 1\nMediumKills: 0", screen);
	}

	[Fact]
	public void TouchingTheCrocodileGivesStarsAndUnlocksTheNextAdventure ()
	{
		// Running forward for seven seconds in adventure 1 earns three stars on level 1, opens
		// level 2 with none, and leaves level 3 locked.
		Launch("Menu LoadAdventure 1", "wait 1", "Player Move 0,2 kPlayerRunning", "wait 7");

		string screen = Run("Menu ShowAdventuresMenu", "wait 0.5");
		Assert.Contains("LevelButton_1: 3 stars\nLevelButton_2: 0 stars\nLevelButton_3: locked", screen);
	}

	[Fact]
	public void WhenStaminaRunsOutThePlayerDiesAndTheMenuOpensOnUpgrades ()
	{
		Launch("Menu StartWildPlay", "wait 1");
		KTPlayer player = Find<KTPlayer>("Player");
		// Frames run one at a time until the player is dead, capped at 3000, so a player that
		// never dies fails the asserts below instead of hanging the run.
		for (int frame = 0; frame < 3000 && player.State != Constants.PlayerState.kPlayerDead; frame++) {
			Engine.Frame();
		}

		Assert.Contains("clip Die", Program.Screen());
		Assert.Equal("Lose", Camera.main.gameObject.GetComponents<AudioSource>().Last().clip.name);
		Assert.StartsWith("== MenuScene\nUpgradesMenu", Run("wait 3.1"));
	}

	[Fact]
	public void TheNeighbourhoodRotates ()
	{
		// With saved data cleared, load i must contain Neighbourhood_((i − 1) % 3 + 1), so loads 1
		// to 4 show 1, 2, 3 and then 1 again.
		PlayerPrefs.DeleteAll();
		for (int i = 1; i <= 4; i++) {
			Open("GamePlayScene");
			Assert.True(GameObject.Find("Neighbourhood_" + ((i - 1) % 3 + 1)) != null);
		}
	}

	[Fact]
	public void BackgroundTracksRotateDayAndNight ()
	{
		PlayerPrefs.DeleteAll();
		Open("GamePlayScene");
		SoundManager sounds = Find<SoundManager>("SoundManager");

		// The expected track for each call in turn: day alternates Day_2, Day_1 and night Night_1,
		// Night_2, Night_1, each sequence going on where its last call left it.
		string[] played = { "Day_2", "Day_1", "Night_1", "Night_2", "Night_1" };
		bool[] isDay = { true, true, false, false, false };
		for (int i = 0; i < played.Length; i++) {
			sounds.PlayBackgroundSound(isDay[i]);
			Assert.Equal(played[i], Camera.main.audio.clip.name);
		}
	}

	[Fact]
	public void MouseLookTurnsTheCameraUnlessFIsHeld ()
	{
		// A mouse input of x = 1 turns the yaw to 15°, and y = 0.5 pitches by −7.5°, which reads
		// back as 360 − 7.5 = 352.5.
		Open("GamePlayScene", "mouse 1 0.5", "wait 0.02");
		Transform camera = Camera.main.transform;
		Assert.Equal(15f, camera.localEulerAngles.y, 3);
		Assert.Equal(360f - 7.5f, camera.localEulerAngles.x, 3);

		Run("key F 1", "wait 0.1", "key F 0", "mouse 0 0");
		Assert.Equal(15f, camera.localEulerAngles.y, 3);
	}

	[Fact]
	public void KTPlayerPrefsReadsBackWhatItStoredAndZeroForAMalformedValue ()
	{
		KTPlayerPrefs.SetInt("Points", 42);
		Assert.Equal(42, KTPlayerPrefs.GetInt("Points"));

		// The key written here is the name's hash code followed by the name; a bare "42" and a
		// "1$x" stored there directly must both read back as 0.
		PlayerPrefs.SetString("Broken".GetHashCode() + "Broken", "42");
		Assert.Equal(0, KTPlayerPrefs.GetInt("Broken"));
		PlayerPrefs.SetString("Broken".GetHashCode() + "Broken", "1$x");
		Assert.Equal(0, KTPlayerPrefs.GetInt("Broken"));
	}

	[Fact]
	public void KTSliderSetsItsValueAndEmptiesOnce ()
	{
		GameObject bar = new GameObject("Bar");
		UISlider slider = bar.AddComponent<UISlider>();
		KTSlider countdown = bar.AddComponent<KTSlider>();
		int emptied = 0;
		countdown.SliderEmpty += () => emptied++;

		// SetValue(1, 4) sets the slider to 1 / 4 = 0.25.
		countdown.SetValue(1, 4);
		Assert.Equal(0.25f, slider.value);

		countdown.Init(10f);
		countdown.UpdateSlider();
		Assert.Equal(0.998f, slider.value, 4);
		// Two updates after UpdateSliderValue(20) must raise SliderEmpty only once, not once per
		// update.
		countdown.UpdateSliderValue(20f);
		countdown.UpdateSlider();
		countdown.UpdateSlider();
		Assert.Equal(1, emptied);
	}
}
