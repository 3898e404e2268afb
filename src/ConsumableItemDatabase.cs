/*
 * Loads consumable items from the "ConsumableItemDatabase" CSV through the base Database and keeps
 * them by id and by name. Static accessors go through instance, so Awake must have run before any
 * of them are used. Buying and selling run as coroutines that post a shop transaction to
 * ServerManager. In server mode they show a loading dialogue, wait for the internet check and
 * apply the change only when the transaction callback gets a non-null value. Otherwise they start
 * the requests without waiting and apply the change at once.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ConsumableItemDatabase : Database {
	
	/// <summary>
	/// Also sets the size of ConsumableItem.tickedItems and the loop in UIConsumableItems.TickRow.
	/// </summary>
	public const int NUM_CONSUMABLE_ITEMS_IN_GAME = 2;
	
	/// <summary>
	/// Assigned before base.Awake, so the static accessors already work while the rows are being
	/// read.
	/// </summary>
	public static ConsumableItemDatabase instance;
	/// <summary>
	/// Refreshed after each read pass; UIConsumableItems uses it as the upper bound when picking
	/// random ids.
	/// </summary>
	public static int itemsTotal;
	
	Dictionary<int, ConsumableItem> items = new Dictionary<int, ConsumableItem>();
	Dictionary<string, ConsumableItem> itemsByName = new Dictionary<string, ConsumableItem>();
	
	/// <summary>
	/// The list starts empty and nothing here adds to it, so ReadBundles finds no bundles to read.
	/// </summary>
	static List<string> consumableItemBundles = new List<string>();
	protected override List<string> bundles {
		get {
			return consumableItemBundles;
		}
	}
	
	protected override string filenameDatabase {
	 	get {return "ConsumableItemDatabase";}
	}
	
	protected override void Awake() {
		instance = this;
		base.Awake();
	}
	
	protected override void ReadDatabaseColumn(string[] cols, string bundleName = "") {
		// Rows with a single column, such as blank lines, are skipped.
		if (cols.Length > 1)
		{
			ConsumableItem ci 		= new ConsumableItem(cols);

			// A repeated id updates the object already stored, so references held elsewhere keep
			// pointing at it and its amount and tick are kept.
			if(items.ContainsKey(ci.id)) {
				items[ci.id].CloneFrom(ci);
			} 
			else {
				items.Add(ci.id, ci);
				itemsByName.Add(ci.name, ci);
			}
		}
	}
	
	protected override void PostDatabaseRead() {
		itemsTotal = items.Count;
	}
	
	public static List<ConsumableItem> GetItems() {
		return new List<ConsumableItem>(instance.items.Values);
	}
	
	public static ConsumableItem GetItem(int id) {
		if(!instance.items.ContainsKey(id)) {
			Debug.Log("Could't find ID:"+id+" in consumable item database, use random one.");
			List<int> IDs = new List<int>(instance.items.Keys);
			// An unknown id returns a random stored item instead of failing; the int Random.Range
			// excludes its upper bound, so every index is valid.
			return instance.items[IDs[UnityEngine.Random.Range(0, IDs.Count)]];
		}
		return instance.items[id];
	}
	
	public static ConsumableItem GetItem(string exact) {
		if(!instance.itemsByName.ContainsKey(exact)) {
			Debug.Log("Could't find \""+exact+"\" in consumable item database, use random one.");
			List<string> names = new List<string>(instance.itemsByName.Keys);
			return instance.itemsByName[names[UnityEngine.Random.Range(0, names.Count)]];
		}
		return instance.itemsByName[exact];
	}
	
	public static void SellItemCoroutine(ConsumableItem item, int sellAmount = 10)
	{
		instance.StartCoroutine(instance.SellItem(item, sellAmount));
	}
	
	public IEnumerator SellItem(ConsumableItem item, int sellAmount)
	{

		// Server mode blocks on the internet check behind a loading dialogue; otherwise the check
		// is started and the sale goes ahead without waiting.
		if (ServerSettings.SERVER_MODE)
		{
			UILoadingDialogue.Show("UIConsumableItems:BuyItem", -1);
			yield return StartCoroutine(NetworkManager.instance.EnsureInternet(true));
		}
		else 
		{
			StartCoroutine(NetworkManager.instance.EnsureInternet(true));
		}
	
		// E.g. cost 5 and 10 items sold give 50 coins.
		int coinGained = item.costCoins * sellAmount;
		
		if (ServerSettings.SERVER_MODE)
		{
			// The transaction gives up sellAmount of this item for coinGained coins. A null
			// callback value means no sale, so the local amount is left unchanged.
			yield return StartCoroutine(ServerManager.instance.PostShopTransaction(ShopItemType.Consumable, sellAmount, item.id, 
			                                                                       ShopItemType.Coin, coinGained, -1, delegate(string value) { 
				if (value == null) {
					item = null;
				} else {
					item.Sell(sellAmount);
				}
			}));
		}
		else 
		{
			// Offline path: the post has no callback and the sale is applied locally right away.
			StartCoroutine(ServerManager.instance.PostShopTransaction(ShopItemType.Consumable, sellAmount, item.id, 
			                                                          ShopItemType.Coin, coinGained, -1, null));
			item.Sell(sellAmount);
		}
		
		if (ServerSettings.SERVER_MODE)
		{
			UILoadingDialogue.Hide();
		}
	}
	
	public static void BuyItemCoroutine(ConsumableItem item, int buyAmount = 10)
	{
		// The requested amount is first capped to what the player's coins can pay for.
		instance.StartCoroutine(instance.BuyItem(item, item.GetCanBuyAmount(buyAmount)));
	}
	
	public IEnumerator BuyItem(ConsumableItem item, int buyAmount)
	{
		// Ends at once, with no dialogue or post, when nothing is affordable.
		if (buyAmount <= 0) {yield break;}
		
		if (ServerSettings.SERVER_MODE)
		{
			UILoadingDialogue.Show("UIConsumableItems:BuyItem", -1);
			yield return StartCoroutine(NetworkManager.instance.EnsureInternet(true));
		}
		
		if (ServerSettings.SERVER_MODE)
		{
			// Coins go out and buyAmount of this item comes in; the purchase is applied locally
			// only when the callback value is non-null.
			yield return StartCoroutine(ServerManager.instance.PostShopTransaction(ShopItemType.Coin, item.costCoins*buyAmount, -1, 
			                                                                       ShopItemType.Consumable, buyAmount, item.id, delegate(string value) { 
				if (value == null) {
					item = null;
				} else {
					item.Purchase(buyAmount);
				}
			}));
		}
		else 
		{
			StartCoroutine(ServerManager.instance.PostShopTransaction(ShopItemType.Coin, item.costCoins*buyAmount, -1, 
			                                                          ShopItemType.Consumable, buyAmount, item.id, null));
			item.Purchase(buyAmount);
		}
		
		if (ServerSettings.SERVER_MODE)
		{
			UILoadingDialogue.Hide();
		}
		
		GameAnalytics.BuyConsumableItemEvent(item, buyAmount);
	}
	
	public static void AddItem(int id, int addAmount) {
		// GetItem falls back to a random item, so an unknown id adds the amount to some other
		// item.
		ConsumableItem ci = GetItem(id);
		ci.AddAmount(addAmount);
	}

	public static void AddAndReplaceItem(int id, int buyAmount) {
		ConsumableItem ci = GetItem(id);
		ci.AddAmount(buyAmount);
		// Also makes the item ticked in slot 0 and rebuilds the in-game rows.
		UIConsumableItems.ReplaceConsumable(ci);
	}

}
