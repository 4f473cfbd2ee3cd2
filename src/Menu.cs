/*
 * Runs the main menu. Start copies saved progress from Controller into labels, level buttons and
 * upgrade bars, and the public callbacks slide panels in pairs with iTween, buy upgrades and start
 * games. A game starts by setting sceneToLoad and sliding to the loading panel; the scene loads
 * only when the slide's completion callback runs. Every slide is refused while the popup is open
 * or another slide is running, and purchases refresh all shown data through UpdateData.
 */
using UnityEngine;

public class Menu : MonoBehaviour {
	/// <summary>
	/// Local x offsets that hidden panels are moved to, one for each side; only the X pair is used
	/// in this class.
	/// </summary>
	public float XNegValue;
	public float XPosValue;
	public float YNegValue;
	public float YPosValue;

	public Transform mainMenuTransform;
	public Transform killsMenuTransform;
	public Transform upgradesMenuTransform;
	public Transform adventuresMenuTransform;
	public Transform loadingMenuTransform;
	public Transform battlesMenuTransform;

	public Transform strengthBarGroup;
	public Transform speedBarGroup;
	public Transform staminaBarGroup;

	public Popup upgradesPopup;

	public Transform levelButtons;

	public UILabel totalKillsLabel;

	public UILabel strengthUpgradePriceLabel;
	public UILabel speedUpgradePriceLabel;
	public UILabel staminaUpgradePriceLabel;
	public UILabel availableCurrencyLabel;

	public UILabel totalCurrencyLabel;
	public UILabel rewardVideoLabel;
	public UILabel[] killCounterLabels;

	/// <summary>
	/// Non-null only between StartGame and the end of its slide.
	/// </summary>
	private string sceneToLoad = null;

	/// <summary>
	/// True from the start of a slide until the first MovementComplete call.
	/// </summary>
	private bool isMoving;

	void Start () {
		Controller.Init();

		isMoving = false;
		sceneToLoad = null;

		UpdateData();

		//Directly Displaying upgrades menu before game play
		if (Controller.shouldSwitchToUpgrades) {
			// Cleared before use so a later return to the menu opens the main panel again.
			Controller.shouldSwitchToUpgrades = false;
			ShowUpgradesMenu(true);
		}

		// Deferred by one second; the ad is shown only when isProVersion is false and the
		// controller allows a starting ad.
		Invoke("CheckForStartingAd", 1f);
	}

	private void CheckForStartingAd ()
	{
		if (!Controller.isProVersion && Controller.canPlayStartingAd) {
			AdManager.ShowInterstial();
		}
	}

	private void UpdateData ()
	{
		totalKillsLabel.text = Controller.GetTotalKills().ToString();
		totalCurrencyLabel.text = Controller.GetTotalCurrency().ToString();
		availableCurrencyLabel.text = Controller.GetCurrency().ToString();
		rewardVideoLabel.text = Controller.GetRewardVideoValue().ToString();

		for (int i = 0; i < killCounterLabels.Length; i++) {
			killCounterLabels[i].text = Controller.GetKills(i + 1).ToString();
		}

		// Buttons are looked up by the names LevelButton_1 to LevelButton_n, where n is the child
		// count, so every child must follow that naming.
		for (int i = 0; i < levelButtons.childCount; i++) {
			LevelButton levelButton = levelButtons.FindChild("LevelButton_" + (i + 1)).gameObject.GetComponent<LevelButton>();

			bool isUnlocked = Controller.IsAdventureUnlocked(i + 1);
			int stars = Controller.GetLevelStars(i + 1);

			levelButton.Init(i + 1, isUnlocked, stars);
		}

		int strengthVal = Controller.GetStrengthPoints();
		int speedVal = Controller.GetSpeedPoints();
		int staminaVal = Controller.GetStaminaPoints();

		UpdateBars(strengthBarGroup, strengthVal);
		UpdateBars(speedBarGroup, speedVal);
		UpdateBars(staminaBarGroup, staminaVal);

		// At 10 points an upgrade is maxed, so its price label's parent is hidden instead of
		// filled in.
		if (strengthVal >= 10) {
			strengthUpgradePriceLabel.transform.parent.gameObject.SetActive(false);
		} else {
			strengthUpgradePriceLabel.text = Controller.GetStrengthUpgradePrice().ToString();
		}

		if (speedVal >= 10) {
			speedUpgradePriceLabel.transform.parent.gameObject.SetActive(false);
		} else {
			speedUpgradePriceLabel.text = Controller.GetSpeedUpgradePrice().ToString();
		}

		if (staminaVal >= 10) {
			staminaUpgradePriceLabel.transform.parent.gameObject.SetActive(false);
		} else {
			staminaUpgradePriceLabel.text = Controller.GetStaminaUpgradePrice().ToString();
		}
	}

	private void UpdateBars (Transform barsParent, int currentValue)
	{
		// Example: a value of 3 with ten children shows Bar_1 to Bar_3 and hides Bar_4 to Bar_10.
		for (int i = 0; i < barsParent.childCount; i++) {
			GameObject spriteGo = barsParent.FindChild("Bar_" + (i + 1)).gameObject;

			if (currentValue >= (i + 1)) {
				spriteGo.SetActive(true);
			} else {
				spriteGo.SetActive(false);
			}
		}
	}

	private void Move (Transform panel1, Transform panel2, Vector2 panel1TargetPos, Vector2 panel2TargetPos, bool isInstant = false)
	{
		// All panel moves are blocked while the popup is open or a slide is in progress.
		if (!IsPopupShowing() && !isMoving) {
			isMoving = true;

			// An instant move completes at once, so a pending scene would load immediately.
			if (isInstant) {
				panel1.localPosition = panel1TargetPos;
				panel2.localPosition = panel2TargetPos;

				MovementComplete();
			} else {
				// Both tweens call MovementComplete; the first call clears isMoving and
				// sceneToLoad, so the second finds nothing to load.
				iTween.MoveTo(panel1.gameObject, iTween.Hash("time", 0.5f, "islocal", true, "x", panel1TargetPos.x, "y", panel1TargetPos.y, "easetype", iTween.EaseType.easeInOutQuad, "onCompleteTarget", gameObject, "onComplete", "MovementComplete"));
				iTween.MoveTo(panel2.gameObject, iTween.Hash("time", 0.5f, "islocal", true, "x", panel2TargetPos.x, "y", panel2TargetPos.y, "easetype", iTween.EaseType.easeInOutQuad, "onCompleteTarget", gameObject, "onComplete", "MovementComplete"));
			}
		}
	}

	private void MovementComplete ()
	{
		isMoving = false;

		if (sceneToLoad != null) {
			// Copied and cleared before loading so a second completion call cannot load the scene
			// again.
			string scene = sceneToLoad;
			sceneToLoad = null;

			Resources.UnloadUnusedAssets();
			Application.LoadLevel(scene);
		}
	}

	/// <summary>
	/// Deducts the price as a side effect when it is affordable, and callers then apply the
	/// upgrade, so checking and spending happen in one step.
	/// </summary>
	private bool CanUpdate (int price)
	{
		int currentCurrency = Controller.GetCurrency();

		if (currentCurrency >= price) {
			Controller.UpdateCurrency(-price);
			return true;
		} else {
			return false;
		}
	}

	private void PlayUpgradeSound () {
		// The upgrade sound plays only when an AudioSource is attached to this object.
		if (audio) {
			audio.Play();
		}
	}

	private void ShowLowMeatPopup ()
	{
		if (AdManager.IsRewardedVideoAvailable()) {
			upgradesPopup.Init("Not enough meat\nunits to upgrade.\n\nWatch video to earn\nfree meat units.");
		} else {
			upgradesPopup.Init("Not enough meat\nunits to upgrade.");
		}
	}

	/// <summary>
	/// Grants the current reward amount, lets the controller update the next reward, refreshes the
	/// labels, and then unregisters itself from later completion events.
	/// </summary>
	private void RewardedVideoComplete ()
	{
		Controller.UpdateCurrency(Controller.GetRewardVideoValue());
		Controller.UpdateRewardVideoValue();
		UpdateData();

		AdManager.UnRegisterRewardVideoCompletion();
	}

	// Do not allow clicks when popup is showing
	private bool IsPopupShowing ()
	{
		return upgradesPopup.IsPopupActive();
	}

	private void StartGame (Transform currentMenuTransform)
	{
		sceneToLoad = "GamePlayScene";

		// The current panel leaves toward XNegValue while the loading panel slides to the centre;
		// the scene loads when that slide ends.
		Move(currentMenuTransform, loadingMenuTransform, new Vector2(XNegValue, 0f), new Vector2(0f, 0f), false);
	}

	// CALLBACKS
	public void ShowKillsMenu ()
	{
		// Show and hide pairs mirror each other: showing kills or upgrades moves main to
		// XPosValue, showing adventures or battles moves it to XNegValue, and hiding brings main
		// back to 0.
		Move(mainMenuTransform, killsMenuTransform, new Vector2(XPosValue, 0f), new Vector2(0f, 0f), false);
	}

	public void HideKillsMenu ()
	{
		Move(mainMenuTransform, killsMenuTransform, new Vector2(0f, 0f), new Vector2(XNegValue, 0f), false);
	}

	public void ShowUpgradesMenu (bool isInstant = false)
	{
		// Caching rewarded videos even before they are required
		AdManager.CacheRewardedVideo();

		// Start also calls this with isInstant true when the controller asks to open straight on
		// upgrades.
		Move(mainMenuTransform, upgradesMenuTransform, new Vector2(XPosValue, 0f), new Vector2(0f, 0f), isInstant);
	}

	public void HideUpgradesMenu ()
	{
		Move(mainMenuTransform, upgradesMenuTransform, new Vector2(0f, 0f), new Vector2(XNegValue, 0f), false);
	}

	public void ShowAdventuresMenu ()
	{
		Move(mainMenuTransform, adventuresMenuTransform, new Vector2(XNegValue, 0f), new Vector2(0f, 0f), false);
	}

	public void HideAdventuresMenu ()
	{
		Move(mainMenuTransform, adventuresMenuTransform, new Vector2(0f, 0f), new Vector2(XPosValue, 0f), false);
	}

	public void ShowBattlesMenu ()
	{
		Move(mainMenuTransform, battlesMenuTransform, new Vector2(XNegValue, 0f), new Vector2(0f, 0f), false);
	}

	public void HideBattlesMenu ()
	{
		Move(mainMenuTransform, battlesMenuTransform, new Vector2(0f, 0f), new Vector2(XPosValue, 0f), false);
	}

	public void HideUpgradesPopup ()
	{
		upgradesPopup.Hide();
	}

	public void StartWildPlay ()
	{
		Controller.SetGameType(Constants.GameType.kGameTypeNormal);

		StartGame(mainMenuTransform);
	}

	public void StartBattle (Constants.EnemyType type)
	{
		Controller.SetGameType(Constants.GameType.kGameTypeBattles);

		Controller.SetBattleType(type);

		StartGame(battlesMenuTransform);
	}

	public void UpgradeStength ()
	{
		// After UpdateStrength, UpdateData shows the next price, or hides the price once the cap
		// is reached.
		if (CanUpdate(Controller.GetStrengthUpgradePrice())) {
			Controller.UpdateStrength();
			UpdateData();
			PlayUpgradeSound();
		} else {
			ShowLowMeatPopup();
		}
	}

	public void UpgradeSpeed ()
	{
		if (CanUpdate(Controller.GetSpeedUpgradePrice())) {
			Controller.UpdateSpeed();
			UpdateData();
			PlayUpgradeSound();
		} else {
			ShowLowMeatPopup();
		}
	}

	public void UpgradeStamina ()
	{
		if (CanUpdate(Controller.GetStaminaUpgradePrice())) {
			Controller.UpdateStamina();
			UpdateData();
			PlayUpgradeSound();
		} else {
			ShowLowMeatPopup();
		}
	}

	public void LoadAdventure (int num)
	{
		// A locked level only logs a message; an unlocked one stores its number in
		// Controller.adventureNumber before the scene loads.
		bool isUnlocked = Controller.IsAdventureUnlocked(num);

		if (isUnlocked) {
			Controller.SetGameType(Constants.GameType.kGameTypeAdventures);

			Controller.adventureNumber = num;
			StartGame(adventuresMenuTransform);
		} else {
			print("still locked " + num);
		}
	}

	public void ShowRewardedVideo ()
	{
		// Do not allow clicks when popup is showing
		if (!IsPopupShowing()) {
			// The return value reports whether a video was available; the completion callback is
			// registered right after the video is started.
			bool isVideoAvailable = AdManager.ShowRewardedVideo();

			if (isVideoAvailable) {
				AdManager.RegisterRewardVideoCompletion(RewardedVideoComplete);

				// On platforms other than iPhone and Android, the reward is granted immediately
				// instead of waiting for the callback.
				if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android) {
					RewardedVideoComplete();
				}
			} else {
				// While this popup is open, panel slides and further video requests are blocked
				// until HideUpgradesPopup.
				upgradesPopup.Init("Video not\navailable.\n\nTry again\nLater.");
			}
		}
	}
}
