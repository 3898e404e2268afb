using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ids of every card the player has ever obtained, kept in PlayerPrefs under "CardCollection" and
/// read from there on each use, so selling or breaking a card does not remove it.
/// </summary>
public class CardCollection {
	private const string KEY_CARD_COLLECTION = "CardCollection";

	/// <summary>
	/// Ascending ids, each once.
	/// </summary>
	public static List<int> collectedItemIDsSorted
	{
		get
		{
			List<int> ids = new List<int>(PlayerPrefsX.GetIntArray(KEY_CARD_COLLECTION));
			ids.Sort();
			return ids;
		}
	}

	public static int numCardCollected
	{
		get { return PlayerPrefsX.GetIntArray(KEY_CARD_COLLECTION).Length; }
	}

	/// <summary>
	/// Records the id once; an id already collected, or a negative one, changes nothing.
	/// </summary>
	public static void AddItem(int baseItemID)
	{
		if (baseItemID < 0)
			return;

		List<int> ids = new List<int>(PlayerPrefsX.GetIntArray(KEY_CARD_COLLECTION));
		if (ids.Contains(baseItemID))
			return;

		ids.Add(baseItemID);
		PlayerPrefsX.SetIntArray(KEY_CARD_COLLECTION, ids.ToArray());
	}

	/// <summary>
	/// By card name, as the starter card is given; an unknown name changes nothing.
	/// </summary>
	public static void AddItem(string name)
	{
		CardBaseItem cbi = CardDatabase.GetItem(name);
		if (cbi != null)
			AddItem(cbi.id);
	}
}
