/*
 * Counts love-letter deliveries: a game event whose name equals the mission object adds one to
 * progress.
 */
using UnityEngine;

public class LoveLetterMissionHandler : MissionHandler
{
	//display : deliver ( ) love letter).
	//view DeliverLetterMissionCollider.cs
	protected override void Init()
	{
		base.Init();
		myKeyword = MissionExcuteKeyword.GameEvent;
	}

	public override string GetDescriptionOrCompletedBrief( string numStr)
	{
		// The letter noun is pluralized by the mission difficulty, not by the number shown.
		return StringHelper.Localize("Deliver {0} {1} to Koala", numStr, StringHelper.LocalizePlural("Love Letter", mission.difficulty));
	}
	
	public override void DoMission(MissionExcuteKeyword key, string name)
	{
		if(mission.missionObject == name)
		{
			progress ++;
			UpdateProgressText();
			CheckCompleted();
		}
	}
}
