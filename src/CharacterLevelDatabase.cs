using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Experience a character needs for each level, read once from Resources/CharacterLevelDatabase
/// (columns level, exp: the exp that takes that level to the next; the last row is the max level
/// and needs none).
/// </summary>
public class CharacterLevelDatabase
{
	public const string FILENAME_CHARACTER_LEVEL_DB = "CharacterLevelDatabase";

	private static List<int> _levelExp;
	private static int _maxLevel = 1;

	/// <summary>
	/// Entry 0 is what level 1 needs to reach level 2.
	/// </summary>
	public static List<int> levelExp
	{
		get
		{
			if (_levelExp == null)
				Read();
			return _levelExp;
		}
	}

	public static int maxLevel
	{
		get
		{
			if (_levelExp == null)
				Read();
			return _maxLevel;
		}
	}

	private static void Read()
	{
		_levelExp = new List<int>();
		_maxLevel = 1;

		TextAsset csv = Resources.Load(FILENAME_CHARACTER_LEVEL_DB) as TextAsset;
		if (csv == null)
		{
			Debug.LogError("CharacterLevelDatabase: " + FILENAME_CHARACTER_LEVEL_DB + " not found");
			return;
		}

		string[] rows = CSVHelper.SplitCsvToRows(csv);
		for (int i = 1; i < rows.Length; i++)
		{
			string[] cols = CSVHelper.SplitCsvRow(rows[i]);
			if (cols.Length < 2)
				continue;

			int level = CSVHelper.GetInt(cols[0], 0);
			if (level < 1)
				continue;
			while (_levelExp.Count < level)
				_levelExp.Add(0);
			_levelExp[level - 1] = CSVHelper.GetInt(cols[1], 0);
			_maxLevel = Mathf.Max(_maxLevel, level);
		}
	}
}
