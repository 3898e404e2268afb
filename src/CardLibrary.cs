/*
 * Keeps the player's card library as a list of slots padded with nulls up to the bag size, and
 * mirrors each slot to a numbered PlayerPrefs key. Init loads the consecutive keys at start;
 * Replace, Equip, RemoveItemsAt, Sort and ClearAllCardsNew change the list and then rewrite either
 * one key or every key. A change rewrites every key when slot positions shift. The static
 * itemsTotal and newItemsTotal counters are kept by hand next to the list rather than counted from
 * it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class CardLibrary : MonoBehaviour {
	private const string KEY_CARD_LIBRARY = "CardLibrary";
	
	public static CardLibrary instance;
	public	bool	debugMode;
	
	void	Awake()
	{
		instance	=	this;
	}
	
	public	static	int		itemsTotal			=	0;
	public	static	int		newItemsTotal		=	0;
	public	static	int		curSlotIndex		=	0;
	
	/// <summary>
	/// Compares the kept counter, not the list length, because the list is padded with nulls up to
	/// the bag size.
	/// </summary>
	public	static	bool	isFull				{	get { return itemsTotal >= CharacterBag.bagSize; }	}
	
	private	static	List<CardGameItem>	items					=	new List<CardGameItem>();
	/// <summary>
	/// Builds a new ordered copy on each read: by base id, then by level, with empty slots last.
	/// </summary>
	public	static	List<CardGameItem>	itemsSorted				{	get { return SortAndReturn(CardSortBy.Id, CardOrderBy.Accending, CardSortBy.Level); }	}
	
	public	static	int		slotsTotal			{	get { return items.Count; } }
	
	void	Start()
	{
		Init();
		UpdateCardsTotal();
	}
	
	public	static	string	validateChecksumStr
	{
		get {
			string str = string.Empty;
			// Empty slots sort last here, so stopping at the first null still covers every card.
			// For cards with server strings "a" and "b" the result is "a|b|".
			foreach(CardGameItem cgi in itemsSorted) {
				if (cgi == null) break;
				str += cgi.serverString + "|";
			}
			return str;
		}
	}
	
	private	void	Init()
	{
		if (debugMode) Debug.Log("CardLibrary:BundleInit()");
		int i = 0;
		int total = 0;
		while(true)
		{
			// Keys are read as CardLibrary0, CardLibrary1 and so on, until the first missing or
			// empty one. A string that fails to parse is skipped, but the index still moves on.
			string playerPrefsString = PlayerPrefs.GetString(KEY_CARD_LIBRARY + i, string.Empty);
			if (playerPrefsString == string.Empty) break;
			
			CardGameItem cgi;
			if ( (cgi = CardGameItem.CreateFromPlayerPrefs(playerPrefsString)) != null )
			{
				itemsTotal++;
				items.Add(cgi);
				
				if (cgi.isNew)
					newItemsTotal++;
			}
			
			i++;
		}
		
		// Pads with nulls so that slot indexes up to the bag size can be addressed.
		i = items.Count;
		total = CharacterBag.bagSize;
		for(; i < total; i++)
			items.Add(null);
	}
	
	public	static	CardGameItem	GetItem(int slotIndex)
	{
		return slotIndex >= 0 && slotIndex < slotsTotal ? items[slotIndex] : null;
	}
	
	public	static	void	ReplaceFirst(CardGameItem cgi)
	{
		Replace(0, cgi, true);
	}
	
	/// <summary>
	/// Returns the card that was in the slot. For an append or a front insert this is null.
	/// </summary>
	public	static	CardGameItem	Replace(int slotIndex, CardGameItem cgi, bool updatePlayerPrefs = true)
	{
		if (instance.debugMode) Debug.Log("CardLibrary:Replace(" + slotIndex + "," + cgi + "," + updatePlayerPrefs + ")");
		bool resetAllPrefs = false;
		CardGameItem	prevItem	=	null;
		// An index past the end appends the card. A null card there changes nothing.
		if (slotIndex >= items.Count) {
			if (cgi == null)
				return null;
			
			itemsTotal++;
			items.Add(cgi);
			slotIndex = items.Count - 1;
		}
		else if (slotIndex < 0)
		{
			// A negative index inserts at the front. Every later card moves up one slot, so every
			// key must be rewritten, and one trailing null is dropped to keep the length.
			resetAllPrefs = true;
			slotIndex = 0;
			items.Insert(0, cgi);
			if (items[items.Count - 1] == null)
				items.RemoveAt(items.Count - 1);
			
			UILibrary.instance.InitializeBriefSlots();
		}
		else if (slotIndex < items.Count)
		{
			prevItem	=	items[slotIndex];
			// Removing a card shifts the later ones down, so every key is rewritten and a null is
			// added back at the end while the list is below the bag size.
			if (prevItem != null && cgi == null)
			{
				itemsTotal--;
				items.RemoveAt(slotIndex);
				if (items.Count < CharacterBag.bagSize)
					items.Add(null);
				
				resetAllPrefs = true;
			}
			else
			{
				if (prevItem == null)
					itemsTotal++;
				items[slotIndex] = cgi;
			}
		}
		if (updatePlayerPrefs) {
			if (resetAllPrefs)
				SavePlayerPrefs();
			else
				SaveItemPlayerPrefs(slotIndex);
		}
		return prevItem;
	}
	
	public	static	void	RemoveItemsAt(List<int> removeSlotIndexs)
	{
		int itemCount = items.Count;
		// Slots are nulled first and removed together afterwards, so the listed indexes still
		// point at the right cards while the loop runs.
		foreach(int i in removeSlotIndexs) {
			if (items[i] == null) continue;
			GameAnalytics.SellCardEvent(items[i].name, CoinsGemsManager.GetCoins());
			items[i] = null;
		}
		items.RemoveAll(i => { return i == null; });
		// Passes the length from before the removal, so keys past the new end are deleted. For
		// example, with 5 slots and 2 removed, keys 0 to 2 are saved and keys 3 and 4 are deleted.
		SavePlayerPrefs(itemCount);
		
		itemsTotal -= removeSlotIndexs.Count;
		UpdateCardsTotal();
	}
	
	/// <summary>
	/// With no count given it covers the current list length. Null slots get their key deleted and
	/// filled slots get theirs written.
	/// </summary>
	private	static	void	SavePlayerPrefs(int itemCount = -1)
	{
		if (itemCount == -1) {
			for(int i = 0, iMax = items.Count; i < iMax; i++)
			{
				if (i < items.Count && items[i] != null)
					SaveItemPlayerPrefs(i);
				else
					DeleteItemPlayerPrefs(i);
			}
		}
		else {
			for(int i = 0, iMax = itemCount; i < iMax; i++)
			{
				if (i < items.Count && items[i] != null)
					SaveItemPlayerPrefs(i);
				else
					DeleteItemPlayerPrefs(i);
			}
		}
	}
	
	/// <summary>
	/// The index must lie inside the list.
	/// </summary>
	private	static	void	SaveItemPlayerPrefs(int i)
	{
		if (instance.debugMode) Debug.Log("CardLibrary:SaveItemPlayerPrefs(" + i + "):" + (items[i] != null ? items[i].playerPrefsString : string.Empty));
		PlayerPrefs.SetString(KEY_CARD_LIBRARY + i, items[i] != null ? items[i].playerPrefsString : string.Empty);
	}
	
	private	static	void	DeleteItemPlayerPrefs(int i)
	{
		PlayerPrefs.DeleteKey(KEY_CARD_LIBRARY + i);
	}
	
	public	static	CardGameItem	Equip(CardGameItem item, bool syncRankOnline = true)
	{
		if (instance.debugMode) Debug.Log("CardLibrary:Equip(" + item.ToString() + "," + syncRankOnline + ")");
		// The counters are bumped here because Replace with a negative index does not change
		// itemsTotal.
		itemsTotal++;
		newItemsTotal++;
		UIFrontpage.UpdateDeckButtonNew();

		CardCollection.AddItem(item.baseItemID);
		MedalManager.CheckCardCollectionRank(item.baseItem, syncRankOnline);
		// Puts the new card in slot 0 and saves every key.
		return Replace(-1, item);
	}
	
	public	static	CardGameItem	Equip(string name)
	{
		if (instance.debugMode) Debug.Log("CardLibrary:Equip(" + name + ")");
		// Looks up the base card by name and wraps it in a new game item before equipping it.
		return Equip(new CardGameItem(CardDatabase.GetItem(name)));
	}
	
	public static	void	Sort([Optional, DefaultParameterValue(CardSortBy.Rareness)] CardSortBy sortBy, [Optional, DefaultParameterValue(CardOrderBy.Accending)] CardOrderBy orderBy)
	{
		// Replaces the live list with the sorted copy and rewrites every key, since the cards now
		// sit in new slots.
		items		=	SortAndReturn(sortBy, orderBy);
		
		SavePlayerPrefs();
	}

	public static	List<CardGameItem> SortAndReturn([Optional, DefaultParameterValue(CardSortBy.Rareness)] CardSortBy sortBy, [Optional, DefaultParameterValue(CardOrderBy.Accending)] CardOrderBy orderBy, CardSortBy thenSortBy = CardSortBy.None)
	{
		// Orders a copy, so the stored list is left unchanged.
		List<CardGameItem> sortedItems = items.ToList();
		switch(sortBy)
		{
		case CardSortBy.Rareness:
			if (orderBy == CardOrderBy.Accending)
				sortedItems		=	sortedItems.OrderBy(i => { return i == null ? float.PositiveInfinity : (float)i.baseItem.rareness; }).ToList();
			else
				sortedItems		=	sortedItems.OrderByDescending(i => { return i == null ? -1 : i.baseItem.rareness; }).ToList();
			break;
			
		case CardSortBy.Particles:
			if (orderBy == CardOrderBy.Accending)
				sortedItems		=	sortedItems.OrderBy(i => { return i == null ? float.PositiveInfinity : (float)i.baseItem.particles; }).ToList();
			else
				sortedItems		=	sortedItems.OrderByDescending(i => { return i == null ? -1 : i.baseItem.particles; }).ToList();
			break;
			
		case CardSortBy.Color:
			if (orderBy == CardOrderBy.Accending)
				sortedItems		=	sortedItems.OrderBy(i => { return i == null ? float.PositiveInfinity : (float)(int)i.baseItem.color; }).ToList();
			else
				sortedItems		=	sortedItems.OrderByDescending(i => { return i == null ? -1 : (int)i.baseItem.color; }).ToList();
			break;
			
		case CardSortBy.Type:
			if (orderBy == CardOrderBy.Accending)
				sortedItems		=	sortedItems.OrderBy(i => { return i == null ? int.MaxValue : (int)i.baseItem.type; }).ToList();
			else
				sortedItems		=	sortedItems.OrderByDescending(i => { return i == null ? -1 : (int)i.baseItem.type; }).ToList();
			break;
			
		case CardSortBy.Id:
		default:
			if (orderBy == CardOrderBy.Accending) {
				// A level tiebreak is applied only for ascending id order.
				if (thenSortBy == CardSortBy.Level) {
					sortedItems = sortedItems.OrderBy(i => { return i == null ? float.PositiveInfinity : (float)i.baseItemID; }).ThenBy(i => { return i == null ? float.PositiveInfinity : (float)i.level; }).ToList();
				}
				else {
					sortedItems = sortedItems.OrderBy(i => { return i == null ? float.PositiveInfinity : (float)i.baseItemID; }).ToList();
				}
			}
			else {
				sortedItems		=	sortedItems.OrderByDescending(i => { return i == null ? -1 : i.baseItemID; }).ToList();
			}
			break;
		}
		return sortedItems;
	}
	
	public	static	void	UpdateCardsTotal()
	{
	}
	
	public	void	ClearAllCardsNew()
	{
		for(int i = 0, iMax = items.Count; i < iMax; i++)
		{
			if (items[i] != null)
				items[i].isNew = false;
		}
		
		SavePlayerPrefs();
		
		UILibrary.instance.ClearAllCardsNew();
	}
	
	/// <summary>
	/// Clears memory only. The PlayerPrefs keys are left in place.
	/// </summary>
	public	static	void	StaticReset()
	{
		items.Clear();
		itemsTotal = 0;
		newItemsTotal = 0;
	}
	
	public	void	CleanUp()
	{
		// Deletes consecutive keys from 0 up to the first one that is missing.
		for(int i = 0; PlayerPrefs.HasKey(KEY_CARD_LIBRARY + i); i++)
		{
			PlayerPrefs.DeleteKey(KEY_CARD_LIBRARY + i);
		}
		
		for(int i = 0, iMax = items.Count; i < iMax; i++)
		{
			items[i] = null;
		}
		
		StaticReset();
	}
	
	public	void	UpdateItemsTotal()
	{
		int i = 0;
		int total = 0;
		// Rebuilds the list from PlayerPrefs in the same way as Init, starting from an empty list
		// and a zero item total.
		items = new List<CardGameItem>();
		itemsTotal = 0;
		while(true)
		{
			string playerPrefsString = PlayerPrefs.GetString(KEY_CARD_LIBRARY + i, string.Empty);
			if (playerPrefsString == string.Empty) break;
			
			CardGameItem cgi;
			if ( (cgi = CardGameItem.CreateFromPlayerPrefs(playerPrefsString)) != null )
			{
				itemsTotal++;
				items.Add(cgi);
				
				if (cgi.isNew)
					newItemsTotal++;
			}
			
			i++;
		}
		
		i = items.Count;
		total = CharacterBag.bagSize;
		for(; i < total; i++)
			items.Add(null);
		
		UpdateCardsTotal();
	}
}
