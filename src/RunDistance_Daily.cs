/*
 * Turns the character's distance during play into daily run mission progress. Init stores the
 * saved count as a base for global missions, FixedUpdate measures distance from a start mark and
 * writes the count, and a matching reset keyword restarts the count and moves the mark.
 */
using UnityEngine;

public class RunDistance_Daily : DailyMissionHandler {
	
	public int totalDist;		// supposedly, "daily Run distance 1000 meters" and if you already had run 500 meters. This field would be set to 500.
	
	protected int initPos;
	private int lastPos;
	
	protected override void Init() {
		base.Init();
		
		myKeyword = MissionExcuteKeyword.RunDistance;
		// A global mission keeps earlier runs: with 500 saved, 300 meters in this run gives 800.
		if (isGlobal) // "Run distance for global version"
			totalDist = completedCount;
	}
	
	public override string GetDescriptionOrCompletedBrief(string numStr) {
		string text = StringHelper.Localize("Run {0} meters", numStr);
		return StringHelper.Localize(dailyMissionProgressing.isGlobalStr, text);
	}

	protected void FixedUpdate() {
		
		if (GameState.state != CurrentGameState.Game)
			return;
		
		if (completedCount >= dailyMissionProgressing.difficulty)
			return;
		
		// While the dad speech shows, the start mark follows the character, so that distance is
		// not counted.
		if (DadSpeech.isDadOn) {
			initPos = MainCharacter.ss.distance;
			return;
		}
		
		int currentPos = MainCharacter.ss.distance;
		// Skips frames where the distance has not changed since the last write.
		if (lastPos == currentPos)
			return;
		lastPos = currentPos;
		
		int runDistance = currentPos - initPos;
		
		if (runDistance <= 0)
			return;
		
		if ((MainCharacter.bc._characterState == CharacterState.Dead) || (MainCharacter.bc._characterState == CharacterState.Dying) || (MainCharacter.bc._characterState == CharacterState.Stunned))
			return;
		
		if (dailyMissionProgressing.isGlobal) /// Mission is run distance for global version 
			completedCount = runDistance + totalDist;
		else
			completedCount = runDistance;
		
		CheckCompleted();
	}
	
	public override void ResetMissionPrograss(MissionResetKeyword resetKey) {
		base.ResetMissionPrograss(resetKey);
		
		if ((myResetKeyword == MissionResetKeyword.NONE) || (resetKey != myResetKeyword))
			return;
		
		ResetCompletedCount();
	}
	
	public override void ResetCompletedCount()
	{
		base.ResetCompletedCount();
		
		initPos = MainCharacter.ss.distance;
	}
}
