/*
 * Runs the library's sell mode. The button toggles isSelling, and while it is on, library slots
 * add or remove their indices in sellSlotIndexs, each selected card adding a fixed 100 coins to
 * the pending total. Leaving sell mode with a selection starts ProcessSellCoroutine. It posts the
 * cards for removal, grants the coins and deletes them from CardLibrary before Reset clears the
 * selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UICardSell : MonoBehaviour {
	private const int NUM_CARD_COINS = 100;
	
	public static bool isSelling;
	public static UICardSell instance = null;
	
	public GameObject circleGlowGO;
	public UILabel coinsLabel;	
	
	[HideInInspector]
	public List<int> sellSlotIndexs = new List<int>();
	
	private int coins;

	private void Awake() {
		instance = this;
		isSelling = false;
	}

	private void OnEnable() {
		SetAnimation();
	}
	
	private void OnClick() {
		// The first press enters sell mode and shows the coin total; the next press sells any
		// selection and leaves. isSelling is flipped only at the end.
		if (!isSelling) {
			coinsLabel.transform.parent.gameObject.SetActive(true);
			UILibrary.ToggleSellFlag(true);
			AudioManager.instance.PlayUISound(AudioManager.UISoundEffect.MenuClick1);
		} else {
			if (sellSlotIndexs.Count > 0) {
				// Without server mode the coroutine has no yield and finishes inside
				// StartCoroutine. In server mode it pauses on the post while the lines below
				// already unselect and leave sell mode, with sellSlotIndexs intact until Reset.
				StartCoroutine(ProcessSellCoroutine());
				AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.Coins);
			} else {
				AudioManager.instance.PlayUISound(AudioManager.UISoundEffect.MenuClick1);
			}
			coinsLabel.transform.parent.gameObject.SetActive(false);
			UILibrary.UnSelectAll();
			UILibrary.ToggleSellFlag(false);
		}
		
		isSelling = !isSelling;
	}
	
	public void SetAnimation() {
		// The sell button glows when the library is full or a card is selected.
		if (CardLibrary.isFull || sellSlotIndexs.Count > 0) {
			circleGlowGO.SetActive(true);
		} else {
			circleGlowGO.SetActive(false);
		}
	}
	
	private IEnumerator ProcessSellCoroutine() {
		// Get card library strings
		List<string> cardServerStrs = new List<string>();
		// Server strings are read before removal, while the indices still point at the selected
		// cards.
		foreach (int sellSlotIndex in sellSlotIndexs) {
			cardServerStrs.Add(CardLibrary.GetItem(sellSlotIndex).serverString);
		}

		bool isLoadingShown = false;

		if (ServerSettings.SERVER_MODE) {
			UILoadingDialogue.Show("UICardSell:ProcessSellCoroutine");
			isLoadingShown = true;
			yield return StartCoroutine(ServerManager.instance.PostRemoveCards(cardServerStrs, true));
		}
		else {
			StartCoroutine(ServerManager.instance.PostRemoveCards(cardServerStrs, true));
		}

		CoinsGemsManager.GainCoins(coins);
		GameAnalytics.BonusCoinSellCard(coins);
		
		// Remove
		sellSlotIndexs.Sort();
		CardLibrary.RemoveItemsAt(sellSlotIndexs);

		Reset();		
		SetAnimation();
		
		if (isLoadingShown) {
			UILoadingDialogue.Hide();
		}
	}
	
	public void AddSell(CardGameItem gi) {
		coins += NUM_CARD_COINS;
		UpdateCoinsLabel();
	}
	
	public void RemoveSell(CardGameItem gi) {
		coins -= NUM_CARD_COINS;
		UpdateCoinsLabel();
	}
	
	private void UpdateCoinsLabel() {
		coinsLabel.text = coins.ToString();
	}
	
	public void Cancel() {
		Reset();
		// Reset empties the selection first, so a press while selling takes the no-sale branch and
		// exits sell mode.
		OnClick(); // Toggle
	}
	
	/// <summary>
	/// resetTotal false keeps the coin total while still clearing the selection and library
	/// markers.
	/// </summary>
	public void Reset(bool resetTotal = true) {
		sellSlotIndexs.Clear();
		
		UILibrary.instance.InitializeBriefSlots();
		UILibrary.instance.ClearSell();

		if (resetTotal) {
			coins = 0;	
			coinsLabel.text = "0";
		}
	}
}
