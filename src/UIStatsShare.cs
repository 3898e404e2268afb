using UnityEngine;

/// <summary>
/// The run's stats board shown after the ending's exp animation (or after the ads panel). From
/// here the player goes on (OK or back), plays the stage again, plays the next stage, or opens the
/// shop over the board; UIEnding.PostProcess takes the run on from there.
/// </summary>
public class UIStatsShare : MonoBehaviour {
	public static UIStatsShare instance;

	public static bool isActive = false;			// the board is open
	public static bool doPlayNextStage = false;		// the prepare scene picks the stage after this one

	public UILabel scoreLabel;
	public UILabel distanceLabel;
	public UILabel coinsLabel;
	public UILabel highscoreLabel;
	public UILabel stageLabel;
	public GameObject nextStageButtonGO;

	/// <summary>
	/// The next stage can be played once this stage is passed and a stage follows it.
	/// </summary>
	public static bool canPlayNextStage {
		get {
			if (GameManager.isEndlessMode || StageManager.currentStage == null) return false;
			if (!StageManager.currentStage.isPassed) return false;
			return StageDatabase.stagesByServerId.ContainsKey(StageManager.currentStage.serverId + 1);
		}
	}

	void Awake() {
		instance = this;
		Toggle(false);
	}

	public static void Toggle(bool isShown = true) {
		instance.gameObject.SetActive(isShown);
		isActive = isShown;

		if (isShown) {
			doPlayNextStage = false;
			instance.Set();
			GameAnalytics.ShowEndingShareEvent();
		}
	}

	void Set() {
		scoreLabel.text = string.Empty + MainCharacter.ss.score;
		distanceLabel.text = MainCharacter.ss.distance + "m";
		coinsLabel.text = string.Empty + MainCharacter.ss.coins;
		highscoreLabel.text = string.Empty + Mathf.Max(MyInfo.highscore, 0);
		stageLabel.text = GameManager.isEndlessMode || StageManager.currentStage == null
			? StringHelper.Localize("Endless")
			: StringHelper.Localize(StageManager.currentStage.name);
		nextStageButtonGO.SetActive(canPlayNextStage);
	}

	/// <summary>
	/// OK or back: the ending goes on to the friend offer, the reward, then the menu. Ignored
	/// while the board is not open (the back key during the score count-up).
	/// </summary>
	public static void Hide() {
		if (!isActive) return;
		doPlayNextStage = false;
		Toggle(false);
		UIEnding.instance.PostProcess();
	}

	public void DoHide() {
		Hide();
	}

	public void PlayAgain() {
		doPlayNextStage = false;
		Toggle(false);
		UIEnding.instance.PlayAgainPostProcess();
	}

	public void PlayNextStage() {
		if (!canPlayNextStage) return;
		Toggle(false);
		// Set after Toggle, which clears it; UIMenu reads it when the prepare scene starts.
		doPlayNextStage = true;
		UIEnding.instance.PlayAgainPostProcess();
	}

	/// <summary>
	/// The shop opens over the board; UIShop.Hide leaves the main menu alone while isActive.
	/// </summary>
	public void ShowShop() {
		if (UIFrontpage.isLockShop) {
			UIConfirm.ShowShopIsLocked();
			return;
		}
		GameAnalytics.ShowEndingShopEvent();
		UIShop.ShowCardsShop();
	}
}
