/*
 * Counts jump-kill mission progress from collision reports, adding one per matching hit and then
 * checking completion.
 */
using UnityEngine;

public class JumpKillMissionHandler : MissionHandler
{
	/* 
	 * display : jump over ( ) enemies.
	 * view EnemyJumpMissionCollider.cs.
	 */

	protected override void Init()
	{
		base.Init();
		myKeyword = MissionExcuteKeyword.JumpCounter;
	}

	public override string GetDescriptionOrCompletedBrief( string numStr)
	{
		return StringHelper.Localize("Jump on top of {0} {1}", numStr, StringHelper.LocalizePlural( mission.missionObject.ToLower() , mission.difficulty));
	}

	public override void DoMission(MissionExcuteKeyword key, CollideType cType, string name)
	{
		// An Enemy object matches any enemy hit, Chick and Cow need their word in the hit name,
		// Bullet matches bullet hits, and any hit whose name equals the object also counts.
		if(
				(cType == CollideType.Enemy &&           (mission.missionObject == "Enemy" ||
															   (mission.missionObject == "Chick" && name.Contains("Chick") ) ||
															   (mission.missionObject == "Cow" && name.Contains("Cow"))))
				||
				(cType == CollideType.Bullet && mission.missionObject == "Bullet") || name == mission.missionObject
		  )
		{
			progress ++;
			UpdateProgressText();
			CheckCompleted();
		}
	}
}
