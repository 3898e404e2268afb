/*
 * A sell or discard button that sits under an item slot. OnClick builds a prompt and opens the
 * UIItems confirm panel with itself as the current item. After confirmation,
 * UIItems.ProcessConfirm calls ProcessSell, which starts the coroutine for this button's type.
 * That coroutine reads the slot component on the parent, grants coins and refreshes the UIItems
 * views.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIItemsItem : MonoBehaviour {

	public enum ItemsType {Clothes, Tickets, Treasures};
	
	public ItemsType type;
	
	public int coinsGain;
	
	public int gemsGain;
	
	public string productName = string.Empty;
	/// <summary>
	/// When false, clicks are ignored.
	/// </summary>
	public bool isEnabled = true;
	
	/// <summary>
	/// One-shot: when set, the next treasure confirmation opens the treasure instead of dropping
	/// it. The flag is cleared before opening.
	/// </summary>
	public bool openTreasureOnSell = false;
	
	public void OnClick() {
		if (!isEnabled) return;
		if (type == ItemsType.Clothes) {
			ClothingItem ci = transform.parent.GetComponent<UIClothingSlot>().item;
			// Equipped clothing cannot be sold. A notice is shown and the confirm panel is never
			// opened.
			if (ClothingChanger.instance.IsWearing(ci)) {
				UIConfirm.Show(UIConfirm.Type.Normal, StringHelper.Localize("Opps"), StringHelper.Localize("{0} is currently equipped. Please take it off before you sell it.", ci.name), 0, -1);
				return;
			}
			UIClothingItems.instance.HideClothingChanger();
		}
			
		string productNameText = productName;
		if (type != ItemsType.Clothes) {
			// Strips the last character of the enum name. For example, Tickets with productName
			// "forest" gives "1 Forest Ticket", and an empty name gives "1 Ticket".
			productNameText = "1 " + (!string.IsNullOrEmpty(productName) ? char.ToUpper(productName[0]) + productName.Substring(1) + " " : string.Empty) + type.ToString().Substring(0, type.ToString().Length - 1);
		}
		
		if (type == ItemsType.Treasures) {
			UIItems.instance.ShowConfirm(this, "Discard " + productName + "?");
		} else 
		if (coinsGain > 0) {
			UIItems.instance.ShowConfirm(this, "Sell " + productNameText + " for " + coinsGain + " coins?");
		} else {
			UIItems.instance.ShowConfirm(this, "Sell " + productNameText + " for " + gemsGain + " Higgs Bosons?");
		}
	}
	
	public void ProcessSell() {
		switch (type) {
		case ItemsType.Clothes:
			StartCoroutine(ProcessClothingSellCoroutine());
			break;
		case ItemsType.Tickets:
			StartCoroutine(ProcessTicketSellCoroutine());
			break;
		case ItemsType.Treasures:
			StartCoroutine(ProcessTreasureSellCoroutine());
			break;
		}
	}
	
	private IEnumerator ProcessClothingSellCoroutine() {
		ClothingItem ci = transform.parent.GetComponent<UIClothingSlot>().item;
		
		yield return StartCoroutine(ServerManager.instance.PostShopTransaction(
							ShopItemType.Clothing, 1, ci.id, 
							ShopItemType.Coin, coinsGain, -1));
		// Coins are granted only after the server transaction coroutine has completed.
		CoinsGemsManager.GainCoins(coinsGain);
		
		UIClothingItems.instance.ProcessSell(ci);
		
		UIConfirm.Show(UIConfirm.Type.Normal, StringHelper.Localize("Sell Succeed"), StringHelper.Localize("You now have {0} {1}.", "" + CoinsGemsManager.GetCoins(), StringHelper.Localize("coins")), 0, -1);
	}
	
	private IEnumerator ProcessTreasureSellCoroutine() {
		// Waits one frame before granting coins and changing the treasure data.
		yield return null;
		CoinsGemsManager.GainCoins(coinsGain);
		
		UITreasureSlot uiTS = transform.parent.GetComponent<UITreasureSlot>();
		if (uiTS != null) {
			int slotIndex = uiTS.index;
			if (openTreasureOnSell) {
				openTreasureOnSell = false;
				TreasureDatabase.OpenTreasure(slotIndex);
				UIItems.instance.UpdateKeysNumber();
			} else {
				TreasureDatabase.DropTreasure(slotIndex);
			}
			
			// A full rebuild gives the remaining slots indices that match TreasureDatabase again.
			UIItems.instance.InitializeTreasureItems(true);
		}
	}
	
	private IEnumerator ProcessTicketSellCoroutine() {
		// An empty product name makes the ticket sell do nothing.
		if (!string.IsNullOrEmpty(productName)) {
			yield return StartCoroutine(ServerManager.instance.PostShopTransaction(
								ShopItemType.Ticket, 1, LandsGenerator.GetWorldID(productName), 
								ShopItemType.Coin, coinsGain, -1));
			
			CoinsGemsManager.GainCoins(coinsGain);
			TicketDatabase.UseTicket(productName);
			UIItems.instance.UpdateTicketsNumber();
			
			UIConfirm.Show(UIConfirm.Type.Normal, StringHelper.Localize("Sell Succeed"), StringHelper.Localize("You now have {0} {1}.", "" + CoinsGemsManager.GetCoins(), StringHelper.Localize("coins")), 0, -1);
		}
	}
}
