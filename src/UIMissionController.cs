/*
 * Drives the in-game mission HUD. On enable it rebuilds one UIMissionProgress icon per
 * MissionManager handler, or a single collect-items icon in endless mode. It then fills the
 * description cards and hides the description panel after a delay. Other code reaches the icons
 * through static methods that look them up by keyword. Pausing shows the panel with each mission's
 * progress text, and ContinueGame restores icons, score and progress unless a boss is active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMissionController : MonoBehaviour 
{
	/// <summary>
	/// Horizontal spacing between stage icons; for example, icon index 2 sits at x = 120.
	/// </summary>
	private const float DIST_MISSION_ICON = 60f;
	private const string QUEST_MISSION_ICON_NAME = "QuestMissionIcon";

	public GameObject missionProgressPrefab;
	public List<UIMissionProgress> missions = new List<UIMissionProgress>();
	public UIMissionDescCard uiCardCenter, uiCardLeft, uiCardRight;
	public static UIMissionController instance = null;
	public static bool allowPause = false;
	public static bool  isShown
	{
		get
		{
			return instance.gameObject.activeSelf;
		}
	}

	/// <summary>
	/// Hides the controller and the pause button until Toggle(true) is called.
	/// </summary>
	void Awake()
	{
		instance = this;
		allowPause = false;
		Toggle(false);
	}
	
	/// <summary>
	/// Each activation starts over: icons are rebuilt from the current handlers, and allowPause is
	/// true only in endless mode. The card layout is refreshed before the hide timer starts.
	/// </summary>
	void OnEnable()
	{
		InitializeMissionIcons();
		// Non-tutorial stages with handlers open the description panel. Otherwise a non-endless
		// stage may play the stronger-monster alarm.
		if( MissionManager.hasMissionHandler && !StageManager.instance.isTutorialStageLevel )
			UIGamePlay.ToggleMissionDescPanel(true);
		else if(!GameManager.isEndlessMode && StageManager.instance != null && StageManager.instance.doShowStrongerMonsterAlarm )
			UIGamePlay.PlayStrongerMonsterAlarm();

		if(!GameManager.isEndlessMode)
		{
			allowPause = false;
			ToggleAllMissions(false);
			UIProgress.ToggleScoreAndProgress(false);
		}		
		else
		{
			allowPause = true;
			ToggleAllMissions(true);
			UIProgress.SetEndlessLayout();
			QuestManager.SetEndlessQuestNumCollected();
		}


		SetMissionDescPanel();
		
		// Tutorial stages hide the panel at once; all others keep it for 3 seconds.
		if(!GameManager.isEndlessMode && StageManager.instance.isTutorialStageLevel) {
			StartCoroutine(WaitAndHideCoroutine( 0f ));
		} else {
			StartCoroutine(WaitAndHideCoroutine( 3f ));
		}
	}
			
	public void OnPauseButtonClick()
	{
		if(MainCharacter.bc.isDying)
			return;
		
		OnMissionIconClick();
	}
	
	/// <summary>
	/// Returns when pausing is not allowed or the game is already paused, and otherwise pauses.
	/// </summary>
	public static void OnMissionIconClick()
	{
		if( !allowPause || GameState.state == CurrentGameState.GamePause )
			return;
		
		if( GameState.state != CurrentGameState.GamePause )
			PauseGame();
		else if( GameState.state == CurrentGameState.GamePause )
			ContinueGame();
	}
	
	public static void Toggle(bool isShown = true)
	{
		instance.gameObject.SetActive(isShown);
		UIGamePlay.pauseButtonGO.SetActive(isShown);
	}
	
	/// <summary>
	/// Freezes time and swaps the icons and score for the description panel. Outside tutorials it
	/// also writes the current progress onto the cards.
	/// </summary>
	public static void PauseGame()
	{
		TimeManager.GamePauseToggle(true);
		
		UIGamePlay.ToggleMissionDescPanel(true);
		UIProgress.ToggleScoreAndProgress(false);
		ToggleAllMissions(false);
		
		if (GameManager.isEndlessMode || !StageManager.instance.isTutorialStageLevel)
			instance.SetMissionDescPanelCompletedBrief();

	}

	/// <summary>
	/// Mission icons and stage progress stay hidden while a boss is active, but the score is always
	/// shown again.
	/// </summary>
	public static void ContinueGame()
	{
		UIGamePlay.ToggleMissionDescPanel(false);
		
		if(BossDatabase.activeBoss == null)
			ToggleAllMissions(true);
		
		UIProgress.ToggleScore(true);
		
		if(!GameManager.isEndlessMode && BossDatabase.activeBoss == null)
			UIProgress.ToggleProgress(true);
		
		TimeManager.GamePauseToggle(false);
	}

	/// <summary>
	/// Only counts of one or two handlers are handled: one handler uses the center card, and two
	/// use the left and right cards for handlers 0 and 1. Endless mode puts the endless quest's
	/// progress on the center card.
	/// </summary>
	private void SetMissionDescPanelCompletedBrief()
	{
		if (!GameManager.isEndlessMode)
		{
			switch (MissionManager.missionHandlerCount)
			{
				case 1:
					if (uiCardCenter != null)
					{
						uiCardCenter.UpdateProcess(MissionManager.missionHandlerList[0].completedPercent);
					}
					break;
				case 2:
					if(uiCardLeft != null)
					{
						uiCardLeft.UpdateProcess(MissionManager.missionHandlerList[0].completedPercent);
					}
					if(uiCardRight != null)
					{
						uiCardRight.Toggle(true);
						uiCardRight.UpdateProcess(MissionManager.missionHandlerList[1].completedPercent);
					}
					break;
				default:
					break;
			}
		}
		else
		{
			if (uiCardCenter != null)
			{
				uiCardCenter.Toggle(true);
				uiCardCenter.UpdateProcess(QuestDatabase.endlessQuest.progressString);
			}
		}
	}

	/// <summary>
	/// Uses the same layouts as SetMissionDescPanelCompletedBrief but fills type, icon, difficulty
	/// and hint. Endless mode places the quest item sprite in the QuestMissionIcon prefab, and
	/// tutorials hide every card.
	/// </summary>
	public void SetMissionDescPanel()
	{
		if (!GameManager.isEndlessMode)
		{
			if (StageManager.instance.isTutorialStageLevel)
			{
				HideAllMissionCards();
			}
			else
			{
				switch (MissionManager.missionHandlerCount)
				{
					case 1:
						uiCardLeft.Toggle(false);
						uiCardRight.Toggle(false);
						if (uiCardCenter != null)
						{
							uiCardCenter.Toggle(true);
							uiCardCenter.RenewData(MissionManager.missionHandlerList[0].missionType_localization,
							                       MissionManager.missionHandlerList[0].mission_IconName, MissionManager.missionHandlerList[0].missionDifficulty,
							                       MissionManager.missionHandlerList[0].hint);
						}
						break;
					case 2:
						uiCardCenter.Toggle(false);
						if(uiCardLeft != null)
						{
							uiCardLeft.Toggle(true);
							uiCardLeft.RenewData(MissionManager.missionHandlerList[0].missionType_localization,
							                     MissionManager.missionHandlerList[0].mission_IconName, MissionManager.missionHandlerList[0].missionDifficulty,
							                     MissionManager.missionHandlerList[0].hint);
						}
						if (uiCardRight != null)
						{
							uiCardRight.Toggle(true);
							uiCardRight.RenewData(MissionManager.missionHandlerList[1].missionType_localization,
							                      MissionManager.missionHandlerList[1].mission_IconName, MissionManager.missionHandlerList[1].missionDifficulty,
							                      MissionManager.missionHandlerList[1].hint);
						}
						break;
					default:
						break;
				}
			}


		}
		else
		{
			uiCardLeft.Toggle(false);
			uiCardRight.Toggle(false);

			if(uiCardCenter != null)
			{
				uiCardCenter.Toggle(true);
				uiCardCenter.RenewData(QuestDatabase.endlessQuest.missionType_localization, QUEST_MISSION_ICON_NAME, 
				                       QuestDatabase.endlessQuest.questItemSprite, QuestDatabase.endlessQuest.requiredQuestItemsAmount, QuestDatabase.endlessQuest.hint);                                  
				                                                                                                    
			}
		}
	}

	private void HideAllMissionCards()
	{
		uiCardLeft.Toggle(false);
		uiCardRight.Toggle(false);
		uiCardCenter.Toggle(false);
	}

	/// <summary>
	/// Clears old icons and the list first, so repeated enables don't stack icons. Stage handlers
	/// take priority over the endless icon.
	/// </summary>
	public void InitializeMissionIcons()
	{
		TransformHelper.DestroyChildren(transform);
		missions.Clear();
		
		if( MissionManager.hasMissionHandler )
		{
			for (int i = 0, max = MissionManager.missionHandlerList.Count; i < max; i++)
			{
				AddStageMissionIcon(MissionManager.missionHandlerList[i], i);
			}
		}
		else if(GameManager.isEndlessMode)
		{
			AddEndlessMissionIcon();
		}
	}

	private void AddStageMissionIcon(MissionHandler mh, int index)
	{
		GameObject missionProgressGO = NGUITools.AddChild (gameObject, missionProgressPrefab);
		missionProgressGO.transform.localPosition = Vector3.right * index * DIST_MISSION_ICON;
		
		UIMissionProgress uiMissionProgress = missionProgressGO.GetComponent<UIMissionProgress>();
		missions.Add (uiMissionProgress);
		uiMissionProgress.Initialize( mh.myKeyword, mh.mission.iconSprite );
		mh.missionProgress = uiMissionProgress;	
	}

	private void AddEndlessMissionIcon()
	{
		GameObject missionProgressGO = NGUITools.AddChild (gameObject, missionProgressPrefab);
		missionProgressGO.transform.localPosition = Vector3.zero;
		
		UIMissionProgress uiMissionProgress = missionProgressGO.GetComponent<UIMissionProgress>();
		missions.Add (uiMissionProgress);
		uiMissionProgress.Initialize( MissionExcuteKeyword.CollectItems, Mission.iconGoldenFeather);
	}
	
	/// <summary>
	/// Returns quietly when no controller exists and skips null entries.
	/// </summary>
	public static void ResetAllMissionIcon()
	{
		if (instance == null)
			return;

		foreach (UIMissionProgress mp in instance.missions)
		{
			if (mp != null)
			{
				mp.ResetAnim();
			}
		}
	}

	public static void ToggleAllMissions(bool isShown = true)
	{
		foreach (UIMissionProgress mp in instance.missions)
			mp.Toggle(isShown);
	}
	
	public static void UpdateMissionProgress(MissionExcuteKeyword keyword, int progress)
	{
		UIMissionProgress mp = GetMission(keyword);
		if(mp!= null)
		{
			mp.UpdateMissionProgress(progress);
		}

	}
	
	public static void SetMissionComplete(MissionExcuteKeyword keyword)
	{
		UIMissionProgress mp = GetMission(keyword);
		if(mp!= null)
		{
			mp.ToggleMissionComplete(true);
		}
	}
	
	/// <summary>
	/// Returns the first icon with this keyword, so when two handlers share a keyword only the
	/// first icon changes. A miss logs an error and returns null, which both callers skip.
	/// </summary>
	public static UIMissionProgress GetMission(MissionExcuteKeyword keyword)
	{
		foreach (UIMissionProgress mp in instance.missions)
		{
			if (mp.missionKeyword == keyword)
			{
				return mp;
			}
		}
		Debug.LogError("MissionController : UpdateMissionProgress " + keyword + " was not found on the Mission List!");
		return null;
	}
	
	/// <summary>
	/// Switches to the normal layout at once. After waitTime it hides the panel and shows the
	/// icons, if UIGamePlay still exists.
	/// </summary>
	IEnumerator WaitAndHideCoroutine( float waitTime ) 
	{
		UIProgress.SetToNormalLayout();
		yield return new WaitForSeconds(waitTime);
		if(UIGamePlay.instance != null) {
			UIGamePlay.instance.HideMissionDescPanelAndCheckMonsterLevelUp();
			ToggleAllMissions(true);
		}
	}

}
