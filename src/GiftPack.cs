/*
 * Loads gift packs and their contents from two CSV tables and tracks how many times each pack was
 * bought. GiftPackDatabase reads pack rows first, then reads item rows. Each item row looks up its
 * pack by id and appends itself to that pack's list. A pack stops being repeatable once it holds a
 * specific character or a named clothing set. Prices come from BillingManager: fullPrice by price
 * tier and price by store product id. Purchase counts persist in PlayerPrefs under a key built
 * from the pack id.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiftPack
{
	const string KEY_GIFT_PACK_PURCHASED = "GiftPackPurchased";

	public int id = 1;
	public string name;
	public string description;
	public int fullPriceTier;
	public int stage;
	public string productId;
	public bool isRepeatable = true;

	public int numPurchased;
	public List<GiftPackItem> giftPackItems;

	/// <summary>
	/// Columns are id, name, description, price tier, stage and product id. The purchase count is
	/// read back from PlayerPrefs; for example, id 3 reads "GiftPackPurchased3" and defaults to 0
	/// if unsaved.
	/// </summary>
	public GiftPack(string[] cols)
	{
		id = CSVHelper.GetInt(cols[0]);
		name = cols[1];
		description = cols[2];
		fullPriceTier = CSVHelper.GetInt(cols[3]);
		stage = CSVHelper.GetInt(cols[4]);
		productId = cols[5];

		// Starts empty; GiftPackItem constructors fill it when the item table is read.
		giftPackItems = new List<GiftPackItem>();
		numPurchased = PlayerPrefs.GetInt(KEY_GIFT_PACK_PURCHASED + id, 0);	
	}

	public bool isPurchased
	{
		get
		{
			return numPurchased > 0;
		}
	}

	/// <summary>
	/// The tier-based price and the store price are resolved independently, so the two can differ
	/// for the same pack.
	/// </summary>
	public float fullPrice
	{
		get
		{
			return BillingManager.GetTierPrice(fullPriceTier);
		}
	}

	public string fullPriceString
	{
		get
		{
			return BillingManager.GetTierPriceString(fullPriceTier);
		}
	}

	public float price
	{
		get
		{
			return BillingManager.GetProductPrice(productId);
		}
	}

	public string priceString
	{
		get
		{
			return BillingManager.GetProductPriceString(productId);
		}
	}

	/// <summary>
	/// Copies every field except id, numPurchased and isRepeatable. giftPackItems is assigned by
	/// reference, so both packs then share one list. itemsByName is not touched, so name lookups
	/// still use the first name seen for this id.
	/// </summary>
	public void CloneFrom(GiftPack gp)
	{
		name = gp.name;
		description = gp.description;
		fullPriceTier = gp.fullPriceTier;
		stage = gp.stage;
		productId = gp.productId;
		giftPackItems = gp.giftPackItems;
	}
	
	/// <summary>
	/// Plays the reward animation, then raises and saves the count. The pack's items are granted
	/// elsewhere, through GiftPackItem.Obtain.
	/// </summary>
	public void Obtain() // called after paying, e.g. on init player info
	{
		UIRewardAnimation.PlayGiftPack(this, BonusClassify.GiftPack);
		numPurchased++;
		WritePurchased();
	}

	public void WritePurchased()
	{
		PlayerPrefs.SetInt(KEY_GIFT_PACK_PURCHASED + id, numPurchased);
	}

	public override string ToString()
	{
		string str = string.Empty;
		foreach (GiftPackItem gpi in giftPackItems)
		{
			str += gpi.ToString();
		}
		return string.Format("[GiftPack: id={0}, name={1}, price={2}, isPurchased={3}, giftPackItems={4}]", id, name, price, isPurchased, str);
	}				
}

public class GiftPackDatabase : Database
{
	/// <summary>
	/// Set in Awake; every static accessor below goes through it, so they fail before this
	/// component has awoken.
	/// </summary>
	public static GiftPackDatabase instance;
	public static int itemsTotal;

	Dictionary<int, GiftPack> items = new Dictionary<int, GiftPack>();	
	Dictionary<string, GiftPack> itemsByName = new Dictionary<string, GiftPack>();

	static List<string> giftPackBundles = new List<string>();

	protected override List<string> bundles
	{
		get
		{
			return giftPackBundles;
		}
	}

	protected override string filenameDatabase
	{
		get
		{
			return Constants.FILENAME_GIFT_PACK_DB;
		}
	}

	/// <summary>
	/// instance is set before base.Awake so GetItem works for anything triggered during it. Item
	/// rows attach to packs through GetItem, so they are read after base.Awake, once pack rows are
	/// expected to be in items.
	/// </summary>
	protected override void Awake()
	{
		instance = this;
		base.Awake();
		ReadGiftPackItemDatabase(Resources.Load<TextAsset>(Constants.FILENAME_GIFT_PACK_ITEM_DB));
	}

	/// <summary>
	/// Rows with one column or fewer are skipped as blank. A repeated id updates the existing pack
	/// in place, keeping references to it valid. A new id whose name already exists makes
	/// Dictionary.Add throw.
	/// </summary>
	protected override void ReadDatabaseColumn(string[] cols, string bundleName = "")
	{
		if (cols.Length > 1)
		{
			GiftPack item = new GiftPack(cols);
			if (items.ContainsKey(item.id))
			{
				items[item.id].CloneFrom(item);
			}
			else
			{
				items.Add(item.id, item);
				itemsByName.Add(item.name, item);
			}
		}
	}
	
	protected override void PostDatabaseRead()
	{
		itemsTotal = items.Count;
	}

	/// <summary>
	/// Row 0 is skipped as a header only when no bundle name is given. Each GiftPackItem is built
	/// only for its constructor's side effect of registering itself with its pack.
	/// </summary>
	void ReadGiftPackItemDatabase(TextAsset csv, string bundleName = "")
	{
		string[] rows = CSVHelper.SplitCsvToRows(csv, true, false);
		for (int i = (string.IsNullOrEmpty(bundleName) ? 1 : 0); i < rows.Length; i++)
		{
			string[] cols = CSVHelper.SplitCsvRow(rows[i]);
			if (cols.Length > 1)
			{
				GiftPackItem item = new GiftPackItem(cols);
			}
		}		
	}

	public static List<GiftPack> GetItems()
	{
		return new List<GiftPack>(instance.items.Values);
	}

	/// <summary>
	/// An unknown id falls back to a uniformly random pack. Random.Range with ints excludes the
	/// upper bound, so indices run from 0 to Count-1.
	/// </summary>
	public static GiftPack GetItem(int id)
	{
		if (!instance.items.ContainsKey(id))
		{
			Debug.Log("Could't find ID:" + id + " in gift pack database, use random one.");
			List<int> keys = new List<int>(instance.items.Keys);
			return instance.items[keys[Random.Range(0, keys.Count)]];
		}
		return instance.items[id];
	}

	public static GiftPack GetItem(string exact)
	{
		if (!instance.itemsByName.ContainsKey(exact))
		{
			Debug.Log("Could't find \"" + exact + "\" in gift pack database, use random one.");
			List<string> keys = new List<string>(instance.itemsByName.Keys);
			return instance.itemsByName[keys[Random.Range(0, keys.Count)]];
		}
		return instance.itemsByName[exact];
	}
}

public class GiftPackItem
{
	public int id = 1;
	public GiftPack giftPack;
	public ShopItemType shopItemType;
	public int amount;
	public int targetId;
	public string targetName;
	public bool isHighlighted;

	/// <summary>
	/// Columns are id, pack id, shop item type, amount, target and highlight flag. An unknown pack
	/// id resolves to a random pack through GetItem, and the item is appended there. The target
	/// column is kept as text and also parsed as an int, so "12" gives targetId 12.
	/// </summary>
	public GiftPackItem(string[] cols)
	{
		id = CSVHelper.GetInt(cols[0]);		
		giftPack = GiftPackDatabase.GetItem(CSVHelper.GetInt(cols[1]));
		giftPack.giftPackItems.Add(this);

		shopItemType = CSVHelper.GetShopItemType(cols[2]);
		amount = CSVHelper.GetInt(cols[3]);
		targetName = cols[4];
		targetId = CSVHelper.GetInt(targetName);
		isHighlighted = CSVHelper.GetBool(cols[5]);

		// Marks the owning pack non-repeatable. Any single such item is enough, and nothing sets
		// the flag back to true.
		if (shopItemType == ShopItemType.Character && targetId != 0)
		{
			giftPack.isRepeatable = false;
		}
		else if (shopItemType == ShopItemType.ClothingSet && !string.IsNullOrEmpty(targetName))
		{
			giftPack.isRepeatable = false;
		}
	}

	/// <summary>
	/// Character and ClothingSet items draw iconTexture; every other type draws a named sprite from
	/// iconSpriteName.
	/// </summary>
	public bool isIconUseSprite
	{
		get
		{
			switch (shopItemType)
			{
				case ShopItemType.Character:
				case ShopItemType.ClothingSet:
					return false;
				default:
					return true;
			}
		}
	}

	public string iconSpriteName
	{
		get
		{
			switch (shopItemType)
			{
				case ShopItemType.Coin:
					return "wealth_angel";
				case ShopItemType.Gem:
					return "HiggsWhole";
				case ShopItemType.Clothing:
					return "clothesRandomPortrait";
				case ShopItemType.Card:
					return "common_cards";
				case ShopItemType.Energy:
					return "main_menu_power_circle_fg";
				case ShopItemType.Consumable:
					return ConsumableItemDatabase.GetItem(targetId).iconSpriteName;
				default:
					return "common_giftbox_Outlined";
			}
		}
	}

	public Texture iconTexture
	{
		get
		{
			switch (shopItemType)
			{
				case ShopItemType.Character:
					return CharacterDatabase.GetItem(targetId).iconTexture;
				case ShopItemType.ClothingSet:
					return ClothingDatabase.GetClothingSetItem(targetName).iconTexture;
				default:
					return null;
			}
		}
	}

	public string displayName
	{
		get
		{
			switch (shopItemType)
			{
				case ShopItemType.Clothing:
					// Checked in order: a positive targetId names a specific clothing, "New" means
					// a random new-player piece, any other non-empty text is a random item of that
					// localized category, and empty means fully random.
					if (targetId > 0)
					{
						return ClothingDatabase.GetItem(targetId).name;
					}
					else if (targetName == "New")
					{
						return StringHelper.Localize("Random new player clothing");
					}
					else if (!string.IsNullOrEmpty(targetName))
					{
						return StringHelper.Localize("Random {0}", StringHelper.Localize(targetName));
					}
					else
					{
						return StringHelper.Localize("Random clothing");
					}
				case ShopItemType.Card:
					return StringHelper.Localize("Rare card");
				case ShopItemType.Character:
					return StringHelper.Localize(CharacterDatabase.GetItem(targetId).name);
				case ShopItemType.Consumable:
					return StringHelper.Localize(ConsumableItemDatabase.GetItem(targetId).name);
				case ShopItemType.ClothingSet:
					return StringHelper.Localize("{0} Clothing Set", StringHelper.Localize(targetName));
				default:
					// Currency-like types show a pluralized label chosen by amount.
					return StringHelper.LocalizePlural(CoinsGemsManager.GetShopItemTypeString(shopItemType), amount);
			}
		}
	}

	public void Obtain() // called after paying, e.g. on init player info
	{
		CoinsGemsManager.GainShopItem(shopItemType, amount, targetId, targetName);
	}

	public override string ToString()
	{
		return string.Format("[GiftPackItem: id={0}, shopItemType={1}, amount={2}, targetId={3}, targetName={4}]", id, shopItemType, amount, targetId, targetName);
	}
}
