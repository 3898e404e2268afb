using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Element damage table, read on first use from Resources/ElementDamageDatabase.csv: one row per
/// attacking Element, one column per MonsterAttribute (header "Element,Normal,White,..."), each
/// cell the damage multiplier. A missing row or cell counts as 1.
/// </summary>
public class ElementDamageDatabase
{
	private static Dictionary<Element, Dictionary<MonsterAttribute, float>> table;

	private static void EnsureLoaded()
	{
		if (table != null)
		{
			return;
		}
		table = new Dictionary<Element, Dictionary<MonsterAttribute, float>>();
		TextAsset csv = Resources.Load("ElementDamageDatabase") as TextAsset;
		if (csv == null)
		{
			Debug.LogError("ElementDamageDatabase: Resources/ElementDamageDatabase not found, all multipliers are 1.");
			return;
		}
		string[] rows = CSVHelper.SplitCsvToRows(csv);
		if (rows.Length < 1)
		{
			return;
		}
		string[] header = CSVHelper.SplitCsvRow(rows[0]);
		for (int r = 1; r < rows.Length; r++)
		{
			string[] cols = CSVHelper.SplitCsvRow(rows[r]);
			Element element;
			if (cols.Length < 2 || !System.Enum.TryParse<Element>(cols[0].Trim(), true, out element))
			{
				continue;
			}
			Dictionary<MonsterAttribute, float> row = new Dictionary<MonsterAttribute, float>();
			for (int c = 1; c < cols.Length && c < header.Length; c++)
			{
				MonsterAttribute attr;
				if (System.Enum.TryParse<MonsterAttribute>(header[c].Trim(), true, out attr))
				{
					row[attr] = CSVHelper.GetFloat(cols[c], 1f);
				}
			}
			table[element] = row;
		}
	}

	/// <summary>
	/// The stage table's element cell: an Element name (Fire, Water, ...) or a card color name (Red,
	/// Blue, ...); empty or unknown gives Normal.
	/// </summary>
	public static Element GetElement(string s)
	{
		if (string.IsNullOrEmpty(s))
		{
			return Element.Normal;
		}
		s = s.Trim();
		Element element;
		if (System.Enum.TryParse<Element>(s, true, out element))
		{
			return element;
		}
		CardBaseItem.CardColor color;
		if (System.Enum.TryParse<CardBaseItem.CardColor>(s, true, out color))
		{
			return GetElement(color);
		}
		Debug.LogWarning("ElementDamageDatabase:GetElement - unknown element \"" + s + "\", using Normal.");
		return Element.Normal;
	}

	/// <summary>
	/// The element a card of this color hits with: red fire, blue water, green wood, black dark,
	/// yellow tech; NONE has no element.
	/// </summary>
	public static Element GetElement(CardBaseItem.CardColor color)
	{
		switch (color)
		{
			case CardBaseItem.CardColor.Red:
				return Element.Fire;
			case CardBaseItem.CardColor.Blue:
				return Element.Water;
			case CardBaseItem.CardColor.Green:
				return Element.Wood;
			case CardBaseItem.CardColor.Black:
				return Element.Dark;
			case CardBaseItem.CardColor.Yellow:
				return Element.Tech;
			default:
				return Element.NoElement;
		}
	}

	public static float GetMultiplier(Element attackAttri, MonsterAttribute monsterAttr)
	{
		EnsureLoaded();
		Dictionary<MonsterAttribute, float> row;
		float multiplier;
		if (table.TryGetValue(attackAttri, out row) && row.TryGetValue(monsterAttr, out multiplier))
		{
			return multiplier;
		}
		return 1f;
	}

	/// <summary>
	/// The damage after the element multiplier, rounded; a hit that did damage does at least 1.
	/// </summary>
	public static int GetElementDmg(int dmg, Element attackAttri, MonsterAttribute monsterAttr)
	{
		int result = Mathf.RoundToInt(dmg * GetMultiplier(attackAttri, monsterAttr));
		if (dmg > 0 && result < 1)
		{
			result = 1;
		}
		return result;
	}
}
