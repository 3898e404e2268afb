/*
 * Counts lottery plays for a daily mission: each DoMission call adds one to the saved count,
 * checks completion and records mission state to the server, whether or not the mission completed.
 */
using UnityEngine;

public class PlayLottery_Daily : DailyMissionHandler {
	
	protected override void Init() {
		base.Init();
		
		myKeyword = MissionExcuteKeyword.PlayLottery;
	}
	
	public override string GetDescriptionOrCompletedBrief(string numStr) {
		string text = StringHelper.Localize("Play lottery for {0} {1}", numStr, StringHelper.LocalizePlural("time", dailyMissionProgressing.difficulty));
		return StringHelper.Localize(dailyMissionProgressing.isGlobalStr, text);
	}

	public override void DoMission(MissionExcuteKeyword key) {
		base.DoMission(key);
		completedCount++;
		CheckCompleted();
		DailyMissionManager.RecordMissionsStateToServer();
	}

}
