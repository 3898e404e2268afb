using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// MonoBehaviour and Daily Mission handling Database, first of three, ehh four: DailyMission, DailyMissionDatabase, DailyMissionManager and even DailyMissionProgressing.
/// View DailyMission for its type and infomation details.
/// </summary>
public class DailyMissionDatabase : MonoBehaviour
{
	public const string KEY_DAILY_MISSIONS = "DailyMissions";
	
	public static DailyMissionDatabase instance;
	
	public static string databaseChecksumRaw = string.Empty;
	
	public static List<DailyMission> dailyMissions = new List<DailyMission>();
	
	void Awake()
	{
		DailyMissionDatabase.instance = this;
		
		DailyMissionDatabase.Read();		// static
	}
	
	public void Start() {
		ServerManager.CheckDailyMissionDatabaseChecksums();
	}
	
	public static void AddDailyMission(DailyMission d)
	{
		dailyMissions.Add(d);
	}
	
	public static DailyMission GetDailyMissions(int id)
	{
		// Ids are 1-based and assumed to be contiguous in list order. An empty list throws here.
		if (id < 1 || id > dailyMissions.Count) {
			Debug.LogError("DailyMissionDatabase:GetDailyMissions - ID(" + id + ") is out of bound, fallback to a random ID.");
			return dailyMissions[UnityEngine.Random.Range(0, dailyMissions.Count)];
		}
		return dailyMissions[id - 1];	// id 1 = index 0.
	}
	
	/// <summary>
	/// Read Static Method, appends the DailyMission data stored in PlayerPrefs to this static class.
	/// </summary>
	public static void Read()
	{
		int i = 1;
		// Reading stops at the first missing key, so a gap in the ids hides every later mission.
		// This appends without clearing, so call StaticReset before reading again.
		while (PlayerPrefs.HasKey(KEY_DAILY_MISSIONS + i)) {
			string[] data = PlayerPrefsX.GetStringArray(KEY_DAILY_MISSIONS + (i++));
			// Short entries are skipped but still use up their id, which shifts the id-to-index
			// mapping.
			if (data.Length < 2) {
				continue;
			}
			DailyMission d = new DailyMission(data);
			dailyMissions.Add(d);
			databaseChecksumRaw += d.databaseChecksumRaw;
		}
	}
	
	/// <summary>
	/// Write Static Method.
	/// </summary>
	public static void Write()
	{
		foreach (DailyMission dm in dailyMissions) {
			// Keys are written by mission id. Entries under ids no longer present stay in
			// PlayerPrefs.
			PlayerPrefsX.SetStringArray(KEY_DAILY_MISSIONS + dm.id, dm.playerPrefsStringArray);
		}
	}
	
	/// <summary>
	/// Static cleanup.
	/// </summary>
	public static void StaticReset()
	{
		databaseChecksumRaw = string.Empty;
		dailyMissions.Clear ();
	}
	
	[ContextMenu("PrintDailyMissions")]
	public void PrintDailyMissions() {
		foreach(DailyMission dm in dailyMissions) {
			Debug.Log(dm);
		}
	}
	
	[ContextMenu("PrintDailyMissionsPrefabs")]
	public void PrintDailyMissionsPrefabs() {
		int i = 1;
		while (PlayerPrefs.HasKey(DailyMissionDatabase.KEY_DAILY_MISSIONS + i)) {
			string[] data = PlayerPrefsX.GetStringArray(DailyMissionDatabase.KEY_DAILY_MISSIONS + (i++));
			DailyMission d = new DailyMission(data);
			Debug.Log(d);
		}
	}
}
