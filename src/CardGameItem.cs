using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One owned card: a CardBaseItem definition from CardDatabase plus this copy's level, bonus
/// attributes and new mark. Its string form is "id:level:attr1:attr2:attr3" (an attribute is
/// "type_level", an empty slot is blank), e.g. "4:2:1_3::"; the PlayerPrefs form adds ":1" or ":0"
/// for the new mark, and reading accepts both.
/// </summary>
public class CardGameItem
{
	public const int MAX_LEVEL = 10;
	/// <summary>
	/// Coins can upgrade a card up to this level; past it only gems can.
	/// </summary>
	public const int MAX_COIN_UPGRADE_LEVEL = 5;
	public const int NUM_ATTRIBUTES = 3;

	private const char SEPARATOR = ':';

	public int baseItemID = -1;
	public int level;
	public bool isNew;
	/// <summary>
	/// Always NUM_ATTRIBUTES slots; a null slot holds no attribute. Common cards roll one, gold
	/// cards two.
	/// </summary>
	public BuffAttr[] attributes = new BuffAttr[NUM_ATTRIBUTES];

	private CardBaseItem _baseItem;

	public CardBaseItem baseItem
	{
		get
		{
			if (_baseItem == null && baseItemID >= 0)
				_baseItem = CardDatabase.GetItem(baseItemID);
			return _baseItem;
		}
	}

	public string name
	{
		get { return baseItem != null ? baseItem.name : string.Empty; }
	}

	public bool canLevelUp
	{
		get { return level < MAX_LEVEL; }
	}

	public float levelRatio
	{
		get { return 1f * level / MAX_LEVEL; }
	}

	public bool isAbleCoinUpdate
	{
		get { return level < MAX_COIN_UPGRADE_LEVEL; }
	}

	/// <summary>
	/// Grows with the next level and the stars: level 0 with 1 star costs 200, level 2 with 3
	/// stars 1800.
	/// </summary>
	public int levelUpCoins
	{
		get { return 200 * (level + 1) * (baseItem != null ? baseItem.numStars : 1); }
	}

	public int levelUpGems
	{
		get { return 5 * (level + 1) * (baseItem != null ? baseItem.numStars : 1); }
	}

	/// <summary>
	/// Base damage raised by the damage multiplier per level: 30 with 0.1 at level 2 gives 36.
	/// </summary>
	public int damage
	{
		get
		{
			if (baseItem == null) return 0;
			return Mathf.RoundToInt(baseItem.baseDamage * (1f + level * baseItem.upgradeDamageMultiplier));
		}
	}

	/// <summary>
	/// Only cards whose upgrade target is duration last longer with levels.
	/// </summary>
	public float duration
	{
		get
		{
			if (baseItem == null) return 0f;
			if (!baseItem.isExtendDurationInUpgrade) return baseItem.duration;
			return baseItem.duration * (1f + level * baseItem.upgradeEffectMultiplier);
		}
	}

	public float cooldown
	{
		get
		{
			if (baseItem == null) return 0f;
			return Mathf.Max(0f, baseItem.cooldown * (1f - level * baseItem.upgradeCooldownMultiplier));
		}
	}

	public int particleNeeded
	{
		get
		{
			if (baseItem == null) return 0;
			return Mathf.Max(0, Mathf.RoundToInt(baseItem.particles * (1f - level * baseItem.upgradeParticleMultiplier)));
		}
	}

	public int useCount
	{
		get { return baseItem != null ? baseItem.initUseCount : 0; }
	}

	public string serverString
	{
		get
		{
			string str = baseItemID + SEPARATOR.ToString() + level;
			for (int i = 0; i < NUM_ATTRIBUTES; i++)
				str += SEPARATOR + (attributes[i] != null ? attributes[i].ToString() : string.Empty);
			return str;
		}
	}

	public string playerPrefsString
	{
		get { return serverString + SEPARATOR + (isNew ? "1" : "0"); }
	}

	public CardGameItem(CardBaseItem baseItem)
	{
		_baseItem = baseItem;
		baseItemID = baseItem != null ? baseItem.id : -1;
		isNew = true;
	}

	public CardGameItem(int baseItemID)
	{
		this.baseItemID = baseItemID;
		isNew = true;
	}

	/// <summary>
	/// A new card of that definition with its bonus attributes rolled; null for an unknown id.
	/// </summary>
	public static CardGameItem CreateNewItem(int baseItemID)
	{
		CardBaseItem cbi = CardDatabase.GetItem(baseItemID);
		if (cbi == null)
		{
			Debug.LogWarning("CardGameItem:CreateNewItem - no card with id " + baseItemID);
			return null;
		}

		CardGameItem cgi = new CardGameItem(cbi);
		cgi.attributes[0] = BuffAttr.CreateRandom();
		if (cbi.isGold)
			cgi.attributes[1] = BuffAttr.CreateRandom();
		return cgi;
	}

	/// <summary>
	/// A random gold (rareness 7 and up) or common card.
	/// </summary>
	public static CardGameItem CreateRandom(bool isGold)
	{
		List<CardBaseItem> candidates = new List<CardBaseItem>();
		foreach (CardBaseItem cbi in CardDatabase.GetItems())
		{
			if (cbi.isGold == isGold)
				candidates.Add(cbi);
		}
		return CreateRandomFrom(candidates);
	}

	/// <summary>
	/// A random card of that rareness; with none of it, one of the nearest rareness.
	/// </summary>
	public static CardGameItem CreateRandom(int rareness)
	{
		List<CardBaseItem> candidates = new List<CardBaseItem>();
		int nearest = int.MaxValue;
		foreach (CardBaseItem cbi in CardDatabase.GetItems())
		{
			int diff = Mathf.Abs(cbi.rareness - rareness);
			if (diff < nearest)
			{
				nearest = diff;
				candidates.Clear();
			}
			if (diff == nearest)
				candidates.Add(cbi);
		}
		return CreateRandomFrom(candidates);
	}

	private static CardGameItem CreateRandomFrom(List<CardBaseItem> candidates)
	{
		if (candidates.Count == 0)
		{
			Debug.LogWarning("CardGameItem:CreateRandom - no card to choose from");
			return null;
		}
		return CreateNewItem(candidates[Random.Range(0, candidates.Count)].id);
	}

	/// <summary>
	/// Reads serverString or playerPrefsString. An empty or malformed string, or an id that
	/// CardDatabase does not know, gives null.
	/// </summary>
	public static CardGameItem CreateFromPlayerPrefs(string str)
	{
		if (string.IsNullOrEmpty(str))
			return null;

		string[] parts = str.Split(SEPARATOR);
		int id, lv;
		if (parts.Length < 2 || !int.TryParse(parts[0], out id) || !int.TryParse(parts[1], out lv))
		{
			Debug.LogWarning("CardGameItem:CreateFromPlayerPrefs - cannot read \"" + str + "\"");
			return null;
		}

		CardBaseItem cbi = CardDatabase.GetItem(id);
		if (cbi == null)
		{
			Debug.LogWarning("CardGameItem:CreateFromPlayerPrefs - no card with id " + id);
			return null;
		}

		CardGameItem cgi = new CardGameItem(cbi);
		cgi.level = Mathf.Clamp(lv, 0, MAX_LEVEL);
		for (int i = 0; i < NUM_ATTRIBUTES && i + 2 < parts.Length; i++)
			cgi.attributes[i] = BuffAttr.Parse(parts[i + 2]);
		cgi.isNew = parts.Length > NUM_ATTRIBUTES + 2 && parts[NUM_ATTRIBUTES + 2] == "1";
		return cgi;
	}

	/// <summary>
	/// Upgrades this card locally and returns { result, new card string } in the form the server
	/// answers: "1" raised one level (each attribute too), "2" failed and nothing changed, "3" the
	/// card broke. Gems always succeed; coins succeed with 100% at level 0, 10% less for each level
	/// after, and half of those failures break the card.
	/// </summary>
	public string[] LevelUp(bool useGems = false)
	{
		if (!canLevelUp)
			return new string[] { "2", serverString };

		float roll = Random.value;
		if (!useGems && roll >= 1f - 0.05f * level)
			return new string[] { "3", string.Empty };
		bool success = useGems || roll < 1f - 0.1f * level;
		if (!success)
			return new string[] { "2", serverString };

		level++;
		foreach (BuffAttr attr in attributes)
		{
			if (attr != null)
				attr.level++;
		}
		return new string[] { "1", serverString };
	}

	public override string ToString()
	{
		return string.Format("[CardGameItem: name={0}, {1}]", name, playerPrefsString);
	}
}
