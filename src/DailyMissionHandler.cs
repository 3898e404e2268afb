using UnityEngine;

public abstract class DailyMissionHandler : MissionHandler
{
	public DailyMissionProgressing dailyMissionProgressing;
	[HideInInspector]
	public bool isGlobal;
	
	///
	/// Sets the count. Return the completedCount.
	/// 
	public int completedCount {
		// The count is kept on the progressing object so it is saved. The setter mirrors it into
		// progress for display and completion checks.
		get {
			return this.dailyMissionProgressing.count;
		}
		set {
			this.dailyMissionProgressing.count = value;
			this.progress = value;
		}
	}
	
	public override string completedPercent {
		get {
			return "" + this.progress + "/" + this.dailyMissionProgressing.difficulty;
		}
	}
	
	public override string description {
		get {
			return this.GetDescriptionOrCompletedBrief("" + this.dailyMissionProgressing.difficulty);
		}
	}
	
	public override string completedBrief {
		get {
			return this.GetDescriptionOrCompletedBrief(this.completedPercent);
		}
	}
	
	/// init - stuff like particle init or specific missions parameter init.
	protected override void Init()
	{
		this.isGlobal = this.dailyMissionProgressing.isGlobal;
	}
	
	/// Check if completed, then execute mission complete (backend), display completed mission (frontend)
	/// Includes: particle emission
	protected override bool CheckCompleted()
	{
		// A mission with difficulty of zero or less, as with text requirements, never completes
		// through this path.
		if (!this.completed && this.dailyMissionProgressing.difficulty > 0 && this.progress >= this.dailyMissionProgressing.difficulty) {
			MissionComplete();
			return true;
		}
		return false;
	}
	
	protected override void UpdateProgressText()
	{
	}
	
	public virtual void ResetCompletedCount()
	{
		// Only progress is cleared. The saved count and the completed flag stay as they are.
		progress = 0;
	}
	
	public override void MissionComplete()
	{
		// Returning here makes completion happen once per mission, even if several handlers call
		// this.
		if (this.dailyMissionProgressing.completed == true) {
			return;		// no need to prompt laggy update.
		}
		
		this.completed = true;
		this.dailyMissionProgressing.completed = true;
		
		// With no stage, enemies and loot are cleared and HP is refilled unless the character is
		// dying.
		if (StageManager.instance == null) {
			// mission completed after character dead.
			MonsterLiteAI.KillAllMonsters(false, false, false);
			ObjectsGenerator.DespawnAll("Loots");
			if (!MainCharacter.bc.isDying)
				MainCharacter.bc.hp = MainCharacter.bc.hpMax;
		}
		
		// The dialog is the fallback when the mission UI is hidden. The round flag is set only
		// when the confetti plays.
		if (!this.DoFancyAnimation("MISSION COMPLETED!")) {
			UIConfirm.Show(UIConfirm.Type.Normal, StringHelper.Localize("Daily Mission Completed"), StringHelper.Localize("You have completed following mission: {0}", StringHelper.Localize(this.description)), 0, -1);
		}
		else {
			DailyMissionManager.isDailyMissionCompleteInThisRound = true;
		}
		
		this.completed = true;
		this.dailyMissionProgressing.completed = true;
		
		GameAnalytics.CompleteDailyMissionEvent(this.dailyMissionProgressing.missionType, this.dailyMissionProgressing.isGlobal, this.dailyMissionProgressing.missionObject, this.dailyMissionProgressing.difficulty);
		DailyMissionManager.RecordMissionsStateToServer();
		UIFrontpage.ToggleDailyMissionButtonNew(true); 		// add highlight to all daily mission.
	}
	
	/// <summary>
	/// Daily Mission Animation when completed. Returns true if success.
	/// </summary>
	/// <returns>
	/// The fancy animation.
	/// </returns>
	/// <param name='eggConfettiString'>
	/// Egg confetti string.
	/// </param>
	protected override bool DoFancyAnimation(string eggConfettiString = "Daily Mission Completed!")
	{
		if (!UIMissionController.isShown)
			return false;
		UIGamePlay.DoEggConfettiAnimation(eggConfettiString);
		return true;
	}
	
	/// <summary>
	/// Get Description or completed brief, just to make C# version of get; set;
	/// </summary>
	/// <param name='numStr'>
	/// If completed show Completed percentage, else show difficulty
	/// </param>
	public override string GetDescriptionOrCompletedBrief(string numStr)
	{
		return StringHelper.Localize(this.dailyMissionProgressing.isGlobal?
				StringHelper.Localize("{0} {1} {2} in total") : StringHelper.Localize("{0} {1} {2}"),
				StringHelper.Localize(this.dailyMissionProgressing.missionType), numStr, StringHelper.LocalizePlural(this.dailyMissionProgressing.missionObject , this.dailyMissionProgressing.difficulty));
	}
}
