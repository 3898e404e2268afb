/*
 * Abstract base component for one in-game mission. Subclasses override the DoMission and
 * UpdateMission hooks they need, raise progress, and call CheckCompleted, which fires
 * MissionComplete once progress reaches the difficulty. Completion marks the handler, clears the
 * stage when no StageManager exists, plays confetti if the mission UI is shown, logs analytics and
 * asks MissionManager to update stage state. Start calls Init, which picks a hint by the mission
 * object.
 */
using System;
using UnityEngine;

public abstract class MissionHandler : MonoBehaviour
{
	/// <summary>
	/// Defaults to None; a handler responds to events only under the keyword it sets here.
	/// </summary>
	public MissionExcuteKeyword myKeyword = MissionExcuteKeyword.None;

	public int id;
	public Mission mission;
	public int progress;
	[HideInInspector]
	public bool completed = false;

	public UIMissionProgress missionProgress;

	public bool debugMode = false;

	protected bool showProgress = true;
	protected MissionResetKeyword myResetKeyword = MissionResetKeyword.NONE;
	private string _hint = string.Empty;
	
	#region implement in editor

	public string missionType_localization			{ get { return StringHelper.Localize(mission.missionType + "_MissionType"); } }
	public string mission_IconName
	{ 
		get
		{
			// A target containing "LoveLetter" maps to the "LoveLetter" icon, checked first; any
			// other target containing "Use" maps to "Card".
			var iconName = mission.missionObject;

			if (iconName.Contains("LoveLetter"))
				iconName = "LoveLetter";

			else if (iconName.Contains("Use"))
				iconName = "Card";

			return iconName;
		}
	}
	public string missionObject_CH 					{ get { return StringHelper.Localize(mission.missionObject); } }
	public int missionDifficulty 					{ get { return mission.difficulty; } }
	/// <summary>
	/// Progress 3 against difficulty 10 gives "3/10".
	/// </summary>
	public virtual string completedPercent			{ get { return progress + "/" + mission.difficulty; } }
	/// <summary>
	/// Description and completedBrief share one template; the first fills in the target number and
	/// the second the progress fraction.
	/// </summary>
	public virtual string description				{ get { return GetDescriptionOrCompletedBrief(string.Empty + mission.difficulty); } }
	public virtual string completedBrief			{ get { return GetDescriptionOrCompletedBrief(completedPercent); } }
	public string hint
	{
		get { return StringHelper.Localize(_hint); }
		protected set { _hint = value; }
	}

	
	#endregion

	public virtual void MissionComplete()
	{
		completed = true;

		// Without a StageManager, completion kills monsters, despawns loot and refills the
		// character's hp unless it is dying.
		if (StageManager.instance == null)
		{
			MonsterLiteAI.KillAllMonsters(false, false, false);
			ObjectsGenerator.DespawnAll("Loots");
			
			if(!MainCharacter.bc.isDying)
				MainCharacter.bc.hp = MainCharacter.bc.hpMax;
		}

		DoFancyAnimation("MISSION COMPLETED!");

		GameAnalytics.CompleteMissionEvent(mission.missionType, mission.missionObject, mission.difficulty);

		MissionManager.instance.UpdateMissionStateInStage();
	}

	protected virtual void Start()
	{
		Init();
	}
	
	protected virtual void Init()
	{
		SetHintDependsOnSpecificMissionObj();
	}

	protected virtual void UpdateProgressText()
	{
		if (missionProgress != null)
			missionProgress.UpdateMissionProgress(progress);
	}

	protected virtual bool DoFancyAnimation(string eggConfettiString = "MISSION COMPLETED!")
	{
		// When the mission UI is hidden nothing plays, and false is returned.
		if (!UIMissionController.isShown)
			return false;

		if (missionProgress != null)
			missionProgress.ToggleMissionComplete(true);

		UIGamePlay.DoEggConfettiAnimation(eggConfettiString);

		return true;
	}

	public void ResetProgress(string mt)
	{
		// Progress is cleared only on an exact type match.
		if (mt == mission.missionType)
			progress = 0;
	}

	public virtual string GetDescriptionOrCompletedBrief(string numStr)
	{
		return StringHelper.Localize("{0} {1} {2}.", StringHelper.Localize(mission.missionType), numStr, StringHelper.LocalizePlural(mission.missionObject, mission.difficulty));
	}

	protected virtual bool CheckCompleted()
	{
		// The completed guard makes completion fire once. The difficulty > 0 guard means missions
		// with difficulty -1 or 0 never complete here. With difficulty 5, progress going from 4 to
		// 5 triggers MissionComplete.
		if (!completed && mission.difficulty > 0 && progress >= mission.difficulty)
		{
			MissionComplete();
			return true;
		}

		return false;
	}
	
	#region virtual DoMission

	public virtual void DoMission(MissionExcuteKeyword key) { }
	public virtual void DoMission(MissionExcuteKeyword key, string name) { }
	public virtual void DoMission(MissionExcuteKeyword key, int number) { }
	public virtual void DoMission(MissionExcuteKeyword key, CollideType cType) { }
	public virtual void DoMission(MissionExcuteKeyword key, CollideType cType, string name) { }
	public virtual void DoMission(MissionExcuteKeyword key, CollideType cType, int number) { }
	public virtual void DoMission(MissionExcuteKeyword key, CardMissionObject cardMissionObject, int toLevelNum = 0, string cardName = null) { }

	public virtual void UpdateMission() { }
	public virtual void UpdateMission(string s) { }
	public virtual void UpdateMission(int i) { }
	
	#endregion

	public virtual void ResetMissionPrograss(MissionResetKeyword resetKey)
	{
		// The base version only filters on the keyword and changes nothing.
		if (myResetKeyword == MissionResetKeyword.NONE || resetKey != myResetKeyword)
			return;
	}

	public virtual void EraseRecord() { }
	
	public override string ToString()
	{
		return string.Format("[Mission: description={0}, completedPercent={1}]", description, completedPercent);
	}

	public void SetId(int i) { id = i; }

	protected void SetHintDependsOnSpecificMissionObj()
	{
		if (MissionDatabase.hintDicBasedOnTarget == null)
			return;

		// The loop does not stop at a match, so the last pair whose value contains the mission
		// object sets the hint.
		foreach (var pair in MissionDatabase.hintDicBasedOnTarget)
		{
			if (pair.Value.Contains(mission.missionObject))
				_hint = pair.Key;
		}
	}

	[ContextMenu("PrintDescription")]
	public void PrintDescription() { Debug.Log(description); }
}
