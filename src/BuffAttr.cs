using UnityEngine;

/// <summary>
/// One bonus attribute carried by an owned card. Its value grows with its level; while the card is
/// in a run, Skill.GetAttrStats sums the values of each type and BuffManager applies them.
/// </summary>
public class BuffAttr
{
	/// <summary>
	/// The int values are what the server gets as attr_id and what the card strings store.
	/// </summary>
	public enum Type
	{
		Vision,
		Jump,
		PCap,
		CMulti,
		SMulti
	}

	public const int NUM_TYPES = 5;

	public Type type;
	public int level = 1;

	/// <summary>
	/// Value per level: vision 2 (10 widens the view by 10%), jump 1, particle capacity 5, coin
	/// and score multipliers 0.02 each. Level 3 of PCap gives 15.
	/// </summary>
	public float value
	{
		get
		{
			switch (type)
			{
				case Type.Vision: return 2f * level;
				case Type.Jump: return 1f * level;
				case Type.PCap: return 5f * level;
				case Type.CMulti: return 0.02f * level;
				case Type.SMulti: return 0.02f * level;
				default: return 0f;
			}
		}
	}

	public string typeString
	{
		get
		{
			switch (type)
			{
				case Type.Vision: return "Vision";
				case Type.Jump: return "Jump Height";
				case Type.PCap: return "Particle Capacity";
				case Type.CMulti: return "Coin Multiplier";
				case Type.SMulti: return "Score Multiplier";
				default: return string.Empty;
			}
		}
	}

	public string typeSprite
	{
		get
		{
			return "card_attr_" + type.ToString().ToLower();
		}
	}

	public BuffAttr(Type type, int level = 1)
	{
		this.type = type;
		this.level = Mathf.Max(1, level);
	}

	public static BuffAttr CreateRandom()
	{
		return new BuffAttr((Type)Random.Range(0, NUM_TYPES));
	}

	/// <summary>
	/// "type_level", e.g. "2_3" for PCap at level 3.
	/// </summary>
	public override string ToString()
	{
		return (int)type + "_" + level;
	}

	/// <summary>
	/// Reads the form ToString writes. An empty or malformed string, or an unknown type, gives
	/// null (no attribute in that slot).
	/// </summary>
	public static BuffAttr Parse(string s)
	{
		if (string.IsNullOrEmpty(s))
			return null;

		string[] parts = s.Split('_');
		int t, l;
		if (parts.Length != 2 || !int.TryParse(parts[0], out t) || !int.TryParse(parts[1], out l))
			return null;
		if (t < 0 || t >= NUM_TYPES)
			return null;

		return new BuffAttr((Type)t, l);
	}
}
