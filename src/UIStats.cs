using System.Collections;
using UnityEngine;

/// <summary>
/// The active character's stats page: level, exp, skills and the power-up points (two a level)
/// spent on HP, MP, candy and milk. Points can be reset for gems, and the max level can be bought.
/// It is expected that this component exists as a singleton; UIFrontpage opens it.
/// </summary>
public class UIStats : MonoBehaviour {
	public const int RESET_POINTS_GEMS = 20;		// gems to take back all spent points

	public static UIStats instance;

	public Transform boyHolderTrans;
	public Animation levelUpAnimation;
	public GameObject maxLevelButtonGO;
	public GameObject resetButtonGO;
	public GameObject powerupButtonsGO;

	public UILabel nameLabel;
	public UILabel levelLabel;
	public UILabel expLabel;
	public UISprite expFillSprite;
	public UILabel skillLabel;
	public UILabel pointsLabel;
	public UILabel hpLabel;
	public UILabel mpLabel;
	public UILabel candyLabel;
	public UILabel milkLabel;

	void Awake() {
		instance = this;
	}

	#region Static methods

	public static void Toggle(bool isShown = true) {
		instance.gameObject.SetActive(isShown);
	}

	public static void Hide() {
		Toggle(false);
		UIMenu.ShowMainMenu();
	}

	public void DoHide() {
		Hide();
	}

	/// <summary>
	/// The max level button shows only below the max level; an open page is refreshed, as after
	/// the max level is bought.
	/// </summary>
	public static void ToggleMaxLevelButton() {
		instance.maxLevelButtonGO.SetActive(!CharacterManager.activeCharacterReachedMaxLevel);
		if (instance.gameObject.activeSelf) {
			instance.Set();
		}
	}

	public static void PlayLevelUpAnimation() {
		instance.levelUpAnimation.gameObject.SetActive(true);
		instance.levelUpAnimation.Play();
	}

	#endregion

	public void ResetClothingChanger() {
		ClothingChanger.instance.ParentToUI(boyHolderTrans);
	}

	/// <summary>
	/// Refreshes every label from the active character.
	/// </summary>
	public void Set() {
		Character c = CharacterManager.activeCharacter;

		nameLabel.text = StringHelper.Localize(c.name);
		levelLabel.text = StringHelper.Localize("Level {0}", string.Empty + c.level);
		// At max level nextLevelExp is 0, so the bar is shown full instead of divided.
		if (c.reachedMaxLevel) {
			expLabel.text = "MAX";
			expFillSprite.fillAmount = 1f;
		} else {
			expLabel.text = c.exp + " / " + c.nextLevelExp;
			expFillSprite.fillAmount = c.expFillAmount;
		}
		skillLabel.text = c.skill;

		pointsLabel.text = string.Empty + c.pointsAvailable;
		hpLabel.text = string.Empty + c.powerupHP;
		mpLabel.text = string.Empty + c.powerupMP;
		candyLabel.text = string.Empty + c.powerupCandy;
		milkLabel.text = string.Empty + c.powerupMilk;

		powerupButtonsGO.SetActive(c.owned && c.pointsAvailable > 0);
		resetButtonGO.SetActive(c.owned && c.canResetPoints);
		maxLevelButtonGO.SetActive(!c.reachedMaxLevel);
	}

	#region Power-ups

	bool canPowerup {
		get { return CharacterManager.activeCharacterOwned && CharacterManager.activeCharacter.pointsAvailable > 0; }
	}

	public void PowerupHP() {
		if (!canPowerup) return;
		CharacterManager.activeCharacter.LevelUpHP();
		GameAnalytics.CharacterPowerupHPEvent();
		OnPowerup();
	}

	public void PowerupMP() {
		if (!canPowerup) return;
		CharacterManager.activeCharacter.LevelUpMP();
		GameAnalytics.CharacterPowerupMPEvent();
		OnPowerup();
	}

	public void PowerupCandy() {
		if (!canPowerup) return;
		CharacterManager.activeCharacter.LevelUpCandy();
		GameAnalytics.CharacterPowerupCandyEvent();
		OnPowerup();
	}

	public void PowerupMilk() {
		if (!canPowerup) return;
		CharacterManager.activeCharacter.LevelUpMilk();
		GameAnalytics.CharacterPowerupMilkEvent();
		OnPowerup();
	}

	void OnPowerup() {
		ServerManager.StartPostCharacterPowerUp();
		Set();
	}

	#endregion

	#region Reset points

	public void ResetPoints() {
		if (!CharacterManager.activeCharacterOwned || !CharacterManager.activeCharacter.canResetPoints) return;

		UIConfirm.Show(ConfirmResetPoints, null, UIConfirm.Type.Gem,
			StringHelper.Localize("Reset Points"),
			StringHelper.Localize("Take back all points of {0} using {1} Higgs Bosons?",
				new string[] { StringHelper.Localize(CharacterManager.activeCharacter.name), string.Empty + RESET_POINTS_GEMS }),
			0, RESET_POINTS_GEMS);
	}

	public void ConfirmResetPoints() {
		if (!CoinsGemsManager.CheckGems(RESET_POINTS_GEMS)) {
			UIConfirm.ShowNoGems(ShowGemsShop, null, RESET_POINTS_GEMS);
			return;
		}
		StartCoroutine(ResetPointsCoroutine());
	}

	IEnumerator ResetPointsCoroutine() {
		bool isSuccess = true;
		// In server mode the server must agree first; otherwise the post runs in the background.
		if (ServerSettings.SERVER_MODE) {
			UILoadingDialogue.Show("UIStats:ResetPointsCoroutine");
			yield return StartCoroutine(ServerManager.instance.PostResetCharacterPowerups(value => isSuccess = value));
			UILoadingDialogue.Hide();
		} else {
			StartCoroutine(ServerManager.instance.PostResetCharacterPowerups(value => { }));
		}

		if (!isSuccess) yield break;

		CoinsGemsManager.SpendGems(RESET_POINTS_GEMS);
		CharacterManager.activeCharacter.ResetPowerupPoints();
		GameAnalytics.CharacterResetEvent(RESET_POINTS_GEMS);
		Set();
	}

	public void ShowGemsShop() {
		Hide();
		UIStatusBar.SwitchMode(true);
		// The stats page opens again when the shop closes.
		UIShop.ShowGemsShop(new EventDelegate.Callback(UIFrontpage.ShowStats));
	}

	#endregion

	public void BuyMaxLevel() {
		if (CharacterManager.activeCharacterReachedMaxLevel) return;
		// On BillingManager, so the purchase goes on if this page is closed meanwhile.
		BillingManager.instance.StartCoroutine(BillingManager.instance.BuyCharacterMaxLevel());
	}
}
