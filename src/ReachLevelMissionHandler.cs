/*
 * Tracks a level mission by setting progress to the level passed in, so progress follows the
 * latest level rather than a sum.
 */
using UnityEngine;

public class ReachLevelMissionHandler : MissionHandler
{
	/* 
	 * Level missions (display as : Reach Level ( ).
	 * view LevelUpAnimation.cs.
	 */
	protected override void Init()
	{
		
	}

	public override string GetDescriptionOrCompletedBrief( string numStr)
	{
		return StringHelper.Localize("Reach level {0}", numStr);
	}
	
	public override void DoMission(MissionExcuteKeyword key, int level)
	{
		progress = level;
		UpdateProgressText();
		CheckCompleted();
	}
}
