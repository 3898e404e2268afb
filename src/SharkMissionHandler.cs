using UnityEngine;

public class SharkMissionHandler : MissionHandler
{
	/*
	 * Shark Missions ( eated by a shark (Hovering on Shark)/saved (token received when Whale save the player)).
	 * view WhaleBehavior.cs
	 * one-shot missions (display as : Eaten by a shark ( ) time(s).)
	 */
	private bool saved;

	protected override void Init()
	{
	}
	
	public override string GetDescriptionOrCompletedBrief( string numStr)
	{
		return StringHelper.Localize("{0} by a Shark {1} {2}", StringHelper.Localize(mission.missionObject), numStr, StringHelper.LocalizePlural("time", mission.difficulty));
	}
	
	void Awake()
	{
		// This reads mission in Awake, so mission must already be assigned by the time Awake runs.
		saved = (mission.missionObject == "Save");
	}
	
	public override void DoMission(MissionExcuteKeyword key, string name)
	{
		base.DoMission(key, name);
		// With a "Save" target, any name other than "SharkEaten" counts as a save.
		if(name == "SharkEaten")
		{
			if(!saved)
			{
				progress ++;
				UpdateProgressText();
				CheckCompleted();
			}
				
		}
		else
		{
			if( saved )
			{
				progress ++;
				UpdateProgressText();
				CheckCompleted();
			}
		}
	}
}
