/*
 * Runs a daily chain of up to three missions kept in static state. A server hashtable is parsed
 * into progress slots. The first slot not both completed and rewarded gets a handler component
 * added to this object, and game events reach that handler through the DoDailyMission overloads.
 * The fields are static but coroutines need a MonoBehaviour, so Awake must set instance before
 * SetDailyMission, DoDailyMissionReward or Show run. Show and Toggle drive the confirm dialog. The
 * reward flow posts progress to the server before it plays the reward animation.
 */
using UnityEngine;
using System.Collections;

public class DailyMissionManager : MonoBehaviour 
{
	/// <summary>
	/// PlayerPrefs key holding the server day of month that CheckDate last saw.
	/// </summary>
	private static string KEY_DAILY_MISSION_DATE_DAY = "DailyMissionDate_Key";
	public static DailyMissionHandler dailyMissionHandler = null;
	public static DailyMissionManager instance = null;
	/// <summary>
	/// Fixed at three slots; a slot stays null if the server table lacks its key.
	/// </summary>
	public static DailyMissionProgressing[] dailyMissionProgressingList = new DailyMissionProgressing[3];

	/// <summary>
	/// Set when the coroutine finds no slot left to play or claim; only StaticReset clears it.
	/// </summary>
	public static bool isAllMissionsCompleted = false;
	public static bool isDailyMissionCompleteInThisRound = false;
	public static bool doNotShowOnSet = false;
	
	/// <summary>
	/// Stays -1 until SetDailyMissionCoroutine picks a slot; currentDailyMissionProgressing indexes
	/// the list with it.
	/// </summary>
	private static int currentMissionIndex = -1;

	/// <summary>
	/// Readiness needs both a parsed first slot with a mission type and a live handler, or all
	/// missions completed.
	/// </summary>
	public static bool isReady { get {	return dailyMissionProgressingList[0] != null && !string.IsNullOrEmpty(dailyMissionProgressingList[0].missionType) && (dailyMissionHandler != null || isAllMissionsCompleted); } }
	public static DailyMissionProgressing currentDailyMissionProgressing { get { return dailyMissionProgressingList[currentMissionIndex]; } }
	/// <summary>
	/// Once all missions are completed, this is true whatever the current slot holds.
	/// </summary>
	public static bool isCurrentDailyMissionCompleted { get { return isReady && (isAllMissionsCompleted || currentDailyMissionProgressing.completed); } }
	private static bool isCurrentDailyMissionRewarded { get { return currentDailyMissionProgressing.rewarded; } }
	/// <summary>
	/// True only for a completed mission whose reward is unclaimed; this drives the claim dialog
	/// and the front page "new" marker.
	/// </summary>
	private static bool isCurrentDailyMissionCanReward { get { return isCurrentDailyMissionCompleted && !isCurrentDailyMissionRewarded; } }

	public bool debugMode = false;

	void Awake() 
	{
		instance = this;
	}

	/// <summary>
	/// The table is keyed by slot index as a string ("0", "1", "2"). The current handler is
	/// destroyed first, because SetDailyMission returns early while a handler exists. Parsing stops
	/// at the first missing key, and later slots keep their previous contents.
	/// </summary>
	public static void SetDailyMissionProgressList(Hashtable ht)
	{
		DestoryCurrentDailyMission();

		for (int i = 0, count = dailyMissionProgressingList.Length; i < count; i ++)
		{
			if (!ht.ContainsKey(string.Empty + i))
				break;

			var progressHashtable = ht[string.Empty + i] as Hashtable;

			dailyMissionProgressingList[i] = new DailyMissionProgressing(progressHashtable, i);
		}

		SetDailyMission();

		// StartCoroutine runs a coroutine up to its first yield at once, and
		// SetDailyMissionCoroutine never yields a value. So the handler is already in place here,
		// which CheckDate needs before it can erase a stale record.
		CheckDate();
	}
	
	public static void CheckDate()
	{
		// The default of -1 never equals a day, so a first run counts as a new day. The check
		// compares only the day of month: a saved 14 against a server 15 resets, but the same day
		// in another month does not. Without a handler nothing is saved, and the check repeats on
		// the next call.
		var lastSaveDateDay = PlayerPrefs.GetInt(KEY_DAILY_MISSION_DATE_DAY, -1);
		var today = ServerManager.serverTime.Day;

		if (today != lastSaveDateDay && dailyMissionHandler != null)
		{
			if (instance != null && instance.debugMode)
				Debug.Log("DailyMissionManager:CheckDate - date not match, reset count");

			PlayerPrefs.SetInt(KEY_DAILY_MISSION_DATE_DAY, today);
			dailyMissionHandler.EraseRecord();
		}
	}

	public static void SetDailyMission()
	{
		instance.StartCoroutine(instance.SetDailyMissionCoroutine());
	}

	/// <summary>
	/// Picks the first slot not both completed and rewarded. For example, slot 0 completed and
	/// rewarded and slot 1 completed but unclaimed gives index 1: the handler is marked completed
	/// and the front page button is flagged. When no slot qualifies, isAllMissionsCompleted is set.
	/// </summary>
	private IEnumerator SetDailyMissionCoroutine()
	{
		if (debugMode)
			Debug.Log("DailyMissionManager:SetDailyMissionCoroutine()");
			
		if (dailyMissionHandler != null || isAllMissionsCompleted)
			yield break;

		for (int i = 0; i < dailyMissionProgressingList.Length; i ++)
		{
			if (!dailyMissionProgressingList[i].completed || !dailyMissionProgressingList[i].rewarded)
			{
				currentMissionIndex = i;

				// The mission type string is used as the component class name, so it must name a
				// DailyMissionHandler subclass.
				dailyMissionHandler = gameObject.AddComponent(currentDailyMissionProgressing.missionType) as DailyMissionHandler;
				dailyMissionHandler.dailyMissionProgressing = currentDailyMissionProgressing;
				// Seeds the handler with the server's count so progress carries on from there.
				dailyMissionHandler.completedCount = currentDailyMissionProgressing.count;

				if(isCurrentDailyMissionCompleted)
				{
					dailyMissionHandler.completed = true;

					if (isCurrentDailyMissionCanReward)
					{
						UIFrontpage.ToggleDailyMissionButtonNew(true);
					}
				}
				
				yield break;
			}
		}
		
		isAllMissionsCompleted = true;
	}

	public static void CheckReadyToShow()
	{
		// Passed as the second callback of the need-internet dialog in Show.
		GameManager.isInternetCheckSuccessReady = isReady;
	}
	
	/// <summary>
	/// Shows one of three dialogs: a claimable reward, where both buttons claim it; the current
	/// mission's brief; or the all-done message. A true result from UIConfirm.Show enters the
	/// DailyMission game state, and false goes straight to hiding.
	/// </summary>
	public static void Toggle(bool isShown = true)  
	{
		if (isShown)
		{
			var showFailed = false;
		
			if (dailyMissionHandler != null)
			{
				if (isCurrentDailyMissionCanReward)
				{
					showFailed = UIConfirm.Show(DoDailyMissionReward, DoDailyMissionReward, UIConfirm.Type.Normal, 
						StringHelper.Localize("Mission {0} Completed", StringHelper.IntToRoman(currentMissionIndex)), dailyMissionHandler.completedBrief);

					// Clears the front page marker once the claim dialog is up.
					UIFrontpage.ToggleDailyMissionButtonNew(false);
				}
				else
				{
					showFailed = UIConfirm.Show(OnConfirm, OnConfirm, UIConfirm.Type.Normal, 
						StringHelper.Localize("Today's Mission {0}", StringHelper.IntToRoman(currentMissionIndex)), dailyMissionHandler.completedBrief);
				}
			}
			else if (isAllMissionsCompleted)
			{
				showFailed = UIConfirm.Show(OnConfirm, OnConfirm, UIConfirm.Type.Normal, 
					StringHelper.Localize("Daily Missions Completed"), StringHelper.Localize("Awesome! You've completed all of daily missions. Wait for next day!"));		
					
			}

			if (showFailed)
				GameState.SwitchState_Enter(CurrentGameState.DailyMission);
			else
				UIActiveManager.OnDailyMissionHide();
		}
		else
		{
			OnConfirm();
		}
	}

	public static void Show()
	{
		if (instance.debugMode)
			Debug.Log("DailyMissionManager:Show - isReady: " + isReady);

		// When not ready and online, a checksum check is requested from the server. Then the
		// need-internet dialog gets Show and CheckReadyToShow as its callbacks.
		if (!isReady)
		{
			if (!NetworkManager.isOffline)
				ServerManager.CheckDailyMissionDatabaseChecksums();

			UIConfirm.ShowNeedInternet(Show, CheckReadyToShow);
		}
		else
		{
			Toggle();
		}
	}

	public static void RecordMissionsStateToServer()
	{
		if (instance.debugMode)
			Debug.Log("DailyMissionManager:RecordMissionsStateToServer()");

		if (instance == null || dailyMissionHandler == null)
			return;

		// Posts with a null callback, so the result is ignored.
		instance.StartCoroutine(ServerManager.instance.PostDailyMissionProgress(null));
	}
	
	public static void ResetDailyMission()
	{
		// Only a non-global handler still in progress has its count cleared.
		if (dailyMissionHandler != null && !dailyMissionHandler.isGlobal && !dailyMissionHandler.completed)
			dailyMissionHandler.ResetCompletedCount();
	}

	public static void ResetDailyMission(MissionResetKeyword key)
	{
		// Forwards the keyword; the handler decides whether it applies.
		if (dailyMissionHandler != null && !dailyMissionHandler.completed)
			dailyMissionHandler.ResetMissionPrograss(key);
	}

	public static void DoDailyMission(MissionExcuteKeyword key)
	{
		// Every DoDailyMission overload drops the event when MyInfo.myID is not positive, no
		// handler exists, the handler is completed, or the key differs from the handler's keyword.
		if (MyInfo.myID <= 0)
			return;

		if (dailyMissionHandler != null && !dailyMissionHandler.completed && dailyMissionHandler.myKeyword == key)
			dailyMissionHandler.DoMission(key);
	}

	public static void DoDailyMission(MissionExcuteKeyword key, string name)
	{
		if (MyInfo.myID <= 0)
			return;

		if (dailyMissionHandler != null && !dailyMissionHandler.completed && dailyMissionHandler.myKeyword == key)
			dailyMissionHandler.DoMission(key, name);
	}

	public static void DoDailyMission(MissionExcuteKeyword key, int number)
	{
		if (MyInfo.myID <= 0)
			return;

		if (dailyMissionHandler != null && !dailyMissionHandler.completed && dailyMissionHandler.myKeyword == key)
			dailyMissionHandler.DoMission(key, number);
	}

	public static void DoDailyMission(MissionExcuteKeyword key, CollideType cType)
	{
		if (MyInfo.myID <= 0)
			return;

		if (dailyMissionHandler != null && !dailyMissionHandler.completed && dailyMissionHandler.myKeyword == key)
			dailyMissionHandler.DoMission(key, cType);
	}

	public static void DoDailyMission(MissionExcuteKeyword key, CollideType cType, string name)
	{
		if (MyInfo.myID <= 0)
			return;

		if (dailyMissionHandler != null && !dailyMissionHandler.completed && dailyMissionHandler.myKeyword == key)
			dailyMissionHandler.DoMission(key, cType, name);
	}

	public static void DoDailyMission(MissionExcuteKeyword key, CardMissionObject obj, int toLevelNum = 0, string cardName = null)
	{
		if (MyInfo.myID <= 0)
			return;

		if (dailyMissionHandler != null && !dailyMissionHandler.completed && dailyMissionHandler.myKeyword == key)
			dailyMissionHandler.DoMission(key, obj, toLevelNum, cardName);
	}
	
	public static void DoDailyMissionReward()
	{
		instance.StartCoroutine(instance.DoDailyMissionRewardCoroutine());
	}

	IEnumerator DoDailyMissionRewardCoroutine()
	{
		if (debugMode)
			Debug.Log("DailyMissionManager:DoDailyMissionRewardCoroutine()");

		// Marked rewarded before posting so the posted state includes the claim. It is rolled back
		// if the post fails.
		currentDailyMissionProgressing.rewarded = true;

		var rewarded = false;

		UILoadingDialogue.Show("DailyMissionManager:DoDailyMissionRewardCoroutine", -1f, null);

		// Waits for the post; the callback stores whether the server accepted the claim.
		yield return StartCoroutine(ServerManager.instance.PostDailyMissionProgress((value) => { rewarded = value; }));

		// Offline failure rolls the claim back and offers a retry that calls DoDailyMissionReward
		// again.
		if (NetworkManager.isOffline && !rewarded)
		{
			currentDailyMissionProgressing.rewarded = false;

			UILoadingDialogue.Hide();
			UIConfirm.ShowNeedInternet(DoDailyMissionReward, null);

			yield break;
		}

		UILoadingDialogue.Hide();

		if (rewarded)
		{
			// Waits until no loading dialog remains before the reward animation plays.
			while (UILoadingDialogue.isLoading) { yield return null; }
			
			UIRewardAnimation.Play(currentDailyMissionProgressing.rewardShopItemType, currentDailyMissionProgressing.rewardAmount, currentDailyMissionProgressing.rewardId, string.Empty, BonusClassify.DailyMission);

			GameAnalytics.BonusDailyMission(currentDailyMissionProgressing.rewardShopItemType, currentDailyMissionProgressing.rewardAmount, currentDailyMissionProgressing.rewardId);
		}
		else
		{
			// Online failure rolls the claim back, destroys the handler, erasing its record, and
			// selects a slot again from the list.
			currentDailyMissionProgressing.rewarded = false;
			DestoryCurrentDailyMission();
			SetDailyMission();
		}
	}

	public static void DestoryCurrentDailyMission()
	{
		// The record is erased before the component is destroyed. Unity defers Destroy to the end
		// of the frame, so the static is nulled at once to let SetDailyMissionCoroutine add a new
		// handler.
		if (dailyMissionHandler != null)
		{
			dailyMissionHandler.EraseRecord();
			Destroy(dailyMissionHandler);
			dailyMissionHandler = null;
		}
	}

	private static void OnConfirm()
	{
		UIActiveManager.OnDailyMissionHide();
	}
	
	/// <summary>
	/// Leaves the progress list and the current handler untouched.
	/// </summary>
	public static void StaticReset()
	{
		isAllMissionsCompleted = false;
		isDailyMissionCompleteInThisRound = false;
		
		currentMissionIndex = -1;
	}
}
