/*
 * Runs the consumable shop panel through static members backed by instance. On enable its rows are
 * filled with the required items plus random ones. A tap sets the description and the tapped item,
 * and TickRow keeps at most two ticked items, dropping the older one when a third arrives. Buy and
 * sell start the database coroutines and then refresh every row. ReplaceConsumable and
 * SetConsumableItemRowsInGame move tickedItems into the gameplay rows and attach the ConsumableUse
 * subclass that matches each item's type.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIConsumableItems : MonoBehaviour
{
	public static UIConsumableItems instance;
	
	private static ConsumableItem		tapedItem = null;
	
	public static UIConsumableItemRow   currentSelectRow;
	public static UIConsumableItemRow	checkToSelectRow;
	public static ConsumableItem        currentSelectedItem;
	
	public UILabel 						itemDescLabel;
	public UIConsumableItemRow[] 		rows;
	void Awake ()
	{
		instance = this;
	}

	void OnEnable () 	
	{
		GetRandomItems();
	}
	
	public static void Toggle (bool isShown = true)
	{
		instance.gameObject.SetActive(isShown);
	}
	
	public static void SetTapedItem(ConsumableItem ci)
	{
		instance.itemDescLabel.text 	= ci.displayDescription;
		tapedItem 						= ci;
	}
	
	public static void TickRow(UIConsumableItemRow row)
	{
		// E.g. slots [A, B] and a tap on C: A is unticked and saved, and the slots become [B, C].
		// A tap on A or B leaves the slots as they are.
		for (int i=0; i<ConsumableItemDatabase.NUM_CONSUMABLE_ITEMS_IN_GAME; i++) {
			// if empty, set items
			if (ConsumableItem.tickedItems[i] == null) {
				ConsumableItem.tickedItems[i] = row.item;
				break;
			}
			// duplicate, break
			else if (ConsumableItem.tickedItems[i] == row.item) {
				break;
			}
			// if we are dealing with index[1], then we are sure both are filled
			else if (i == 1) {
				ConsumableItem.tickedItems[0].ToggleTicked(false);
				ConsumableItem.tickedItems[0] = ConsumableItem.tickedItems[1];
				ConsumableItem.tickedItems[1] = row.item;
			}
		}
		// Writes the tick to storage in every case, including a duplicate tap.
		row.item.ToggleTicked();
		UpdateAllRows();
	}

	public static bool BuyTapedItem(ConsumableItem ci)
	{
		ConsumableItemDatabase.BuyItemCoroutine(ci);
		// In server mode the coroutine yields before the purchase is applied, so this refresh can
		// still show the old count.
		UpdateAllRows();
		return true;
	}

	public static bool SellTappedItem(ConsumableItem ci, int sellAmount = 10)
	{
		ConsumableItemDatabase.SellItemCoroutine(ci, sellAmount);
		UpdateAllRows();
		return true;
	}

	static void UpdateAllRows ()
	{
		for (int i = 0; i < instance.rows.Length; i++) {
			instance.rows[i].UpdateRow();
		}
	}
	
	/*--------------------------------------------------------------
	 * 1. get required consumable items from SettingConstants
	 * 2. add the rest of them to the result to make a list that contains rows.Length items
	 ---------------------------------------------------------------*/
	static void GetRandomItems ()
	{	
		// With nothing loaded the rows keep their current items.
		if(ConsumableItemDatabase.itemsTotal <= 0) return;
		List<ConsumableItem> randomItems = new List<ConsumableItem> ();
		if(SettingConstants.MUST_EXIST_CONSUMABLE_ITEM_IDS != null) {
			for (int i = 0, len = SettingConstants.MUST_EXIST_CONSUMABLE_ITEM_IDS.Length; i < len; i++) {
				randomItems.Add(ConsumableItemDatabase.GetItem(SettingConstants.MUST_EXIST_CONSUMABLE_ITEM_IDS[i]));
			}
		}
		while (randomItems.Count < instance.rows.Length)
		{
			// The int Random.Range excludes its upper bound, so ids 1 to itemsTotal-1 are drawn;
			// GetItem replaces an unknown id with a random item.
			int index = UnityEngine.Random.Range(1, ConsumableItemDatabase.itemsTotal);
			ConsumableItem ci = ConsumableItemDatabase.GetItem(index);
			if(!randomItems.Contains(ci)) randomItems.Add(ci);
		}
		for (int i = 0, len = instance.rows.Length; i < len; i++)
		{
			// Only the first rows.Length items are shown, so extra required items are dropped.
			instance.rows[i].UpdateRow(randomItems[i]);
		}
	}

	public static void ReplaceConsumable (ConsumableItem consumableItem)
	{
		bool alreadyTicked = false;
		//看看有沒有已經tick的 有的話就不替換
		for(int i = 0; i < ConsumableItem.tickedItems.Length ; i++){
			if(ConsumableItem.tickedItems[i] != null 
			   && ConsumableItem.tickedItems[i] == consumableItem
			   ){
				alreadyTicked = true;
			}
		}
		
		// A new item takes slot 0, and the shop row showing the old slot-0 item loses its tick
		// mark.
		if(!alreadyTicked){
			foreach(UIConsumableItemRow row in instance.rows){
				if(row.item == ConsumableItem.tickedItems[0]){
					ConsumableItem.tickedItems[0].isTicked = false;
					row.TickRow();
					break;
				}
			}
			// This untick is in memory only and is not written to storage.
			if(ConsumableItem.tickedItems[0] != null) ConsumableItem.tickedItems[0].isTicked = false;
			ConsumableItem.tickedItems[0] = consumableItem;
			consumableItem.isTicked = true;
		}
		SetConsumableItemRowsInGame();
	}
	
	public static void SetConsumableItemRowsInGame()
	{
		int index = 0;
		// Gameplay row i shows tickedItems[i]; empty slots and items with no stock hide their row.
		foreach(UIConsumableItemRowInGame row in UIGamePlay.consumableItemRowsInGame)
		{
			if(row.GetComponent<ConsumableUse>() != null) {
				Destroy(row.GetComponent<ConsumableUse>());
			}
			ConsumableItem ci = ConsumableItem.tickedItems[index++];
			if(ci == null || ci.amount <= 0) {
				row.gameObject.SetActive(false);
				row.item = null;
			} else {
				row.gameObject.SetActive(true);
				// Init clears item, so the item is assigned after it.
				row.Init();
				row.item = ci;
				row.UpdateRow();
				// HP and MP share the recovery component, which picks its handler by type in Init.
				switch (row.item.type) {
					case ConsumableItem.Type.HP:
					case ConsumableItem.Type.MP:
						row.gameObject.AddComponent<ConsumableUse_Recovery>();
						break;
					case ConsumableItem.Type.Skill:
						row.gameObject.AddComponent<ConsumableUse_Skill>();
						break;
					case ConsumableItem.Type.GameEvent:
						row.gameObject.AddComponent<ConsumableUse_Event>();
						break;
					default:
						break;
				}
				
			}
		}
	}
}
