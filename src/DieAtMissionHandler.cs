/*
 * Completes a die-distance mission when the distance at the call lies within a dash-separated
 * range from the mission object.
 */
using UnityEngine;

public class DieAtMissionHandler : MissionHandler
{
	//display : die between ()
	protected override void Init()
	{
		myKeyword = MissionExcuteKeyword.DieDistance;
	}

	public override string GetDescriptionOrCompletedBrief( string numStr)
	{
		return StringHelper.Localize("Die between {0} meters", numStr);
	}
	
	protected void FixedUpdate()
	{
		progress = MainCharacter.ss.distance;
		UpdateProgressText();
	}
	
	public override void DoMission(MissionExcuteKeyword key)
	{
		int distance = MainCharacter.ss.distance;
		
		// For 300-500, a distance of 300, 400 or 500 completes, since both ends are inclusive.
		string[] dist = mission.missionObject.Split(char.Parse("-"));
		
		int dist1 = int.Parse(dist[0]);
		int dist2 = int.Parse(dist[1]);
		
		if( distance >= dist1 && distance <= dist2 )
			MissionComplete();
	}
}
