using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The treasures the player found in runs and the keys that open them. Each TreasureType is a row
/// of Resources/TreasureDatabase.csv: type, name, keyType, keyAmount, rewardType, rewardAmount,
/// rewardTargetId (types by ShopItemType name): opening one takes keyAmount of keyType (Key,
/// GoldenKey or Magnifier) and gives the reward through CoinsGemsManager.GainShopItem.
///
/// Treasures found in a run wait in obtainedTreasuresThisGame until the run ends
/// (ProcessObtainedTreasure). Owned treasures and keys are kept in PlayerPrefs.
/// </summary>
public static class TreasureDatabase
{
	private const string FILENAME_DATABASE = "TreasureDatabase";
	private const string KEY_TREASURES = "ObtainedTreasures";
	private const string KEY_KEYS = "TreasureKeys";
	private const string KEY_GOLDEN_KEYS = "TreasureGoldenKeys";
	private const string KEY_MAGNIFIERS = "TreasureMagnifiers";

	class TreasureInfo
	{
		public string name;
		public ShopItemType keyType;
		public int keyAmount;
		public ShopItemType rewardType;
		public int rewardAmount;
		public int rewardTargetId;
	}

	private static Dictionary<TreasureType, TreasureInfo> _infos;
	private static List<TreasureType> _obtainedTreasures;

	public static List<TreasureType> obtainedTreasuresThisGame = new List<TreasureType>();

	/// <summary>
	/// The treasures owned, in the order they were found (the items screen's slot indices).
	/// </summary>
	public static List<TreasureType> obtainedTreasures
	{
		get
		{
			if (_obtainedTreasures == null)
			{
				_obtainedTreasures = new List<TreasureType>();
				foreach (int t in PlayerPrefsX.GetIntArray(KEY_TREASURES))
				{
					if (Enum.IsDefined(typeof(TreasureType), t)) _obtainedTreasures.Add((TreasureType)t);
				}
			}
			return _obtainedTreasures;
		}
	}

	public static int numKeys
	{
		get { return PlayerPrefs.GetInt(KEY_KEYS, 0); }
		set { PlayerPrefs.SetInt(KEY_KEYS, Mathf.Max(0, value)); }
	}

	public static int numGoldenKeys
	{
		get { return PlayerPrefs.GetInt(KEY_GOLDEN_KEYS, 0); }
		set { PlayerPrefs.SetInt(KEY_GOLDEN_KEYS, Mathf.Max(0, value)); }
	}

	public static int numMagnifiers
	{
		get { return PlayerPrefs.GetInt(KEY_MAGNIFIERS, 0); }
		set { PlayerPrefs.SetInt(KEY_MAGNIFIERS, Mathf.Max(0, value)); }
	}

	public static string GetTreasureName(TreasureType tt)
	{
		TreasureInfo info = GetInfo(tt);
		return StringHelper.Localize(info != null ? info.name : tt.ToString());
	}

	public static void AddTreasure(TreasureType tt)
	{
		obtainedTreasures.Add(tt);
		Save();
	}

	/// <summary>
	/// Keeps the treasures found in the run that ended.
	/// </summary>
	public static void ProcessObtainedTreasure()
	{
		if (obtainedTreasuresThisGame.Count == 0) return;
		obtainedTreasures.AddRange(obtainedTreasuresThisGame);
		Save();
	}

	/// <summary>
	/// Whether the player has the keys that open the treasure in that slot.
	/// </summary>
	public static bool HasKeys(int index)
	{
		TreasureInfo info = index >= 0 && index < obtainedTreasures.Count ? GetInfo(obtainedTreasures[index]) : null;
		return info != null && GetNumKeys(info.keyType) >= info.keyAmount;
	}

	/// <summary>
	/// Opens the treasure in that slot with its keys and gives its reward; false, changing
	/// nothing, when the player lacks the keys.
	/// </summary>
	public static bool OpenTreasure(int index)
	{
		if (index < 0 || index >= obtainedTreasures.Count) return false;
		TreasureInfo info = GetInfo(obtainedTreasures[index]);
		if (info == null) return false;
		if (GetNumKeys(info.keyType) < info.keyAmount)
		{
			Debug.LogWarning("TreasureDatabase:OpenTreasure - " + info.keyAmount + " " + info.keyType + " needed.");
			return false;
		}
		SetNumKeys(info.keyType, GetNumKeys(info.keyType) - info.keyAmount);
		obtainedTreasures.RemoveAt(index);
		Save();
		CoinsGemsManager.GainShopItem(info.rewardType, info.rewardAmount, info.rewardTargetId, string.Empty);
		return true;
	}

	/// <summary>
	/// Throws the treasure in that slot away.
	/// </summary>
	public static void DropTreasure(int index)
	{
		if (index < 0 || index >= obtainedTreasures.Count) return;
		obtainedTreasures.RemoveAt(index);
		Save();
	}

	public static void StaticReset()
	{
		_infos = null;
		_obtainedTreasures = null;
		obtainedTreasuresThisGame.Clear();
	}

	static void Save()
	{
		if (obtainedTreasures.Count == 0)
		{
			PlayerPrefs.DeleteKey(KEY_TREASURES);
			return;
		}
		int[] ids = new int[obtainedTreasures.Count];
		for (int i = 0; i < ids.Length; i++) ids[i] = (int)obtainedTreasures[i];
		PlayerPrefsX.SetIntArray(KEY_TREASURES, ids);
	}

	static int GetNumKeys(ShopItemType keyType)
	{
		switch (keyType)
		{
			case ShopItemType.Key: return numKeys;
			case ShopItemType.GoldenKey: return numGoldenKeys;
			case ShopItemType.Magnifier: return numMagnifiers;
			default: return 0;
		}
	}

	static void SetNumKeys(ShopItemType keyType, int num)
	{
		switch (keyType)
		{
			case ShopItemType.Key: numKeys = num; break;
			case ShopItemType.GoldenKey: numGoldenKeys = num; break;
			case ShopItemType.Magnifier: numMagnifiers = num; break;
		}
	}

	static TreasureInfo GetInfo(TreasureType tt)
	{
		if (_infos == null)
		{
			_infos = new Dictionary<TreasureType, TreasureInfo>();
			string[] rows = CSVHelper.SplitCsvToRows(Resources.Load(FILENAME_DATABASE) as TextAsset);
			for (int i = 1; i < rows.Length; i++)
			{
				string[] cols = CSVHelper.SplitCsvRow(rows[i]);
				if (cols.Length < 7 || !Enum.IsDefined(typeof(TreasureType), cols[0])) continue;
				TreasureInfo info = new TreasureInfo {
					name = cols[1],
					keyType = CSVHelper.GetShopItemType(cols[2]),
					keyAmount = CSVHelper.GetInt(cols[3], 1),
					rewardType = CSVHelper.GetShopItemType(cols[4]),
					rewardAmount = CSVHelper.GetInt(cols[5], 0),
					rewardTargetId = CSVHelper.GetInt(cols[6], 0),
				};
				_infos[(TreasureType)Enum.Parse(typeof(TreasureType), cols[0])] = info;
			}
		}
		TreasureInfo found;
		if (_infos.TryGetValue(tt, out found)) return found;
		Debug.LogWarning("TreasureDatabase - No row for " + tt + " in " + FILENAME_DATABASE + ".");
		return null;
	}
}
