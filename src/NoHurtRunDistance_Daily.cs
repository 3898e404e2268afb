/*
 * Runs the daily distance logic of RunDistance_Daily under its own keyword, and resets progress
 * whenever the character gets hurt.
 */
using UnityEngine;

public class NoHurtRunDistance_Daily : RunDistance_Daily {

	protected override void Init() {
		base.Init();
		
		// check RunDistance_Daily
		myKeyword = MissionExcuteKeyword.NoHurtRundistance;
		myResetKeyword = MissionResetKeyword.GetHurt;
	}
	
	public override string GetDescriptionOrCompletedBrief(string numStr) {
		return StringHelper.Localize("Run {0} meters without getting hurt", numStr);
	}
}
