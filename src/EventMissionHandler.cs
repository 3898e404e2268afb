/*
 * Counts a game event mission: each event whose name equals the mission object adds one to
 * progress, then refreshes the text and checks completion.
 */
using UnityEngine;

public class EventMissionHandler : MissionHandler
{
	//display : Trigger ( ).
	protected override void Init()
	{
		base.Init();
		myKeyword = MissionExcuteKeyword.GameEvent;
	}

	public override string GetDescriptionOrCompletedBrief( string numStr)
	{
		return StringHelper.Localize("Trigger {0}", StringHelper.Localize(mission.missionObject));
	}
	
	public override void DoMission(MissionExcuteKeyword key, string name)
	{
		if( mission.missionObject == name )
		{
			progress ++;
			UpdateProgressText();
			CheckCompleted();
		}
	}
}
