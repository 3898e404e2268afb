/*
 * Holds the current stage quest and endless quest as statics. Awake loads them from PlayerPrefs.
 * Start refreshes them from the server once StageManager is ready and the device is online. It
 * also keeps timers as "Y/M/D/H/M/S" strings from server time: a five-hour timer for rerolling
 * quest stages, and one timer per planet index for how long a hidden quest stays hidden (one
 * hour). The per-planet stage list lives in Quest.stages and is saved here as one "x y z" id
 * string per planet.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class QuestDatabase : MonoBehaviour
{
	const string KEY_QUEST_PLANET_HIDE_DATE = "QuestPlanetHideDate";
	const string KEY_QUEST_PLANET_RELOAD_DATE = "QuestPlanetReloadDate";

	const string KEY_QUEST_STAGE_IDS = "QuestStageIDs";

    const string KEY_QUEST_STAGE_QUEST = "QuestStageQuest";
	const string KEY_QUEST_ENDLESS_QUEST = "QuestEndlessQuest";

	// Instance
	public static QuestDatabase instance = null;

	// Data
	public static Quest stageQuest;
	public static Quest endlessQuest;

	// Methods

	// Info
	public bool debugMode = false;

	public static bool hasStageQuest
	{
		get
		{
			return !(stageQuest == null);
		}
	}
	
	public static bool hasEndlessQuest
	{
		get
		{
			return !(endlessQuest == null);
		}
	}

	public static QuestItem stageQuestItem
	{
		get
		{
			return stageQuest.questItem;
		}
	}
	
	public static QuestItem endlessQuestItem
	{
		get
		{
			return endlessQuest.questItem;
		}
	}

	public static int numStageQuestCollectItems
	{
		get
		{
			return stageQuest.collectedQuestItemsAmount;
		}
	}
	
	public static int numEndlessQuestCollectItems
	{
		get
		{
			return endlessQuest.collectedQuestItemsAmount;
		}
	}

	public static List<Stage> stageQuestStages
	{
		get
		{
			return Quest.stages;
		}
	}
	
	public static string description
	{
		get
		{
			return "Collect " + "Golden Feather!";
		}
	}
	
	// Methods
	//
	void Awake()
	{
		instance = this;
		Read ();
	}

	public void Start ()
	{
		GetQuests ();
	}

	// Network methods
	void GetQuests()
	{
		StartCoroutine (GetQuestsCoroutine ());
	}
	
	IEnumerator GetQuestsCoroutine()
	{
		while (!StageManager.isReady)
		{
			yield return null;
		}
		
		// After this call, NetworkManager.isOffline decides whether to fetch now or wait for a
		// connection.
		yield return StartCoroutine(NetworkManager.instance.EnsureInternet(false));
		if(NetworkManager.isOffline) // Universal care offline/timeout connection case.
		{
			if(debugMode)
				Debug.Log("QuestDatabase:GetQuestsCoroutine - Offline, get quest database when internet on.");
			// Start is rerun when the connection returns, which restarts this coroutine. The
			// online branch unsubscribes it again.
			NetworkManager.connectedInternetEvent += Start;
			// Toggle off Redeem exclamation icon in shop. 
			UIShop.ToggleRedeemShopTabColor(false);
		}
		else
		{
			NetworkManager.connectedInternetEvent -= Start;
			yield return StartCoroutine(ServerManager.instance.GetQuests(false));

			if(QuestManager.isAllQuestsReady)
				UIShop.ToggleRedeemShopTabColor(true);
		}
		
		UIWorldMap.HighlightQuestStageButton();
	}

	// Methods
    // local data
	private static void Read ()
	{	
		if(instance.debugMode)
			Debug.Log("QuestDatabase:Read()");

        string[] stringArray;
		
        if (PlayerPrefs.HasKey(KEY_QUEST_STAGE_QUEST))
		{
            stringArray = PlayerPrefsX.GetStringArray(KEY_QUEST_STAGE_QUEST);
            // Saved quests have twelve entries, as produced by playerPrefsStringArray. A shorter
            // stage quest array is ignored, and a shorter endless quest array is replaced with the
            // default.
            if (stringArray.Length > 10)
            {
                stageQuest = new Quest(stringArray);
            }
		}
		
		if (PlayerPrefs.HasKey(KEY_QUEST_ENDLESS_QUEST))
		{
            stringArray = PlayerPrefsX.GetStringArray(KEY_QUEST_ENDLESS_QUEST);
			if(stringArray.Length > 10)
			{
				endlessQuest = new Quest(stringArray);
			}
			else // Wrong quest ID from database. Need to force readjust from server.
			{
				endlessQuest = Quest.GetDefaultEndlessQuest();
			}
		}
		else
		{
			// On first run the default endless quest is saved immediately, so the key exists next
			// time.
			endlessQuest = Quest.GetDefaultEndlessQuest();
			Write();
		}
	}


    // server data
	public static void Read (params Hashtable[] htList)
	{
		if(instance.debugMode)
			Debug.Log("QuestDatabase:Read(" + htList + ")");

		foreach (Hashtable ht in htList)
		{
			Quest currentQuest = new Quest(ht);
			// Every non-stage quest from the server is treated as the endless quest.
			if (currentQuest.type == Quest.Type.Stage)
			{
				// A new stage quest id replaces the local quest. The replacement takes the
				// server's collected amount, and the local progress is dropped.
				if (stageQuest == null ||
                    stageQuest.id != currentQuest.id)
				{
					stageQuest = currentQuest;
					Write();
					
					if(instance.debugMode)
						Debug.Log("QuestDatabase:Read - StageQuest updated from server: " + stageQuest);
				}
				else if (stageQuest.id == currentQuest.id &&
                    numStageQuestCollectItems != currentQuest.collectedQuestItemsAmount &&
                    stageQuest.collectedQuestItemsAmount > 0)      // just have check first time
				{
                    ServerManager.StartPostQuestProgress(stageQuest);
				}
			}
			else
			{
				if (endlessQuest == null ||
                    endlessQuest.id != currentQuest.id)
				{
					// For the endless quest, local collected items survive an id change only when
					// the quest item id stays the same.
					if(endlessQuest != null && endlessQuest.questItem.id == currentQuest.questItem.id)
					{
						currentQuest.questItem.amount = endlessQuest.questItem.amount;
					}
					endlessQuest = currentQuest;
					Write();
					
					if(instance.debugMode)
						Debug.Log("QuestDatabase:Read - EndlessQuest updated from server: " + endlessQuest);
				}
				else if (endlessQuest.id == currentQuest.id &&
                    numEndlessQuestCollectItems != currentQuest.collectedQuestItemsAmount &&
                    endlessQuest.collectedQuestItemsAmount > 0)     // only have check first time
				{
                    ServerManager.StartPostQuestProgress(endlessQuest);
				}
			}
		}
	}

    // local data
	public static void Write ()
	{
		if(instance.debugMode)
			Debug.Log("QuestDatabase:Write()");
		
        if (stageQuest != null)
        {
            PlayerPrefsX.SetStringArray(KEY_QUEST_STAGE_QUEST, stageQuest.playerPrefsStringArray);
        }
        if (endlessQuest != null)
        {
            PlayerPrefsX.SetStringArray(KEY_QUEST_ENDLESS_QUEST, endlessQuest.playerPrefsStringArray);
        }
	}


	// Item methods
	public static void AddStageQuestItemAmount (int count)
	{
		if(instance.debugMode)
			Debug.Log("QuestDatabase:AddStageQuestItemAmount(" + count + ")");

        // Changes only the in-memory count; persisting it needs a call to Write. stageQuest must
        // be non-null.
        stageQuestItem.amount += count;
	}
	
	public static void AddEndlessQuestItemAmount (int count)
	{
		if(instance.debugMode)
			Debug.Log("QuestDatabase:AddEndlessQuestItemAmount(" + count + ")");

        endlessQuestItem.amount += count;
	}
	
	public static QuestItem GetQuestItem (string s)
	{
		// The argument is ignored; the stage quest item is always returned.
		return stageQuestItem;
	}

	// Quest stages methods.
	//
	public static void AssignClearedStagesOnStageQuest()
	{
		// If has stage quest, do a query.
		if(stageQuest != null)
		{
			if(instance.debugMode)
				Debug.Log("QuestDatabse:AssignClearedStagesOnStageQuest()");
			
			stageQuest.AssignClearedRandomStages();
			UIWorldMap.HighlightQuestStageButton();
		}
	}
	
	public static bool isTimeToChangeStages
	{
		get
		{	
			// For example, if the last reroll was 3 hours ago this returns false. At 5 hours or
			// more it returns true and stamps the current time, so a second read right away
			// returns false.
			bool changeTime = CheckDurationByHours(KEY_QUEST_PLANET_RELOAD_DATE, 5);
			
			if(changeTime)
				RecordCurrentTime(KEY_QUEST_PLANET_RELOAD_DATE);
			
			return changeTime;
		}
	}
	// Check if is it time to re-active hide quest stage.
	public static bool IsTimeToActiveQuest(int planetIndex)
	{
		return CheckDurationByHours(KEY_QUEST_PLANET_HIDE_DATE + planetIndex, 1);
	}
	//Return how long to reactive quest. Unit -> second.
	private static int GetWhenToActivateQuestOnPlanet(int planetIndex)
	{
		// With no hide record the span is TimeSpan.MinValue, whose TotalSeconds is negative, so
		// the result is 0.
		TimeSpan timeSpan = GetTimeSpanFromRecordToNow(KEY_QUEST_PLANET_HIDE_DATE + planetIndex);
		int activeTimeDuration = 1;
		// Equal 3600 sec -> 1 hour.
		if(timeSpan.TotalSeconds > 0)
		{
			// Hidden 20 minutes ago gives 3600 − 1200 = 2400 seconds left. After a full hour the
			// value goes negative and 0 is returned.
			int isTimeToActiveSecond = (int)(activeTimeDuration * 3600 - timeSpan.TotalSeconds); // until reactive.
			return isTimeToActiveSecond > 0 ? isTimeToActiveSecond : 0;
		}
		return 0;
	}

	public static int GetWhenToActivateQuest()
	{
		int numUnlockedPlanet = PlanetController.instance.unlockedPlanets.Count;
		
		if(numUnlockedPlanet == 0)
		{
			Debug.LogError("QuestDatabase::GetWhenToActivateQuest >> No unlocked planet. Please check data.");
			return 0;
		}
		
		int minimum = int.MaxValue;
		int temp = 0;
		
		// For loop check of each planet.
		for(int i = 0; i < numUnlockedPlanet; ++i)
		{
			temp = GetWhenToActivateQuestOnPlanet(i);
			// Zeros, meaning no record or already expired, are skipped. If every planet is zero,
			// minimum stays at int.MaxValue and 0 is returned.
			if(temp != 0 && temp <= minimum)
				minimum = temp;
		}
		return minimum == int.MaxValue ? 0 : minimum;
	}

	public static bool CheckDurationByHours(string key, int duration)
	{
		DateTime current = ServerManager.serverTime;
		string[] playerPrefSignal = PlayerPrefsX.GetStringArray(key, '/');
		DateTime record = GetRecordTime(key);
		// A missing or malformed record counts as the duration having passed, so it returns true.
		if(record != DateTime.MinValue)
		{
			if((current - record).TotalHours < duration)
			{
				return false;
			}
		}
		return true;
	}

	private static TimeSpan GetTimeSpanFromRecordToNow(string key)
	{
		DateTime current = ServerManager.serverTime;
		TimeSpan ts  = TimeSpan.MinValue;
		string[] playerPrefSignal = PlayerPrefsX.GetStringArray(key, '/');
		DateTime record = GetRecordTime(key);
		if(record != DateTime.MinValue)
		{
			ts = current - record;
		}
		return ts;
	}

	private static DateTime GetRecordTime(string key)
	{
		string[] playerPrefSignal = PlayerPrefsX.GetStringArray(key, '/');
		DateTime record = DateTime.MinValue;
		// Only a six-part record, year/month/day/hour/minute/second as written by
		// RecordCurrentTime, is parsed. Anything else yields DateTime.MinValue.
		if(playerPrefSignal.Length == 6)
		{
			record = new DateTime (Convert.ToInt32(playerPrefSignal[0]),
			                             Convert.ToInt32(playerPrefSignal[1]),
			                             Convert.ToInt32(playerPrefSignal[2]),
			                             Convert.ToInt32(playerPrefSignal[3]),
			                             Convert.ToInt32(playerPrefSignal[4]),
			                             Convert.ToInt32(playerPrefSignal[5]));
		} 
		return record;
	}
	
	public static void RecordCurrentTime(string key)
	{
		DateTime now = ServerManager.serverTime;
		
		PlayerPrefs.SetString(key,	now.Year.ToString() + "/" + 
		                      			now.Month.ToString() + "/" +
		                      		 	now.Day.ToString() + "/" +
		                      		 	now.Hour.ToString() + "/" +
		                      		 	now.Minute.ToString() + "/" +
		                      		 	now.Second.ToString());
	}
	
	// store stage IDs as one "x y z" string per stage
	public static void RecordStage(List<Stage> stages)
	{
		string[] ids = new string[stages.Count];
		for(int i = 0; i < stages.Count; ++i)
		{
			Vector3 id = Vector3.zero;
			if(stages[i] != null)
				id = stages[i].id;

            // A null stage is saved as "0 0 0", which AssignClearedRandomStages reads back as
            // needing a new random stage.
            ids[i] = string.Format("{0} {1} {2}", id.x, id.y, id.z);
		}
        PlayerPrefsX.SetStringArray(KEY_QUEST_STAGE_IDS, ids);
	}

	public static List<Vector3> ReadStage()
	{
		List<Vector3> stageList = new List<Vector3>();
		string[] stageIDsArray = PlayerPrefsX.GetStringArray(KEY_QUEST_STAGE_IDS);
		if(stageIDsArray.Length == 0)
		{
			return stageList;
		}
		
		for (int i = 0 ; i < stageIDsArray.Length; ++i)
		{
			string[] stageIDString = stageIDsArray[i].Split (' ');
			// Reading stops at the first malformed entry and returns only the entries parsed
			// before it.
			if(stageIDString.Length != 3)
			{
				Debug.LogError("QuestDatabase:ReadStage - Incorrect vector3 string.");
				return stageList;
			}
			Vector3 id = new Vector3(Convert.ToInt32 (stageIDString[0]),
			                         Convert.ToInt32 (stageIDString[1]),
			                         Convert.ToInt32 (stageIDString[2]));
			stageList.Add(id);
		}
		return stageList;
	}
	
	public static void HideQuestInStageList(int index)
	{
		// Hiding nulls the planet's slot and starts its one-hour timer. The stage is restored by
		// AssignClearedRandomStages or CheckHideQuestStageAndAssigneNewStage.
		if(Quest.stages != null && Quest.stages.Count >= 1 && Quest.stages[index] != null)
		{
			if(instance.debugMode)
				Debug.Log("QuestDatabase:HideQuestInStageList - Hide quest on stage: " + Quest.stages[index].serverId);
			Quest.stages[index] = null;
			RecordQuestHideAtIndexAt(index);
        }
	}
	
	public static bool IsQuestHideAtIndexAt(int i)
	{
		// empty array = there is no record . 
		return PlayerPrefsX.GetStringArray(KEY_QUEST_PLANET_HIDE_DATE + i).Length != 0;
	}
	
	private static void RecordQuestHideAtIndexAt(int i)
	{
		RecordCurrentTime(KEY_QUEST_PLANET_HIDE_DATE + i);
	}
	
	public static void DeleteQuestHideRecordAtIndexAt(int i)
	{
		PlayerPrefs.DeleteKey(KEY_QUEST_PLANET_HIDE_DATE + i);
	}
    
	// Debug.
	[ContextMenu("ResetStagesQuestDate")]
	public void ResetStagesQuestDate()
	{
		for(int i = 0; i < 10; ++i) // max planet = 10. No problem deleting keys even though it's not exists.
		{
			PlayerPrefs.DeleteKey(KEY_QUEST_PLANET_HIDE_DATE + i);
		}
		PlayerPrefs.DeleteKey(KEY_QUEST_PLANET_RELOAD_DATE);
		// Removing the saved ids makes the next AssignClearedRandomStages pick random stages for
		// every unlocked planet.
		PlayerPrefs.DeleteKey(KEY_QUEST_STAGE_IDS); //! use to load quest stage. Remain the key = won't get new stage from server.
	}
	// Destroy
	public static void StaticReset()
	{
		// Clears only the in-memory quests; the PlayerPrefs copies remain and are read again by
		// the next Awake.
		stageQuest = null;
		endlessQuest = null;
	}
}
