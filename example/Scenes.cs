// The start's part of Unity: builds MenuScene and GamePlayScene as the editor's scenes would hold
// them, with every object and field that the scripts use. Art is only named clips with a length.
using System.Collections;
using UnityEngine;

public static class Scenes {
	/// <summary>
	/// KTPlayer's enemyLayer mask is built from this as 1 &lt;&lt; 8 = 256, so only objects on
	/// layer 8 match it.
	/// </summary>
	public const int kEnemyLayer = 8;

	public static void Register ()
	{
		// The keys must match the names passed to Application.LoadLevel, here and in
		// GameController.BackToMenu.
		Engine.scenes["MenuScene"] = BuildMenu;
		Engine.scenes["GamePlayScene"] = BuildGamePlay;
	}

	/// <summary>
	/// The position is set after the parent, so x, y and z are local to the parent; a null parent
	/// leaves the object at the root.
	/// </summary>
	private static GameObject Make (string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// Gives a new object at its parent's origin carrying one component of type T, and returns that
	/// component.
	/// </summary>
	private static T Make<T> (string name, Transform parent) where T : Component, new()
	{
		return Make(name, parent).AddComponent<T>();
	}

	/// <summary>
	/// Sounds carry only a name and a length, which is all the scripts read.
	/// </summary>
	private static AudioClip Clip (string name, float length)
	{
		return new AudioClip { name = name, length = length };
	}

	/// <summary>
	/// names and lengths are parallel arrays: lengths[i] is the length of names[i], and each clip
	/// is added under its own name.
	/// </summary>
	private static Animation Clips (GameObject go, string[] names, float[] lengths)
	{
		Animation animation = go.AddComponent<Animation>();
		for (int i = 0; i < names.Length; i++) {
			animation.AddClip(new AnimationClip { name = names[i], length = lengths[i] }, names[i]);
		}
		return animation;
	}

	/// <summary>
	/// Ten children named Bar_1 to Bar_10. Program.Describe spots a bar group by its Bar_1 child
	/// and reports how many bars are active as "lit".
	/// </summary>
	private static Transform Bars (string name, Transform panel)
	{
		Transform group = Make(name, panel).transform;
		for (int i = 1; i <= 10; i++) {
			Make<UISprite>("Bar_" + i, group).spriteName = "Bar";
		}
		return group;
	}

	private static void BuildMenu ()
	{
		GameObject menuObject = Make("Menu");
		Menu menu = menuObject.AddComponent<Menu>();
		AudioSource upgradeSound = menuObject.AddComponent<AudioSource>();
		upgradeSound.clip = Clip("Upgrade", 0.5f);
		// With playOnAwake off, the upgrade sound plays only when a script starts it.
		upgradeSound.playOnAwake = false;

		// Hidden panels wait on the side that their Show and Hide calls slide them from.
		Transform ui = menuObject.transform;
		menu.XNegValue = -1000f;
		menu.XPosValue = 1000f;
		// The main panel is the only one at x = 0, so it is the panel Program reports first.
		menu.mainMenuTransform = Make("MainMenu", ui).transform;
		menu.killsMenuTransform = Make("KillsMenu", ui, -1000f).transform;
		menu.upgradesMenuTransform = Make("UpgradesMenu", ui, -1000f).transform;
		menu.adventuresMenuTransform = Make("AdventuresMenu", ui, 1000f).transform;
		menu.loadingMenuTransform = Make("LoadingMenu", ui, 1000f).transform;
		menu.battlesMenuTransform = Make("BattlesMenu", ui, 1000f).transform;

		Transform kills = menu.killsMenuTransform;
		menu.totalKillsLabel = Make<UILabel>("TotalKills", kills);
		menu.totalCurrencyLabel = Make<UILabel>("TotalMeat", kills);
		// The order small, medium, large lines up with EnemyType 1 to 3, which the kill counters
		// read as GetKills(i + 1).
		menu.killCounterLabels = new UILabel[] { Make<UILabel>("SmallKills", kills), Make<UILabel>("MediumKills", kills), Make<UILabel>("LargeKills", kills) };

		Transform upgrades = menu.upgradesMenuTransform;
		menu.availableCurrencyLabel = Make<UILabel>("Meat", upgrades);
		menu.rewardVideoLabel = Make<UILabel>("RewardVideo", upgrades);
		menu.strengthBarGroup = Bars("StrengthBars", upgrades);
		menu.speedBarGroup = Bars("SpeedBars", upgrades);
		menu.staminaBarGroup = Bars("StaminaBars", upgrades);
		// Each price label sits inside its own group object rather than directly on the panel.
		menu.strengthUpgradePriceLabel = Make<UILabel>("StrengthPrice", Make("StrengthPriceGroup", upgrades).transform);
		menu.speedUpgradePriceLabel = Make<UILabel>("SpeedPrice", Make("SpeedPriceGroup", upgrades).transform);
		menu.staminaUpgradePriceLabel = Make<UILabel>("StaminaPrice", Make("StaminaPriceGroup", upgrades).transform);

		menu.upgradesPopup = Make<Popup>("Popup", ui);
		menu.upgradesPopup.messageLabel = Make<UILabel>("Message", menu.upgradesPopup.transform);
		// The popup starts inactive, so Program prints no popup line until a script shows it.
		menu.upgradesPopup.gameObject.SetActive(false);

		menu.levelButtons = Make("LevelButtons", menu.adventuresMenuTransform).transform;
		// Five level buttons, each with three star sprites, a lock sprite and a number label.
		for (int i = 1; i <= 5; i++) {
			LevelButton button = Make<LevelButton>("LevelButton_" + i, menu.levelButtons);
			button.starSprites = new UISprite[3];
			for (int j = 0; j < 3; j++) {
				button.starSprites[j] = Make<UISprite>("Star", button.transform);
				// "Star" has no "Background" in it, so Describe counts all three stars until a
				// script renames the sprite.
				button.starSprites[j].spriteName = "Star";
			}
			button.lockSprite = Make<UISprite>("Lock", button.transform);
			button.numberLabel = Make<UILabel>("Number", button.transform);
		}

		// The chase in the menu's background: the enemy starts after the player, on the same way.
		Vector3[] way = { new Vector3(0f, 0f, 20f), new Vector3(20f, 0f, 20f), new Vector3(20f, 0f, 0f) };
		// The enemy starts 8 units along x from the player, who stands at the origin.
		GameObject menuEnemyObject = Make("MenuEnemy", null, -8f);
		Clips(menuEnemyObject, new[] { "Run" }, new[] { 0.6f });
		menuEnemyObject.AddComponent<hoMove>().waypoints = way;
		MenuEnemy menuEnemy = menuEnemyObject.AddComponent<MenuEnemy>();
		menuEnemy.runAnimName = "Run";

		GameObject menuPlayerObject = Make("MenuPlayer");
		Clips(menuPlayerObject, new[] { "Run" }, new[] { 0.6f });
		menuPlayerObject.AddComponent<hoMove>().waypoints = way;
		MenuPlayer menuPlayer = menuPlayerObject.AddComponent<MenuPlayer>();
		menuPlayer.runAnimName = "Run";
		menuPlayer.enemy = menuEnemy;
	}

	private static Enemy MakeEnemy (string name, Constants.EnemyType type, int health, int meatUnits, float x, float y, float z)
	{
		// Enemies go to the root at the given world position.
		GameObject go = Make(name, null, x, y, z);
		go.layer = kEnemyLayer;
		Collider box = go.AddComponent<Collider>();
		// A 2 x 2 x 2 box with its center 1 unit up, so it spans from the feet to 2 units above
		// them.
		box.center = new Vector3(0f, 1f, 0f);
		box.size = new Vector3(2f, 2f, 2f);
		Enemy enemy = go.AddComponent<Enemy>();
		enemy.type = type;
		enemy.health = health;
		enemy.meatUnits = meatUnits;
		// Enemies start inactive and only appear when GameController.CallEnemyGenerator activates
		// them.
		go.SetActive(false);
		return enemy;
	}

	private static void BuildGamePlay ()
	{
		const float y = 16.8569f;	// KTPlayer's minYPos: the terrain's top

		// The terrain box is 10 high and centered 5 below y, so its top lies exactly at y.
		GameObject terrain = Make("Terrain", null, 0f, y - 5f);
		terrain.tag = "Terrain";
		terrain.AddComponent<Collider>().size = new Vector3(300f, 10f, 300f);

		// The player's feet rest on the terrain top.
		GameObject playerObject = Make("Player", null, 0f, y);
		playerObject.AddComponent<Rigidbody>();
		Collider body = playerObject.AddComponent<Collider>();
		body.center = new Vector3(0f, 1f, 0f);
		body.size = new Vector3(1f, 2f, 1f);
		KTPlayer player = playerObject.AddComponent<KTPlayer>();
		// Both x and z are bounded to -100 to 100.
		player.xUpLimit = player.zUpLimit = 100f;
		player.xDownLimit = player.zDownLimit = -100f;
		player.sphereRadius = 15f;
		player.enemyLayer.value = 1 << kEnemyLayer;
		player.model = Make("Model", playerObject.transform);
		// Seven clips, each given the length at the same index in the second array: Run lasts 0.8
		// s and Die 1.5 s.
		Clips(player.model, new[] { "Idle", "Walk", "Run", "Attack1", "Attack2", "Damage", "Die" }, new[] { 1f, 1f, 0.8f, 0.6f, 0.7f, 0.5f, 1.5f });
		player.startingClip = Clip("Roar", 2f);
		player.attackingClip = Clip("Bite", 0.5f);
		player.runningClip = Clip("Steps", 1f);

		// The camera starts 5 units above the player's feet and 10 units back along z.
		GameObject cameraObject = Make("Main Camera", null, 0f, y + 5f, -10f);
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera>();
		// The camera's looping source is the one that carries background sound.
		cameraObject.AddComponent<AudioSource>().loop = true;
		cameraObject.AddComponent<MouseLook>();
		cameraObject.AddComponent<Intro>();

		SoundManager sounds = Make<SoundManager>("SoundManager", null);
		sounds.dayBackgroundClips = new[] { Clip("Day_1", 60f), Clip("Day_2", 60f) };
		sounds.nightBackgroundClips = new[] { Clip("Night_1", 60f), Clip("Night_2", 60f) };
		sounds.battleStartClip = Clip("BattleStart", 2f);
		sounds.winClip = Clip("Win", 2f);
		sounds.loseClip = Clip("Lose", 2f);

		LiveSceneHandler live = Make<LiveSceneHandler>("LiveSceneHandler", null);
		// One inactive child per neighbourhood: three here, matching the 0, 1, 2 cycle of
		// Controller.UpdateCombinationValue.
		live.liveCombinations = new GameObject[Constants.kLiveCombinations];
		for (int i = 0; i < live.liveCombinations.Length; i++) {
			live.liveCombinations[i] = Make("Neighbourhood_" + (i + 1), live.transform);
			live.liveCombinations[i].SetActive(false);
		}

		GameController controller = Make<GameController>("GameController", null);
		controller.player = player;
		controller.soundManager = sounds;
		GameObject staminaBar = Make("StaminaBar");
		staminaBar.AddComponent<UISlider>();
		// The UISlider and the KTSlider share one object. Program and
		// GameController.CheckForMateAdventure both read the stamina fraction from that UISlider's
		// value.
		controller.staminaSlider = staminaBar.AddComponent<KTSlider>();

		// The crocodile has the Large type, so a Large battle brings it out together with
		// LargeEnemy, since CallEnemyGenerator filters by type alone.
		Enemy crocodile = MakeEnemy("Crocodile", Constants.EnemyType.kEnemyTypeLarge, 100, 200, 0f, y, 25f);
		crocodile.extra = Constants.ExtraType.kExtraCrocodile;
		crocodile.gameObject.tag = "Crocodile";
		controller.enemies = new[] {
			MakeEnemy("SmallEnemy", Constants.EnemyType.kEnemyTypeSmall, 30, 50, 6f, y, 0f),
			MakeEnemy("MediumEnemy", Constants.EnemyType.kEnemyTypeMedium, 60, 100, -40f, y, 0f),
			MakeEnemy("LargeEnemy", Constants.EnemyType.kEnemyTypeLarge, 100, 200, 40f, y, 0f),
			crocodile
		};
	}

	/// <summary>
	/// The intro's camera animation: its closing event tells the player, after the first frame.
	/// </summary>
	private class Intro : MonoBehaviour {
		/// <summary>
		/// Starting the coroutine runs it up to the yield, and the Engine resumes it no sooner than
		/// the next frame. By then every behaviour built by the scene has had Awake and Start,
		/// including GameController, which is made after the camera.
		/// </summary>
		IEnumerator Start () {
			yield return null;
			GameObject.Find("Player").SendMessage("CameraRotationComplete");
		}
	}
}
