using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The login gifts: the daily gift, one gift for each day of the month, the 7, 15 and 30 days in a
/// row gifts and one gift for each recharge tier of IAP_REQUIRE. The table comes from the server
/// (GET /loginGift), rows in that order, each [id, shop_items_id, amount, target_id], and is kept in
/// PlayerPrefs; what the player collected comes from the server too (SetLoginGiftCollected).
/// </summary>
public class LoginGiftDatabase : MonoBehaviour
{
	public const string KEY_LOGIN_GIFT_ITEMS = "LoginGiftItems";
	public const string KEY_IAP_TOTAL = "LoginGiftIAPTotal";

	/// <summary>
	/// Recharge totals (in dollars) of the tiers; the first tier is the first recharge.
	/// </summary>
	public static readonly int[] IAP_REQUIRE = new int[] { 1, 10, 30, 50, 100, 200 };

	private const int NUM_MONTHLY_ITEMS = 31;
	private const int NUM_DAILY_ITEMS = 1;
	private const int NUM_IN_A_ROW_ITEMS = 3;

	public static LoginGiftDatabase instance;

	public static string databaseChecksumRaw = string.Empty;

	// Table
	public static RewardItem dailyLoginItem;
	public static RewardItem[] monthlyLoginItems = new RewardItem[NUM_MONTHLY_ITEMS];
	public static RewardItem days7Item;
	public static RewardItem days15Item;
	public static RewardItem days30Item;
	public static RewardItem[] iapItem = new RewardItem[IAP_REQUIRE.Length];

	// Collected
	public static bool isCollectedInfoObtained = false;
	public static DateTime lastDailyCollectedTime;
	/// <summary>
	/// One char a day of this month: '0' not collected, '1' collected, '2' to '4' the 7, 15 and 30
	/// days bonus taken that day.
	/// </summary>
	public static string monthlyCollectedFlag = new string('0', NUM_MONTHLY_ITEMS);
	/// <summary>
	/// One char a recharge tier: '0' not collected, '1' collected.
	/// </summary>
	public static string iapCollectedFlag = new string('0', IAP_REQUIRE.Length);
	public static float iapTotal = 0f;

	public bool debugMode = false;

	private static int numItems
	{
		get { return NUM_DAILY_ITEMS + NUM_MONTHLY_ITEMS + NUM_IN_A_ROW_ITEMS + IAP_REQUIRE.Length; }
	}

	/// <summary>
	/// The whole table is there.
	/// </summary>
	public static bool isReady
	{
		get
		{
			if (dailyLoginItem == null || days7Item == null || days15Item == null || days30Item == null)
				return false;
			foreach (RewardItem ri in monthlyLoginItems)
			{
				if (ri == null)
					return false;
			}
			foreach (RewardItem ri in iapItem)
			{
				if (ri == null)
					return false;
			}
			return true;
		}
	}

	public static bool isDailyCollectable
	{
		get { return isCollectedInfoObtained && lastDailyCollectedTime.Date < ServerManager.serverTime.Date; }
	}

	/// <summary>
	/// A reached recharge tier has not been collected.
	/// </summary>
	public static bool isIAPCollectable
	{
		get
		{
			if (!isCollectedInfoObtained)
				return false;
			for (int i = 0; i < IAP_REQUIRE.Length; i++)
			{
				if (iapTotal >= IAP_REQUIRE[i] && iapCollectedFlag[i] == '0')
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Something waits: the daily gift, today's monthly gift or a recharge gift.
	/// </summary>
	public static bool isCollectable
	{
		get
		{
			if (!isCollectedInfoObtained || !isReady)
				return false;
			return isDailyCollectable || isIAPCollectable || monthlyCollectedFlag[ServerManager.serverTime.Day - 1] == '0';
		}
	}

	void Awake()
	{
		instance = this;
		iapTotal = PlayerPrefs.GetFloat(KEY_IAP_TOTAL, 0f);
		SetItems(PlayerPrefsX.GetStringArray(KEY_LOGIN_GIFT_ITEMS));
	}

	public void Start()
	{
		if (ServerManager.instance != null)
			ServerManager.CheckLoginGiftDatabaseChecksums();
	}

	/// <summary>
	/// Replaces the table with the server's and stores it.
	/// </summary>
	public static void Read(Hashtable ht)
	{
		List<string> rows = new List<string>();
		foreach (Hashtable itemHt in ServerHelper.GetOrderedHashtableArray(ht))
		{
			rows.Add(string.Join("|", ServerHelper.GetStringArray(itemHt, "id", "shop_items_id", "amount", "target_id")));
		}
		SetItems(rows.ToArray());
		PlayerPrefsX.SetStringArray(KEY_LOGIN_GIFT_ITEMS, rows.ToArray());
		if (instance != null && instance.debugMode)
			Debug.Log("LoginGiftDatabase:Read - " + rows.Count + " gifts from the server, ready: " + isReady);
	}

	private static void SetItems(string[] rows)
	{
		databaseChecksumRaw = string.Empty;
		dailyLoginItem = days7Item = days15Item = days30Item = null;
		monthlyLoginItems = new RewardItem[NUM_MONTHLY_ITEMS];
		iapItem = new RewardItem[IAP_REQUIRE.Length];

		int index = 0;
		foreach (string row in rows)
		{
			RewardItem item = RewardItem.FromRow(row);
			if (item == null)
				continue;
			databaseChecksumRaw += item.checksumRaw;

			int i = index++;
			if (i < NUM_DAILY_ITEMS)
			{
				dailyLoginItem = item;
				continue;
			}
			i -= NUM_DAILY_ITEMS;
			if (i < NUM_MONTHLY_ITEMS)
			{
				monthlyLoginItems[i] = item;
				continue;
			}
			i -= NUM_MONTHLY_ITEMS;
			if (i == 0)
				days7Item = item;
			else if (i == 1)
				days15Item = item;
			else if (i == 2)
				days30Item = item;
			else if (i - NUM_IN_A_ROW_ITEMS < IAP_REQUIRE.Length)
				iapItem[i - NUM_IN_A_ROW_ITEMS] = item;
		}
		if (index != 0 && index != numItems)
			Debug.LogWarning("LoginGiftDatabase:SetItems - " + index + " gifts read, " + numItems + " expected.");
	}

	/// <summary>
	/// What the player has collected, from GET /player/getLoginGiftCollected.
	/// </summary>
	public static void SetLoginGiftCollected(Hashtable ht)
	{
		ServerLoginGiftCollected collected = new ServerLoginGiftCollected(ht);
		lastDailyCollectedTime = collected.lastDailyCollectedTime;
		monthlyCollectedFlag = collected.monthlyCollectedFlag.PadRight(NUM_MONTHLY_ITEMS, '0');
		iapCollectedFlag = collected.iapCollectedFlag.PadRight(IAP_REQUIRE.Length, '0');
		// The server's total wins unless a purchase made here has not reached it yet.
		if (collected.iapTotal >= iapTotal)
		{
			iapTotal = collected.iapTotal;
			PlayerPrefs.SetFloat(KEY_IAP_TOTAL, iapTotal);
		}
		else
		{
			ServerManager.StartPostLoginGiftIAPTotal();
		}
		isCollectedInfoObtained = true;
		if (instance != null && instance.debugMode)
			Debug.Log("LoginGiftDatabase:SetLoginGiftCollected - " + collected);
		if (UIFrontpage.instance != null)
			UIFrontpage.CheckNewLoginGift();
		UILoginGift.InitializeIAPRewardPanel();
	}

	/// <summary>
	/// Marks today in the monthly flags with what was collected.
	/// </summary>
	public static void SetCollectedToday(char flag)
	{
		char[] flags = monthlyCollectedFlag.ToCharArray();
		flags[ServerManager.serverTime.Day - 1] = flag;
		monthlyCollectedFlag = new string(flags);
		if (UIFrontpage.instance != null)
			UIFrontpage.CheckNewLoginGift();
	}

	/// <summary>
	/// A purchase adds its price to the recharge total, which is kept and posted.
	/// </summary>
	public static void AddIAPTotal(float price)
	{
		if (price <= 0f)
			return;
		iapTotal += price;
		PlayerPrefs.SetFloat(KEY_IAP_TOTAL, iapTotal);
		if (ServerManager.instance != null)
			ServerManager.StartPostLoginGiftIAPTotal();
		UILoginGift.InitializeIAPRewardPanel();
	}
}
