using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static catalogue of card definitions, read from Resources/CardDatabase and then from each
/// downloaded "cards" bundle; a bundle row with a known id updates that card in place.
/// </summary>
public class CardDatabase : Database
{
	/// <summary>
	/// CardBaseItem reads columns 0 to 19, so shorter rows are skipped.
	/// </summary>
	private const int NUM_COLUMNS = 20;

	public static CardDatabase instance;

	private static List<CardBaseItem> items = new List<CardBaseItem>();
	private static Dictionary<int, CardBaseItem> itemsById = new Dictionary<int, CardBaseItem>();
	private static Dictionary<string, CardBaseItem> itemsByName = new Dictionary<string, CardBaseItem>();
	private static List<string> cardBundles = new List<string>();

	protected override List<string> bundles { get { return cardBundles; } }
	protected override string filenameDatabase { get { return Constants.FILENAME_CARD_DB; } }

	public static int itemsTotal { get { return items.Count; } }

	protected override void Awake()
	{
		instance = this;
		base.Awake();
	}

	protected override void ReadDatabaseColumn(string[] cols, string bundleName = "")
	{
		if (cols.Length < NUM_COLUMNS)
			return;

		CardBaseItem newItem = new CardBaseItem(cols);
		newItem.bundleName = bundleName;

		CardBaseItem oldItem;
		if (itemsById.TryGetValue(newItem.id, out oldItem))
		{
			itemsByName.Remove(oldItem.name);
			oldItem.CloneFrom(newItem);
			oldItem.bundleName = bundleName;
			itemsByName[oldItem.name] = oldItem;
		}
		else
		{
			items.Add(newItem);
			itemsById.Add(newItem.id, newItem);
			itemsByName[newItem.name] = newItem;
		}
	}

	public static void AddBundle(string bundleName)
	{
		if (!cardBundles.Contains(bundleName))
			cardBundles.Add(bundleName);
	}

	public static List<CardBaseItem> GetItems()
	{
		return new List<CardBaseItem>(items);
	}

	public static CardBaseItem GetItem(int id)
	{
		CardBaseItem cbi;
		return itemsById.TryGetValue(id, out cbi) ? cbi : null;
	}

	public static CardBaseItem GetItem(string name)
	{
		CardBaseItem cbi;
		if (name != null && itemsByName.TryGetValue(name, out cbi))
			return cbi;
		Debug.LogWarning("CardDatabase:GetItem - no card named \"" + name + "\"");
		return null;
	}

	/// <summary>
	/// The card whose skill component has that type name ("SnowBoulder" for "Snow Boulder").
	/// </summary>
	public static CardBaseItem GetItemBySkill(string skill)
	{
		foreach (CardBaseItem cbi in items)
		{
			if (cbi.skill == skill)
				return cbi;
		}
		return null;
	}

	/// <summary>
	/// Bundles are kept, as in ClothingDatabase, so a reload reads them again.
	/// </summary>
	public static void StaticReset()
	{
		items.Clear();
		itemsById.Clear();
		itemsByName.Clear();
	}
}
