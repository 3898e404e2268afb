using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's coins and gems (Higgs Bosons), kept in PlayerPrefs, and the crediting of every
/// kind of shop item. A spend that the player cannot afford is refused and changes nothing.
///
/// Shop and IAP transactions made offline are queued in PlayerPrefs (one record a line, in the
/// form of LocalShopTrasaction / LocalIAPTrasaction) and posted to the server when the player has
/// an account and a connection; the server post clears the queue.
/// </summary>
public class CoinsGemsManager : MonoBehaviour
{
	public bool debugMode;

	public static CoinsGemsManager instance;

	private const string KEY_COINS = "Coins";
	private const string KEY_GEMS = "Gems";
	private const string KEY_LOCAL_SHOP_TRANSACTION = "LocalShopTransaction";
	private const string KEY_LOCAL_IAP_TRANSACTION = "LocalIAPTransaction";

	/// <summary>
	/// Coins and gems, for the build validation sent to the server: e.g. "200|10|".
	/// </summary>
	public static string validateChecksumStr
	{
		get { return GetCoins() + "|" + GetGems() + "|"; }
	}

	#region Unity
	void Awake()
	{
		instance = this;
		// The events are cleared by NetworkManager.StaticReset when the scene reloads.
		NetworkManager.connectedInternetEvent += SyncLocalShopTransaction;
		NetworkManager.connectedInternetEvent += SyncLocalIAPTransaction;
	}

	void Start()
	{
		UpdateLabels();
	}

	void OnDestroy()
	{
		NetworkManager.connectedInternetEvent -= SyncLocalShopTransaction;
		NetworkManager.connectedInternetEvent -= SyncLocalIAPTransaction;
	}
	#endregion

	#region Coins and gems
	public static int GetCoins()
	{
		return PlayerPrefs.GetInt(KEY_COINS, 0);
	}

	public static int GetGems()
	{
		return PlayerPrefs.GetInt(KEY_GEMS, 0);
	}

	public static void SetCoins(int coins)
	{
		PlayerPrefs.SetInt(KEY_COINS, Mathf.Max(0, coins));
		UpdateLabels();
	}

	public static void SetGems(int gems)
	{
		PlayerPrefs.SetInt(KEY_GEMS, Mathf.Max(0, gems));
		UpdateLabels();
	}

	/// <summary>
	/// Sets coins or gems; any other type is not a currency and is refused.
	/// </summary>
	public static void SetCurrency(ShopItemType type, int amount)
	{
		switch (type)
		{
			case ShopItemType.Coin: SetCoins(amount); break;
			case ShopItemType.Gem: SetGems(amount); break;
			default: Debug.LogWarning("CoinsGemsManager:SetCurrency - " + type + " is not a currency."); break;
		}
	}

	public static void GainCoins(int coins)
	{
		if (IsDebug()) Debug.Log("CoinsGemsManager:GainCoins(" + coins + ")");
		SetCoins(GetCoins() + coins);
	}

	public static void GainGems(int gems)
	{
		if (IsDebug()) Debug.Log("CoinsGemsManager:GainGems(" + gems + ")");
		SetGems(GetGems() + gems);
	}

	public static bool CheckCoins(int coins)
	{
		return GetCoins() >= coins;
	}

	public static bool CheckGems(int gems)
	{
		return GetGems() >= gems;
	}

	public static bool CheckCost(Cost cost)
	{
		return cost.type == CostType.Gems ? CheckGems(cost.amount) : CheckCoins(cost.amount);
	}

	/// <summary>
	/// Takes the coins; false, taking nothing, when the player has fewer.
	/// </summary>
	public static bool SpendCoins(int coins)
	{
		if (coins < 0 || !CheckCoins(coins))
		{
			Debug.LogWarning("CoinsGemsManager:SpendCoins(" + coins + ") refused, the player has " + GetCoins() + ".");
			return false;
		}
		SetCoins(GetCoins() - coins);
		return true;
	}

	/// <summary>
	/// Takes the gems; false, taking nothing, when the player has fewer.
	/// </summary>
	public static bool SpendGems(int gems)
	{
		if (gems < 0 || !CheckGems(gems))
		{
			Debug.LogWarning("CoinsGemsManager:SpendGems(" + gems + ") refused, the player has " + GetGems() + ".");
			return false;
		}
		SetGems(GetGems() - gems);
		return true;
	}

	public static bool SpendCost(Cost cost)
	{
		return cost.type == CostType.Gems ? SpendGems(cost.amount) : SpendCoins(cost.amount);
	}

	/// <summary>
	/// Shows the balance on the status bar, when it is there.
	/// </summary>
	static void UpdateLabels()
	{
		if (UIStatusBar.instance == null) return;
		if (UIStatusBar.instance.coinsNumLabel != null) UIStatusBar.instance.coinsNumLabel.text = GetCoins().ToString();
		if (UIStatusBar.instance.gemsNumLabel != null) UIStatusBar.instance.gemsNumLabel.text = GetGems().ToString();
	}

	static bool IsDebug()
	{
		return instance != null && instance.debugMode;
	}
	#endregion

	#region Shop items
	/// <summary>
	/// The English name of a shop item type, one of it: the term for LocalizePlural and the item
	/// name for analytics.
	/// </summary>
	public static string GetShopItemTypeString(ShopItemType type)
	{
		switch (type)
		{
			case ShopItemType.Coin: return "coin";
			case ShopItemType.Gem: return "Higgs Boson";
			case ShopItemType.GoldenKey: return "golden key";
			case ShopItemType.GoldenFeather: return "golden feather";
			case ShopItemType.ExtendBag: return "bag slot";
			case ShopItemType.ClothingSet: return "clothing set";
			case ShopItemType.GiftPack: return "gift pack";
			case ShopItemType.RevivePack: return "revive pack";
			case ShopItemType.TryCharacter: return "character trial";
			case ShopItemType.CharacterMaxLevel: return "character max level";
			default: return type.ToString().ToLowerInvariant();
		}
	}

	/// <summary>
	/// Credits a prize or a purchase: amount of type. targetId picks the item where the type has
	/// several (a clothing, card, consumable, character or pet id, a ticket's world index or a
	/// TreasureType); targetName is a ticket's world, a clothing set, or for clothing "New" or a
	/// ClothingItem.Type to draw a random one from.
	/// </summary>
	public static void GainShopItem(ShopItemType type, int amount, int targetId = -1, string targetName = "")
	{
		if (IsDebug()) Debug.Log(string.Format("CoinsGemsManager:GainShopItem({0},{1},{2},{3})", type, amount, targetId, targetName));
		int times = Mathf.Max(1, amount);
		switch (type)
		{
			case ShopItemType.Coin:
				GainCoins(amount);
				break;
			case ShopItemType.Gem:
				GainGems(amount);
				break;
			case ShopItemType.Energy:
				StaminaManager.AddStamina(amount);
				break;
			case ShopItemType.Key:
				TreasureDatabase.numKeys += amount;
				break;
			case ShopItemType.GoldenKey:
				TreasureDatabase.numGoldenKeys += amount;
				break;
			case ShopItemType.Magnifier:
				TreasureDatabase.numMagnifiers += amount;
				break;
			case ShopItemType.Ticket:
				string world = !string.IsNullOrEmpty(targetName) ? targetName
					: (targetId >= 0 && targetId < LandsGenerator.worlds.Count ? LandsGenerator.worlds[targetId] : null);
				if (world == null)
				{
					Debug.LogWarning("CoinsGemsManager:GainShopItem - No world for ticket " + targetId + ".");
					break;
				}
				for (int i = 0; i < times; i++) TicketDatabase.AddTicket(world);
				break;
			case ShopItemType.Treasure:
				for (int i = 0; i < times; i++) TreasureDatabase.AddTreasure((TreasureType)Mathf.Max(0, targetId));
				break;
			case ShopItemType.Clothing:
				for (int i = 0; i < times; i++) GainClothing(targetId, targetName);
				break;
			case ShopItemType.ClothingSet:
				ClothingDatabase.ObtainClothingSet(targetName);
				break;
			case ShopItemType.Card:
				for (int i = 0; i < times; i++)
				{
					// No card named: a rare (gold) one is drawn.
					CardLibrary.Equip(targetId > 0 ? CardGameItem.CreateNewItem(targetId) : CardGameItem.CreateRandom(true));
				}
				CardLibrary.UpdateCardsTotal();
				break;
			case ShopItemType.Consumable:
				ConsumableItemDatabase.AddItem(targetId, amount);
				break;
			case ShopItemType.Character:
				CharacterManager.ObtainCharacter(CharacterDatabase.GetItem(targetId));
				break;
			case ShopItemType.ExtendBag:
				CharacterBag.bagSize += amount;
				break;
			case ShopItemType.GoldenFeather:
				QuestDatabase.AddEndlessQuestItemAmount(amount);
				break;
			case ShopItemType.Pet:
				// A bought egg's pet is already owned (PetDatabase.WriteNewPet); the reward
				// animation only shows it.
				if (UIRewardAnimation.bonusFor == BonusClassify.PetPurchase) break;
				PetBaseItem pet = PetDatabase.GetPetItem(targetId);
				if (pet != null) PetDatabase.AddOwnedPet(pet).Write();
				break;
			default:
				Debug.LogWarning("CoinsGemsManager:GainShopItem - " + type + " is not an item that can be credited here.");
				break;
		}
	}

	static void GainClothing(int targetId, string targetName)
	{
		if (targetId > 0)
		{
			ClothingDatabase.ObtainClothing(targetId);
		}
		else if (targetName == "New")
		{
			ClothingDatabase.ObtainClothing(ClothingDatabase.GetRandomItemByUnlockedLevel(5));
		}
		else if (!string.IsNullOrEmpty(targetName))
		{
			ClothingDatabase.ObtainRandomClothing((ClothingItem.Type)System.Enum.Parse(typeof(ClothingItem.Type), targetName));
		}
		else
		{
			ClothingDatabase.ObtainRandomClothing(ClothingItem.Type.None);
		}
	}
	#endregion

	#region Local shop transactions
	/// <summary>
	/// The shop transactions made offline, waiting to be posted. Assign a new array to change it.
	/// </summary>
	public static string[] localShopTransactionStrArray
	{
		get { return PlayerPrefsX.GetStringArray(KEY_LOCAL_SHOP_TRANSACTION); }
		set { SetRecords(KEY_LOCAL_SHOP_TRANSACTION, value); }
	}

	public static void RecordLocalShopTransaction(ShopItemType fromType, int fromAmount, int fromId, ShopItemType toType, int toAmount, int toId)
	{
		LocalShopTrasaction transaction = new LocalShopTrasaction(fromType, fromAmount, fromId, toType, toAmount, toId);
		if (IsDebug()) Debug.Log("CoinsGemsManager:RecordLocalShopTransaction - " + transaction);
		localShopTransactionStrArray = new List<string>(localShopTransactionStrArray) { transaction.playerPrefsString }.ToArray();
	}

	public static void ClearLocalShopTransaction()
	{
		PlayerPrefs.DeleteKey(KEY_LOCAL_SHOP_TRANSACTION);
	}

	public void SyncLocalShopTransaction()
	{
		if (localShopTransactionStrArray.Length > 0 && ServerManager.instance != null)
			StartCoroutine(ServerManager.instance.PostLocalShopTransaction());
	}
	#endregion

	#region Local IAP transactions
	/// <summary>
	/// The store purchases begun offline, waiting to be posted. Assign a new array to change it.
	/// </summary>
	public static string[] localIAPTransactionStrArray
	{
		get { return PlayerPrefsX.GetStringArray(KEY_LOCAL_IAP_TRANSACTION); }
		set { SetRecords(KEY_LOCAL_IAP_TRANSACTION, value); }
	}

	/// <summary>
	/// Queues a store purchase as unpaid; MarkLastLocalIAPTransactionPaid marks it once the store
	/// has been paid.
	/// </summary>
	public static void RecordLocalIAPTransaction(float price, string currency, string iapId, ShopItemType shopItemType, int amount, int targetId)
	{
		LocalIAPTrasaction transaction = new LocalIAPTrasaction(price, currency, iapId, shopItemType, amount, targetId);
		if (IsDebug()) Debug.Log("CoinsGemsManager:RecordLocalIAPTransaction - " + transaction);
		localIAPTransactionStrArray = new List<string>(localIAPTransactionStrArray) { transaction.playerPrefsString }.ToArray();
	}

	public static void MarkLastLocalIAPTransactionPaid()
	{
		string[] records = localIAPTransactionStrArray;
		if (records.Length == 0)
		{
			Debug.LogWarning("CoinsGemsManager:MarkLastLocalIAPTransactionPaid - No local IAP transaction.");
			return;
		}
		LocalIAPTrasaction last = new LocalIAPTrasaction(records[records.Length - 1]);
		last.paid = true;
		string[] marked = (string[])records.Clone();
		marked[marked.Length - 1] = last.playerPrefsString;
		localIAPTransactionStrArray = marked;
	}

	public static void ClearLocalIAPTransaction()
	{
		PlayerPrefs.DeleteKey(KEY_LOCAL_IAP_TRANSACTION);
	}

	public void SyncLocalIAPTransaction()
	{
		if (localIAPTransactionStrArray.Length > 0 && ServerManager.instance != null)
			StartCoroutine(ServerManager.instance.PostLocalIAPTransaction());
	}
	#endregion

	static void SetRecords(string key, string[] records)
	{
		if (records == null || records.Length == 0) PlayerPrefs.DeleteKey(key);
		else PlayerPrefsX.SetStringArray(key, records);
	}
}
