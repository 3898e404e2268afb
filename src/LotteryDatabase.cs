using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The lottery wheel's prizes, from the server (GET /lottery) and kept in PlayerPrefs for the next
/// start. Each prize is [id, shop_items_id, amount, target_id]; databaseChecksumRaw joins them the
/// way the server's checksum does.
/// </summary>
public class LotteryDatabase : MonoBehaviour
{
	public const string KEY_LOTTERY_ITEMS = "LotteryItems";

	public static LotteryDatabase instance;

	public static string databaseChecksumRaw = string.Empty;

	public static List<RewardItem> items = new List<RewardItem>();

	public bool debugMode = false;

	public static int itemsTotal
	{
		get { return items.Count; }
	}

	void Awake()
	{
		instance = this;
		ReadLocal();
	}

	public void Start()
	{
		if (ServerManager.instance != null)
			ServerManager.CheckLotteryDatabaseChecksums();
	}

	public static RewardItem GetItem(int id)
	{
		foreach (RewardItem item in items)
		{
			if (item.id == id)
				return item;
		}
		Debug.LogWarning("LotteryDatabase:GetItem - No prize with id " + id + ".");
		return null;
	}

	/// <summary>
	/// Replaces the prizes with the server's and stores them.
	/// </summary>
	public static void Read(Hashtable ht)
	{
		List<string> rows = new List<string>();
		foreach (Hashtable itemHt in ServerHelper.GetOrderedHashtableArray(ht))
		{
			rows.Add(string.Join("|", ServerHelper.GetStringArray(itemHt, "id", "shop_items_id", "amount", "target_id")));
		}
		SetItems(rows.ToArray());
		PlayerPrefsX.SetStringArray(KEY_LOTTERY_ITEMS, rows.ToArray());
		if (instance != null && instance.debugMode)
			Debug.Log("LotteryDatabase:Read - " + items.Count + " prizes from the server.");
	}

	private static void ReadLocal()
	{
		SetItems(PlayerPrefsX.GetStringArray(KEY_LOTTERY_ITEMS));
	}

	private static void SetItems(string[] rows)
	{
		items.Clear();
		databaseChecksumRaw = string.Empty;
		foreach (string row in rows)
		{
			RewardItem item = RewardItem.FromRow(row);
			if (item == null)
				continue;
			items.Add(item);
			databaseChecksumRaw += item.checksumRaw;
		}
	}
}
