/*
 * Turns one row of the monster table into typed fields. The constructor reads the columns in a
 * fixed order with one running index, so adding or dropping a column in the file shifts every
 * later field. Each cell goes through Col, which gives an empty string for a missing or null cell.
 * It then goes through a parser that falls back to a default value instead of throwing.
 */
using UnityEngine;

/// <summary>
/// One row of the monster table (Resources/MonsterDatabase.csv). Columns, in order:
/// id, name, prefabName, level, monsterType, monsterAttr, hp, score, walkSpeed, collisionDamage,
/// rebounce, scale (x|y|z), colliderVector (x|y|z|radius, all 0 keeps the prefab's collider),
/// boostable, loseClothesOnHit, isIdelInDefault, bulletPrefab, anticipation, anticipation2 (fear
/// chance 0..1), emotion, audioType.
/// </summary>
public class MonsterStats
{
	public int id;
	public string name;
	public string prefabName;
	public int level;
	public MonsterType monsterType = MonsterType.Land;
	public MonsterAttribute monsterAttr = MonsterAttribute.Normal;
	public int hp = 1;
	public int score = 40;
	public float walkSpeed;
	public int collisionDamage;
	public float rebounce = 3f;
	public Vector3 scale = Vector3.one;
	public Vector4 colliderVector = Vector4.zero;
	public bool boostable;
	public bool loseClothesOnHit;
	public bool isIdelInDefault;
	public string bulletPrefab = string.Empty;
	public string anticipation = string.Empty;
	public string anticipation2 = "0";
	public MonsterEmotion emotion = MonsterEmotion.NoEmotion;
	public MonsterAudioType audioType = MonsterAudioType.NONE;

	public MonsterStats(string[] cols)
	{
		int i = 0;
		id = CSVHelper.GetInt(Col(cols, i++), 0);
		name = Col(cols, i++).Trim();
		prefabName = Col(cols, i++).Trim();
		// A monster without its own prefab uses the "<name>_Monsters" prefab, e.g. Chicka_Monsters.
		if (string.IsNullOrEmpty(prefabName))
		{
			// Spaces are dropped from the name, so "Chicka Runner" gives "ChickaRunner_Monsters".
			prefabName = name.Replace(" ", string.Empty) + "_Monsters";
		}
		level = CSVHelper.GetInt(Col(cols, i++), 0);
		monsterType = ParseEnum(Col(cols, i++), MonsterType.Land);
		monsterAttr = ParseEnum(Col(cols, i++), MonsterAttribute.Normal);
		hp = CSVHelper.GetInt(Col(cols, i++), 1);
		score = CSVHelper.GetInt(Col(cols, i++), 40);
		walkSpeed = CSVHelper.GetFloat(Col(cols, i++), 0f);
		collisionDamage = CSVHelper.GetInt(Col(cols, i++), 0);
		rebounce = CSVHelper.GetFloat(Col(cols, i++), 3f);
		// Only x, y and z are kept. A cell "2|2|1" gives scale (2,2,1), and a cell with fewer than
		// three parts keeps (1,1,1).
		Vector4 s = ParseVector(Col(cols, i++), new Vector4(1f, 1f, 1f, 0f));
		scale = new Vector3(s.x, s.y, s.z);
		colliderVector = ParseVector(Col(cols, i++), Vector4.zero);
		boostable = ParseBool(Col(cols, i++));
		loseClothesOnHit = ParseBool(Col(cols, i++));
		isIdelInDefault = ParseBool(Col(cols, i++));
		bulletPrefab = Col(cols, i++).Trim();
		anticipation = Col(cols, i++).Trim();
		// MonsterAI parses this as a float, so an empty cell becomes "0".
		anticipation2 = Col(cols, i++).Trim();
		if (string.IsNullOrEmpty(anticipation2))
		{
			anticipation2 = "0";
		}
		emotion = ParseEnum(Col(cols, i++), MonsterEmotion.NoEmotion);
		audioType = ParseEnum(Col(cols, i++), MonsterAudioType.NONE);
	}

	private static string Col(string[] cols, int i)
	{
		// A short row or a null array gives empty text for every missing column, and the parsers
		// then fall back for those fields.
		return (cols != null && i < cols.Length && cols[i] != null) ? cols[i] : string.Empty;
	}

	private static bool ParseBool(string s)
	{
		s = s.Trim().ToLower();
		// Matching is case-insensitive after lowering, so "Yes" and "TRUE" are true; empty text
		// and anything else are false.
		return s == "1" || s == "true" || s == "yes";
	}

	private static T ParseEnum<T>(string s, T fallback) where T : struct
	{
		T result;
		s = s.Trim();
		// The parse ignores case. A digit string parses as the enum's underlying value, even one
		// that no member has.
		if (s.Length > 0 && System.Enum.TryParse<T>(s, true, out result))
		{
			return result;
		}
		return fallback;
	}

	private static Vector4 ParseVector(string s, Vector4 fallback)
	{
		string[] parts = CSVHelper.GetStringArrayBy(s.Trim(), "|");
		// Three parts give w from the fallback: "1|2|3" with fallback (1,1,1,0) gives (1,2,3,0).
		// Fewer than three parts return the fallback unchanged.
		if (parts == null || parts.Length < 3)
		{
			return fallback;
		}
		return new Vector4(CSVHelper.GetFloat(parts[0], 0f), CSVHelper.GetFloat(parts[1], 0f), CSVHelper.GetFloat(parts[2], 0f),
			parts.Length > 3 ? CSVHelper.GetFloat(parts[3], 0f) : fallback.w);
	}

	public override string ToString()
	{
		return string.Format("[MonsterStats: id={0}, name={1}, prefab={2}, hp={3}]", id, name, prefabName, hp);
	}
}
