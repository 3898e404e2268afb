/*
 * A run-distance mission whose DoMission and ResetNoKillDistance both move the start mark to the
 * current distance.
 */
using UnityEngine;

public class NoKillMissionHandler : RunDistanceMissionHandler
{
	protected override void Init()
	{
		base.Init();
	}

	public void ResetNoKillDistance()
	{
		initPos = MainCharacter.ss.distance;
	}
	
	public override void DoMission(MissionExcuteKeyword key)
	{
		initPos = MainCharacter.ss.distance;
	}
}
