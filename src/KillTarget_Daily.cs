using UnityEngine;

public class KillTarget_Daily : DailyMissionHandler
{		
	public bool inARow;				// Enemies in a row, presumably reset when you don't slay anymore 

	protected override void Init() {
		base.Init();
		
		// The match is exact and case sensitive, so only the target text "Enemies in a row" turns
		// on the streak mode.
		inARow = dailyMissionProgressing.missionObject == "Enemies in a row";
		
		myKeyword = inARow ? MissionExcuteKeyword.KillTargetInRow : MissionExcuteKeyword.KillTarget;
	}
	
	public override string GetDescriptionOrCompletedBrief(string numStr) {
		string text = StringHelper.Localize("Slay {0} {1}", numStr, StringHelper.LocalizePlural(dailyMissionProgressing.missionObjectLower, dailyMissionProgressing.difficulty));
		return StringHelper.Localize(dailyMissionProgressing.isGlobalStr, text);
	}
	
	/// <summary>
	/// This clears the count only in streak mode, so a running total for plain slay missions is
	/// kept when a spree ends.
	/// </summary>
	public void MissionResetSpree()
	{
		if (inARow)
		{
			completedCount = 0;
		}
	}

	
	/// <summary>
	/// Only plain missions count here, from the kill events' target name. For streak missions this
	/// overload does nothing, and "Enemy" and "Prop" targets count every kill of that type.
	/// </summary>
	public override void DoMission(MissionExcuteKeyword key, CollideType cType, string name) {
		if (!inARow) {
			if ((dailyMissionProgressing.missionObject == "Enemy") && (cType == CollideType.Enemy))
				name = dailyMissionProgressing.missionObject;
			else if ((dailyMissionProgressing.missionObject == "Prop") && (cType == CollideType.Prop))
				name = dailyMissionProgressing.missionObject;
			
			if (dailyMissionProgressing.missionObject == name) {
				completedCount++;
				CheckCompleted();
			}
		}
	}
	
	
}
