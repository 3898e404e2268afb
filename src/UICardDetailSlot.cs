/*
 * Drives the single card detail panel. It shows whatever card is in the shared
 * UICardSlot.detailItem, fills the stat, bonus and upgrade-cost labels, and runs coin or gem
 * upgrades. An upgrade click checks the balance and spends the currency. It then either waits for
 * the server or levels the card locally, and applies the numeric result code to the slot, the
 * library and the detail state. After any result, TriggerAnimator clears isEnabled for three
 * seconds, which blocks Hide, equip and further upgrade clicks until UpgradeAnimationEnd restores
 * it. MarkMystery and UpgradeAnimationEnd act on the static instance set in Awake.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UICardDetailSlot : UICardSlot {
	public delegate void ClickAction();
	/// <summary>
	/// Raised on every click of the detail card; subscribers get no arguments.
	/// </summary>
	public static event ClickAction onClickEvent;

	/// <summary>
	/// Set in Awake, so it points at the last detail slot to wake.
	/// </summary>
	public static UICardDetailSlot instance;

	protected void Awake() {
		// Enabled from the start, unlike the base field's false default, so the base OnClick lets
		// clicks through.
		isEnabled = true;
		instance = this;		
	}

	public override CardGameItem observedItem
	{
		get
		{
			// Reads the shared static set by other slots and by the upgrade flow, so this slot
			// needs no index of its own.
			return UICardSlot.detailItem;
		}
	}

	/// <summary>
	/// Left empty, which turns off the base polling that copies observedItem into item and also the
	/// press-and-hold detail trigger; redraws come from direct UpdateSlot calls such as the one in
	/// MarkMystery.
	/// </summary>
	protected override void Update() {

	}

	public override CardGameItem Replace(CardGameItem item) {
		// The detail slot stores no card of its own, so there is nothing to swap out and null is
		// returned.
		return null;
	}

	protected override bool OnClick() {
		if (onClickEvent != null) {
			onClickEvent();
		}
		// Reports the click as handled whether or not anyone listens.
		return true;
	}

	public override void ScaleSlot() {
		transform.localScale = Vector3.one;
	}

	public override void UpdateSlot() {
		base.UpdateSlot();

		if (observedItem != null && observedItem.baseItem != null) {
			damageLabel.text = observedItem.damage > 0 ? observedItem.damage.ToString() : "-";
			cooldownLabel.text = observedItem.cooldown > 0 ? observedItem.cooldown + "s" : "-";
			durationLabel.text = observedItem.duration > 0 ? observedItem.duration + "s" : "-";
			typeLabel.text = StringHelper.Localize(observedItem.baseItem.type.ToString());

			if (string.IsNullOrEmpty(observedItem.baseItem.bonus)) {
				bonusLabel.text = "-";
			} else {
		        GameObject go = base.gameObject;
				// A Skill of the card's skill type is added to this GameObject only to format the
				// bonus value, and is destroyed again below.
				Skill s = go.AddComponent(observedItem.baseItem.skill) as Skill;
				if (s != null) {
					s.item = observedItem;
					string bonusStr = StringHelper.Localize(observedItem.baseItem.bonus);
					string bonusValueStr = s.GetBonusValueString();
					string fullBonusStr = StringHelper.Localize(bonusStr, new string[] {bonusValueStr});
					int index = fullBonusStr.IndexOf(bonusValueStr);
					// The test treats the localized text as six-character runs. With the value at
					// index 10, 10 % 6 = 4 leaves 6 - 4 = 2 characters in the run, so a
					// 3-character value does not fit and is pushed onto a new line; at index 12
					// all 6 are left and it stays inline.
					if (6 - index % 6 < bonusValueStr.Length) {
						bonusLabel.text = StringHelper.Localize(bonusStr, new string[] {"\n" + bonusValueStr});
					}
					else {
						bonusLabel.text = StringHelper.Localize(bonusStr, new string[] {bonusValueStr});
					}
					// Unity defers Destroy to the end of the frame, so the component lingers
					// briefly after the label is set.
					GameObject.Destroy(s);
				}
				else {
					bonusLabel.text = "-";
				}
			}
            
            // Equip is offered only when the detail view was opened from a slot that is not a deck
            // slot; with no source slot it stays hidden.
            equipButtonGO.SetActive(UICardSlot.detailItemSlot != null && !(UICardSlot.detailItemSlot is UIDeckSlot));
            
			// Cards that can level up show the coin button when coin upgrades are allowed and the
			// gem button otherwise; maxed cards show neither.
			if (observedItem.canLevelUp) {
				if (observedItem.isAbleCoinUpdate) {
                    ToogleUpgrade(true, false);
					upgradeCostCoinsLabel.text = "" + observedItem.levelUpCoins;
				}
				else {
                    ToogleUpgrade(true, true);
					upgradeCostGemsLabel.text = "" + observedItem.levelUpGems;
				}
			}
			else {
                ToogleUpgrade(false, true);
			}
		}
	}

    /// <summary>
    /// isShown false hides both buttons whatever isGem is and retitles the board to Detail; the
    /// defaults show the gem button.
    /// </summary>
    private void ToogleUpgrade(bool isShown=true, bool isGem=true){
        rightBoardTitleLabel.text = StringHelper.Localize(isShown ? "Level up" : "Detail");
        upgradeButtonCoinsGO.SetActive(isShown && !isGem);
        upgradeButtonGemsGO.SetActive(isShown && isGem);
    }

	public void ShowAttrDesc1() {
		// Acts as a toggle: a hidden popup opens only if the first attribute exists, and any other
		// press hides it.
		if (!attrDesc1GO.activeSelf && observedItem.attributes[0] != null) {
			attrDesc1GO.SetActive(true);
			((UILabel)attrDesc1GO.transform.Find("Label").GetComponent<UILabel>()).text = StringHelper.Localize(observedItem.attributes[0].typeString) + " +" + observedItem.attributes[0].value;
		}
		else {
			attrDesc1GO.SetActive(false);
		}
	}

	public void ShowAttrDesc2() {
		// Same toggle for the second attribute; it reads UICardSlot.detailItem directly, which is
		// the card observedItem returns here.
		if (!attrDesc2GO.activeSelf && observedItem.attributes[1] != null) {
			attrDesc2GO.SetActive(true);
			((UILabel)attrDesc2GO.transform.Find("Label").GetComponent<UILabel>()).text = StringHelper.Localize(UICardSlot.detailItem.attributes[1].typeString) + " +" + UICardSlot.detailItem.attributes[1].value;
		}
		else {
			attrDesc2GO.SetActive(false);
		}
	}

	public void HideAttrDescs() {
		if (attrDesc1GO.activeSelf) {
			attrDesc1GO.SetActive(false);
		}

		if (attrDesc2GO.activeSelf) {
			attrDesc2GO.SetActive(false);
		}
	}

	/// <summary>
	/// A short balance opens the no-coins prompt, whose action leads to the coin shop instead of
	/// upgrading.
	/// </summary>
	public void OnCoinsUpgradeClick() {
		if (debugMode) {
			Debug.Log("UICardUpgrade:ConfirmCoinsUpgrade()");
		}

		// isEnabled is false while an upgrade animation plays, so repeated taps are ignored then.
		if (isEnabled) {
			if (UICardSlot.detailItem != null && UICardSlot.detailItem.canLevelUp) {
                if (!CoinsGemsManager.CheckCoins(UICardSlot.detailItem.levelUpCoins)) {					
                    UIConfirm.ShowNoCoins(ShowCoinsShop);
                    return;
				}
				
				StartCoroutine(ProcessUpgradeCoroutine());
			}
		}
	}

	/// <summary>
	/// Gem counterpart of OnCoinsUpgradeClick; it passes true so ProcessUpgradeCoroutine spends and
	/// reports gems.
	/// </summary>
	public void OnGemsUpgradeClick() {
		if (debugMode) {
			Debug.Log("UICardUpgrade:ConfirmGemsUpgrade()");
		}

		if (isEnabled) {
			if (UICardSlot.detailItem != null && UICardSlot.detailItem.canLevelUp) {
                if (!CoinsGemsManager.CheckGems(UICardSlot.detailItem.levelUpGems)) {
                    UIConfirm.ShowNoGems(ShowGemsShop);
                    return;
				}
				
				StartCoroutine(ProcessUpgradeCoroutine(true));
			}
		}
	}

	/// <summary>
	/// Currency is spent before the outcome is known, on both paths. In server mode, the loading
	/// dialogue stays up until PostCardUpgrade delivers its two strings through the callback.
	/// Otherwise LevelUp computes them locally and the post starts without waiting. result[0] holds
	/// the numeric outcome and result[1] the upgraded card's stored string.
	/// </summary>
	private IEnumerator ProcessUpgradeCoroutine(bool useGems = false) {
		if (ServerSettings.SERVER_MODE) {
			UILoadingDialogue.Show("UICardUpgrade:ProcessCoinsUpgradeCoroutine");
		}

		// The pre-upgrade card string is captured before anything changes, so the post carries the
		// card as it was.
		string cardFromStr = UICardSlot.detailItem.serverString;

		// Stays -1 unless the card came from a deck slot, in which case the deck position is sent
		// along.
		int deckIndex = -1;
		if (UICardSlot.detailItemSlot is UIDeckSlot) {
			UIDeckSlot slot = UICardSlot.detailItemSlot as UIDeckSlot;
			deckIndex = slot.slotIndex;
		}

		
		if (useGems) {
			CoinsGemsManager.SpendGems (UICardSlot.detailItem.levelUpGems);
			GameAnalytics.UpgradeCardSpendGemsEvent (UICardSlot.detailItem.levelUpGems);
		} else {
			CoinsGemsManager.SpendCoins (UICardSlot.detailItem.levelUpCoins);
			GameAnalytics.UpgradeCardSpendCoinsEvent (UICardSlot.detailItem.levelUpCoins);
		}

		// Starts as two empty strings until one of the paths below fills it.
		string[] result = { string.Empty, string.Empty };
		
		if (ServerSettings.SERVER_MODE) {
			yield return StartCoroutine(ServerManager.instance.PostCardUpgrade(
				cardFromStr,
				(useGems ? ShopItemType.Gem : ShopItemType.Coin),
				deckIndex,
				(value) => { result = value; }));
			
			UILoadingDialogue.Hide();
			
			// Waits for the dialogue to finish closing before the outcome is applied.
			while (UILoadingDialogue.isLoading) {
				yield return null;
			}
		} 
		else {
			result = UICardSlot.detailItem.LevelUp(useGems);		
			StartCoroutine(ServerManager.instance.PostCardUpgrade(
				cardFromStr, result[1],
				(useGems ? ShopItemType.Gem : ShopItemType.Coin),
				deckIndex));
		}
		
		// Code 1 replaces the card with the upgraded one, 2 changes nothing, and 3 removes it; any
		// other value only reaches the animator.
		int upgradeResult = CSVHelper.GetInt(result[0]);
		
		switch (upgradeResult) { 
		case 1:
			if (useGems)
				GameAnalytics.UpgradeCardGemsEvent (UICardSlot.detailItem.name, UICardSlot.detailItem.level, UICardSlot.detailItem.levelUpGems);
			else
				GameAnalytics.UpgradeCardCoinsEvent (UICardSlot.detailItem.name, UICardSlot.detailItem.level, UICardSlot.detailItem.levelUpCoins);
			
			// Replace detail slot
			CardGameItem cgi = string.IsNullOrEmpty(result[1]) ? null : CardGameItem.CreateFromPlayerPrefs(result[1]);
			
			// Without a source slot, the upgraded card is handed to CardLibrary.ReplaceFirst
			// instead.
			if (UICardSlot.detailItemSlot != null) {
				UICardSlot.detailItemSlot.Replace(cgi);
			} else {
				CardLibrary.ReplaceFirst(cgi);
			}
			
			// detailItem must point at the new card before the medal and mission checks read its
			// rarity and level.
			UICardSlot.detailItem = cgi;
			MedalManager.CheckCardUpdateRank(UICardSlot.detailItem.baseItem.isGold);
			
			DoCardUpgradeMission(UICardSlot.detailItem);
			break;
			
		case 2:
			break;
			
		case 3:
			// The card is cleared from its source slot and from the detail view, then the
			// library's detail slots are rebuilt.
			if (UICardSlot.detailItemSlot != null) {
				UICardSlot.detailItemSlot.Replace(null);
			}
			UICardSlot.detailItem = null;
			
			// UI Library
			UILibrary.instance.InitializeDetailSlots();
			break;
		}

		// Runs for every outcome, including 2 and unlisted codes, and passes the code as the
		// animator's stat value.
		TriggerAnimator(upgradeResult);
	}

	private void TriggerAnimator(int i) {
		// Blocks clicks, Hide and equip until UpgradeAnimationEnd re-enables the slot.
		isEnabled = false;

		upgradeAnimator.SetInteger("stat", i);
		upgradeAnimator.SetTrigger("init");
		StartCoroutine(UpgradeAnimationEnd());
	}

	private IEnumerator UpgradeAnimationEnd() {
		// Fixed three-second wait; with a tutorial running, its trigger fires and a further 0.1 s
		// passes before input is allowed again.
		yield return new WaitForSeconds(3f);

		if (TutorialManager.hasTutorialActive) {
			TutorialManager.SetTriggerEvent(TutorialTriggerEvent.StartTrigger_CardUpgradeAnimation_Done);
			yield return new WaitForSeconds(0.1f);
		}

		// Goes through the static instance rather than this object.
		UICardDetailSlot.instance.isEnabled = true;
	}

	public void Hide(bool resetDetail = true) {		
		// Ignored during the upgrade animation.
		if (!isEnabled) {
			return;
		}
		
		UICardDetail.Hide(resetDetail);
		
		if (TutorialManager.hasTutorialActive) {
			TutorialManager.SetTriggerEvent(TutorialTriggerEvent.UIItemUpgrade_Hide);
		}
	}

	/// <summary>
	/// The shop's callback reopens the detail view, and false is passed on to UICardDetail.Hide.
	/// </summary>
	public void ShowCoinsShop() {
		UIShop.ShowCoinsShop(() => UICardDetail.Show());	
		Hide(false);
	}

	public void ShowGemsShop() {
		UIShop.ShowGemsShop(() => UICardDetail.Show());
		Hide(false);
	}

	private void DoCardUpgradeMission(CardGameItem item)
	{
		// Reports the upgraded card's level and name to both card-upgrade mission kinds.
		MissionManager.DoMission(MissionExcuteKeyword.CardMission, CardMissionObject.UpgradeAmountCards, item.level, item.name);
		MissionManager.DoMission(MissionExcuteKeyword.CardMission, CardMissionObject.UpgradeOneCardTo, item.level, item.name);
	}

	public void OnEquipButtonClick() {
		if (!isEnabled) {
			return;
		}

		// Switches to the deck: shows its background mask, toggles the detail view off and plays
		// the deck animation when a deck exists.
		UIDeck.ToggleBackgroundMask(true);
		UICardDetail.Toggle(false);

		if (UIDeck.instance != null) {
			UIDeck.instance.PlayAnimation();
		}
	}

	/// <summary>
	/// Static, so Awake must have set instance. item is synced by hand because this class's Update
	/// does not do it. After the redraw, every child label except "Name" is masked: "Particles" and
	/// "Space" become a question mark and the rest go through StringHelper.MarkMystery.
	/// </summary>
	public static void MarkMystery() {
		instance.item = instance.observedItem;
		instance.UpdateSlot();
		foreach (UILabel label in instance.transform.GetComponentsInChildren<UILabel>()) {
			if (label.name == "Name") {
				continue;
			}

			if (label.name == "Particles" || label.name == "Space") {
				label.text = "?";
			}
			else {
				label.text = StringHelper.MarkMystery(label.text);
			}
		}
	}

	/// <summary>
	/// Closes both attribute popups and restores isEnabled, so a panel disabled mid-animation
	/// accepts input when shown again.
	/// </summary>
	void OnDisable() {
		HideAttrDescs();
		isEnabled = true;
	}
	
	public UILabel rightBoardTitleLabel;

	// Base Stats
	public UILabel damageLabel;
	public UILabel cooldownLabel;
	public UILabel durationLabel;
	public UILabel typeLabel;
	public UILabel bonusLabel;

	// Upgrade
	public UILabel upgradeCostCoinsLabel;
	public UILabel upgradeCostGemsLabel;

	// Pop-up labels
	public GameObject attrDesc1GO;
	public GameObject attrDesc2GO;

	// Buttons
	public GameObject equipButtonGO;
	public GameObject upgradeButtonCoinsGO;
	public GameObject upgradeButtonGemsGO;

	// Animation
	public Animator upgradeAnimator;
}
