using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Monster table, read from Resources/MonsterDatabase.csv (see MonsterStats for the columns) and
/// from monster bundles (none are listed yet). Monsters are kept by name; GetMonster also finds them by
/// id. The table is also read on first use, so callers that run before Awake still find it.
/// </summary>
public class MonsterDatabase : Database
{
	public static MonsterDatabase instance;

	public static Dictionary<string, MonsterStats> monsters = new Dictionary<string, MonsterStats>();
	private static Dictionary<int, MonsterStats> monstersById = new Dictionary<int, MonsterStats>();
	private static List<string> monsterBundles = new List<string>();

	protected override string filenameDatabase
	{
		get { return "MonsterDatabase"; }
	}

	protected override List<string> bundles
	{
		get { return monsterBundles; }
	}

	protected override void Awake()
	{
		instance = this;
		// The table may already be loaded by an early GetMonster; it is read again so bundles
		// override the same names.
		monsters.Clear();
		monstersById.Clear();
		base.Awake();
	}

	protected override void ReadDatabaseColumn(string[] cols, string bundleName = "")
	{
		AddMonster(cols);
	}

	private static void AddMonster(string[] cols)
	{
		// Blank and comment rows have no name.
		if (cols == null || cols.Length < 3 || string.IsNullOrEmpty(cols[1]) || cols[0].StartsWith("#"))
		{
			return;
		}
		MonsterStats stats = new MonsterStats(cols);
		// A later row (from a bundle) with the same name or id replaces the earlier one.
		monsters[stats.name] = stats;
		monstersById[stats.id] = stats;
	}

	private static void EnsureLoaded()
	{
		if (monsters.Count > 0)
		{
			return;
		}
		TextAsset csv = Resources.Load("MonsterDatabase") as TextAsset;
		if (csv == null)
		{
			Debug.LogError("MonsterDatabase: Resources/MonsterDatabase not found.");
			return;
		}
		string[] rows = CSVHelper.SplitCsvToRows(csv);
		// Row 0 is the header.
		for (int i = 1; i < rows.Length; i++)
		{
			AddMonster(CSVHelper.SplitCsvRow(rows[i]));
		}
	}

	public static MonsterStats GetMonster(string monsterName)
	{
		EnsureLoaded();
		MonsterStats stats;
		if (!string.IsNullOrEmpty(monsterName) && monsters.TryGetValue(monsterName, out stats))
		{
			return stats;
		}
		return null;
	}

	public static MonsterStats GetMonster(int id)
	{
		EnsureLoaded();
		MonsterStats stats;
		if (monstersById.TryGetValue(id, out stats))
		{
			return stats;
		}
		Debug.LogWarning("MonsterDatabase:GetMonster - no monster with id " + id);
		return null;
	}

	public static void StaticReset()
	{
		monsters.Clear();
		monstersById.Clear();
	}
}
