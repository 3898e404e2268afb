using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// The settings of endless mode, read once from Resources/EndlessModeDatabase.csv: rows of
/// name,value where the name is one of the fields below and a list value is "a|b|c".
/// - endlessCount: patterns per endless world (and every endlessCount-th pattern gets a
///   blackhole);
/// - {world}Pattern / Powerup / Action / Kill: the pattern files a world's endless run draws from
///   (names not starting with P, K, R or A, which pick the stage's own pattern lists);
/// - monsterLevelInc: world changes per monster level; monsterKinds: monsters drawn per world;
/// - endlessMonsterPool: the monsters of the current endless world (the first world's here).
/// </summary>
public static class EndlessModeDatabase
{
	private const string FILENAME_DATABASE = "EndlessModeDatabase";

	public static int endlessCount;
	public static int monsterLevelInc = 1;
	public static int monsterKinds;
	public static List<string> endlessMonsterPool = new List<string>();

	public static string[] cityPattern = new string[0], cityPowerup = new string[0], cityAction = new string[0], cityKill = new string[0];
	public static string[] parkPattern = new string[0], parkPowerup = new string[0], parkAction = new string[0], parkKill = new string[0];
	public static string[] desertPattern = new string[0], desertPowerup = new string[0], desertAction = new string[0], desertKill = new string[0];
	public static string[] shipPattern = new string[0], shipPowerup = new string[0], shipAction = new string[0], shipKill = new string[0];
	public static string[] graveyardPattern = new string[0], graveyardPowerup = new string[0], graveyardAction = new string[0], graveyardKill = new string[0];
	public static string[] labPattern = new string[0], labPowerup = new string[0], labAction = new string[0], labKill = new string[0];

	static EndlessModeDatabase()
	{
		string[] rows = CSVHelper.SplitCsvToRows(Resources.Load(FILENAME_DATABASE) as TextAsset);
		for (int i = 1; i < rows.Length; i++)
		{
			string[] cols = CSVHelper.SplitCsvRow(rows[i]);
			if (cols.Length < 2 || cols[0].Trim().Length == 0) continue;
			FieldInfo field = typeof(EndlessModeDatabase).GetField(cols[0].Trim(), BindingFlags.Public | BindingFlags.Static);
			if (field == null)
			{
				Debug.LogWarning("EndlessModeDatabase - Unknown setting " + cols[0] + ".");
				continue;
			}
			string[] list = CSVHelper.GetStringArrayBy(cols[1], "|") ?? new string[0];
			if (field.FieldType == typeof(int)) field.SetValue(null, CSVHelper.GetInt(cols[1], (int)field.GetValue(null)));
			else if (field.FieldType == typeof(string[])) field.SetValue(null, list);
			else if (field.FieldType == typeof(List<string>)) field.SetValue(null, new List<string>(list));
		}
		// The monster level is the world count divided by this.
		if (monsterLevelInc <= 0) monsterLevelInc = 1;
	}
}
