using UnityEngine;

/// <summary>
/// The three cards taken into a run. Each slot is saved under "CardDeck" plus its index, in the
/// same string form as CardLibrary; an empty slot has no key. The slots are read from PlayerPrefs
/// on first use after each Awake, once CardDatabase has loaded.
/// </summary>
public class CardDeck : MonoBehaviour {
	public const int NUM_SLOTS = 3;
	private const string KEY_CARD_DECK = "CardDeck";

	public static CardDeck instance;
	public bool debugMode;

	private static CardGameItem[] _items;
	private static CardGameItem[] items
	{
		get
		{
			if (_items == null)
				Load();
			return _items;
		}
	}

	void Awake()
	{
		instance = this;
		_items = null;
	}

	/// <summary>
	/// Each occupied slot's server string followed by "|", an empty slot giving just "|":
	/// "4:0:1_1::|||" for one card in slot 0.
	/// </summary>
	public static string validateChecksumStr
	{
		get
		{
			string str = string.Empty;
			foreach (CardGameItem cgi in items)
				str += (cgi != null ? cgi.serverString : string.Empty) + "|";
			return str;
		}
	}

	private static void Load()
	{
		_items = new CardGameItem[NUM_SLOTS];
		for (int i = 0; i < NUM_SLOTS; i++)
			_items[i] = CardGameItem.CreateFromPlayerPrefs(PlayerPrefs.GetString(KEY_CARD_DECK + i, string.Empty));
	}

	private static void Save(int slotIndex)
	{
		if (items[slotIndex] != null)
			PlayerPrefs.SetString(KEY_CARD_DECK + slotIndex, items[slotIndex].playerPrefsString);
		else
			PlayerPrefs.DeleteKey(KEY_CARD_DECK + slotIndex);
	}

	/// <summary>
	/// Out-of-range indexes give null, the same as an empty slot.
	/// </summary>
	public static CardGameItem GetItem(int slotIndex)
	{
		return slotIndex >= 0 && slotIndex < NUM_SLOTS ? items[slotIndex] : null;
	}

	/// <summary>
	/// Puts the card (null empties the slot) and returns the card that was there. An index outside
	/// the deck changes nothing and gives the card back, so no card is lost.
	/// </summary>
	public static CardGameItem Replace(int slotIndex, CardGameItem cgi, bool updatePlayerPrefs = true)
	{
		if (instance != null && instance.debugMode) Debug.Log("CardDeck:Replace(" + slotIndex + "," + cgi + "," + updatePlayerPrefs + ")");
		if (slotIndex < 0 || slotIndex >= NUM_SLOTS)
			return cgi;

		CardGameItem prevItem = items[slotIndex];
		items[slotIndex] = cgi;
		if (updatePlayerPrefs)
			Save(slotIndex);
		return prevItem;
	}

	/// <summary>
	/// Puts a new card of that name into the first empty slot. With no empty slot, or no such card,
	/// nothing changes and null is returned.
	/// </summary>
	public static CardGameItem Equip(string name)
	{
		CardBaseItem cbi = CardDatabase.GetItem(name);
		if (cbi == null)
			return null;

		for (int i = 0; i < NUM_SLOTS; i++)
		{
			if (items[i] == null)
			{
				CardGameItem cgi = new CardGameItem(cbi);
				Replace(i, cgi);
				return cgi;
			}
		}
		Debug.LogWarning("CardDeck:Equip - the deck is full, \"" + name + "\" not equipped");
		return null;
	}

	/// <summary>
	/// The run uses the deck's slots in order; empty slots stay as nulls so the friend's card
	/// lands at index 3 (SkillManager.SetFriendSkill).
	/// </summary>
	public static void SetDeckCardsToSkills()
	{
		SkillManager.skillCards.Clear();
		for (int i = 0; i < NUM_SLOTS; i++)
			SkillManager.skillCards.Add(items[i]);
		SkillManager.SetFriendSkill();
	}

	/// <summary>
	/// Empties every slot and its key (used before the server's deck is written in).
	/// </summary>
	public void Reset()
	{
		for (int i = 0; i < NUM_SLOTS; i++)
			Replace(i, null, true);
	}
}
