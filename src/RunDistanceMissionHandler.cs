/*
 * Sets run mission progress to the character's distance on each physics step while the character
 * is not dead, then checks completion.
 */
using UnityEngine;

public class RunDistanceMissionHandler : MissionHandler
{
	/*
	 * Run mission RunDistanceMissionHandler(display as : Run ( ) meters.)
	 */
	protected int initPos;
	
	public override string GetDescriptionOrCompletedBrief( string numStr)
	{
		return StringHelper.Localize("Run {0} meters", numStr);
	}

	protected void FixedUpdate()
	{
		if( MainCharacter.bc._characterState != CharacterState.Dead )
		{
			progress = MainCharacter.ss.distance;
			UpdateProgressText();
			CheckCompleted();
		}
	}
}
