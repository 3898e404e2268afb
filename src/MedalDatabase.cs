using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The medals, read from Resources/MedalDatabase.csv in Awake with each medal's progress from
/// PlayerPrefs, and the lists the medal screens and the ending panel show.
/// </summary>
public class MedalDatabase : MonoBehaviour
{
	public static MedalDatabase instance;

	public static List<Medal> medals = new List<Medal>();
	private static Dictionary<int, Medal> medalsById = new Dictionary<int, Medal>();

	/// <summary>
	/// Medals with at least one rank.
	/// </summary>
	public static List<Medal> medalsObtained = new List<Medal>();
	/// <summary>
	/// Every medal, in the order of the medal list.
	/// </summary>
	public static List<Medal> medalsDisplayed = new List<Medal>();
	/// <summary>
	/// Medals whose first rank was reached this round.
	/// </summary>
	public static List<Medal> medalsObtainedNew = new List<Medal>();
	/// <summary>
	/// Medals that gained a rank this round, first ranks included.
	/// </summary>
	public static List<Medal> medalsObtainedThisRound = new List<Medal>();

	public bool debugMode = false;

	/// <summary>
	/// A reached rank waits to be claimed on some medal.
	/// </summary>
	public static bool hasReward
	{
		get
		{
			foreach (Medal m in medals)
			{
				if (m.hasReward)
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Ranks reached over all medals, out of three per medal.
	/// </summary>
	public static int medalsObtainedToal
	{
		get
		{
			int total = 0;
			foreach (Medal m in medals)
				total += (int)m.currRank;
			return total;
		}
	}

	void Awake()
	{
		instance = this;
		Read(Resources.Load("MedalDatabase") as TextAsset);
	}

	public static void Read(TextAsset csv)
	{
		StaticReset();
		if (csv == null)
		{
			Debug.LogError("MedalDatabase:Read - Resources/MedalDatabase is missing.");
			return;
		}
		string[] rows = CSVHelper.SplitCsvToRows(csv);
		// The first row is the header.
		for (int i = 1; i < rows.Length; i++)
		{
			string[] cols = CSVHelper.SplitCsvRow(rows[i]);
			if (cols.Length < 6)
				continue;
			Medal m = new Medal(cols);
			if (medalsById.ContainsKey(m.id))
			{
				Debug.LogWarning("MedalDatabase:Read - Duplicated medal id " + m.id + ", row skipped.");
				continue;
			}
			m.Read();
			medals.Add(m);
			medalsById.Add(m.id, m);
			medalsDisplayed.Add(m);
			if (m.isObtained)
				medalsObtained.Add(m);
		}
		if (instance != null && instance.debugMode)
			Debug.Log("MedalDatabase:Read - " + medals.Count + " medals, " + medalsObtained.Count + " obtained.");
	}

	public static Medal GetMedal(int id)
	{
		Medal m;
		if (!medalsById.TryGetValue(id, out m))
		{
			Debug.LogWarning("MedalDatabase:GetMedal - No medal with id " + id + ".");
			return null;
		}
		return m;
	}

	public static Medal GetMedal(MedalID id)
	{
		return GetMedal((int)id);
	}

	/// <summary>
	/// Called when a medal gains a rank: it joins this round's lists, and the obtained list on its
	/// first rank.
	/// </summary>
	public static void RecordRankUp(Medal m, bool isFirstRank)
	{
		if (isFirstRank)
		{
			if (!medalsObtained.Contains(m))
				medalsObtained.Add(m);
			if (!medalsObtainedNew.Contains(m))
				medalsObtainedNew.Add(m);
		}
		if (!medalsObtainedThisRound.Contains(m))
			medalsObtainedThisRound.Add(m);
	}

	/// <summary>
	/// Claimable medals first, then higher ranks, then by id.
	/// </summary>
	public static void SortMedalsObtained()
	{
		medalsObtained.Sort((a, b) =>
		{
			if (a.hasReward != b.hasReward)
				return a.hasReward ? -1 : 1;
			if (a.currRank != b.currRank)
				return b.currRank.CompareTo(a.currRank);
			return a.id.CompareTo(b.id);
		});
	}

	/// <summary>
	/// Medals closest to their next rank first, then by id.
	/// </summary>
	public static void SortMedalsDisplayed()
	{
		medalsDisplayed.Sort((a, b) =>
		{
			int c = b.progressFill.CompareTo(a.progressFill);
			return c != 0 ? c : a.id.CompareTo(b.id);
		});
	}

	/// <summary>
	/// Starts a new round: one-round counters go back to zero and this round's lists are emptied.
	/// </summary>
	public static void ResetRoundBasedData()
	{
		foreach (Medal m in medals)
			m.ResetRound();
		medalsObtainedNew.Clear();
		medalsObtainedThisRound.Clear();
	}

	/// <summary>
	/// Clears every medal's progress before the server's progress is read in.
	/// </summary>
	public static void ResetProgress()
	{
		foreach (Medal m in medals)
			m.ResetProgress();
		medalsObtained.Clear();
		medalsObtainedNew.Clear();
		medalsObtainedThisRound.Clear();
	}

	/// <summary>
	/// Static cleanup; Awake reads the medals again.
	/// </summary>
	public static void StaticReset()
	{
		medals.Clear();
		medalsById.Clear();
		medalsObtained.Clear();
		medalsDisplayed.Clear();
		medalsObtainedNew.Clear();
		medalsObtainedThisRound.Clear();
	}
}
