using UnityEngine;

public class ScoreMissionHandler : MissionHandler
{
	/*
	 * Score missions (display as : Reach /  Score ( ) pts.)
	 */
	protected override void Init()
	{
		base.Init();
	}

	void Awake()
	{
		// The progress display is turned off for score missions. Each call adds val to the total.
		showProgress = false;
	}
	
	public override void DoMission(MissionExcuteKeyword key, int val)
	{
		progress += val;
		UpdateProgressText();
		CheckCompleted();
	}
}
