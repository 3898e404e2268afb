/*
 * Completes a daily mission when the tens digit of a reported score falls in a range parsed from
 * the difficulty string. GetCriticalNumber fills the bounds criticalLess and criticalGreater,
 * which stay -1 until parsed, and DoMission passes each number to CheckScoreLastNumber.
 */
using UnityEngine;

public class ScoreLastTwoNumber_Daily : DailyMissionHandler {
	private int criticalLess = -1;
	private int criticalGreater = -1;
	
	protected override void Init() {
		// base.Init() sets isGlobal from dailyMissionProgressing for this mission.
		base.Init();
		myKeyword = MissionExcuteKeyword.ScoreLastNumber;
		
		if ((criticalLess == -1) || (criticalGreater == -1))
			GetCriticalNumber();
	}
	
	public override string GetDescriptionOrCompletedBrief(string numStr) {
		if ((criticalLess == -1) || (criticalGreater == -1))
			GetCriticalNumber();
		
		return StringHelper.Localize("Last 2 digits of final score are within {0}0 to {1}0", "" + criticalLess, "" + criticalGreater);
	}
	
	private void GetCriticalNumber()
	{
		// A missing or short string is only logged, and parsing still runs on it.
		if ((dailyMissionProgressing.difficultyStr == null) || (dailyMissionProgressing.difficultyStr.Length < 2))
			Debug.LogWarning("Daily mission ScoreLastNumber_Daily doesn't get proper string difficulty.");
		
		string[] data = CSVHelper.GetStringArrayBy(dailyMissionProgressing.difficultyStr, ",");
		if ((data != null) && (data.Length == 1)) {
			// One condition is a sign and one digit: '>4' gives 5 to 9, '<4' gives 0 to 3, and
			// '=4' gives 4 to 4.
			if ((data[0].Length >= 2) && char.IsDigit(data[0][1])) {
				string digitStr = string.Empty;		// '4' for example
				digitStr += data[0][1];
				
				if (data[0][0] == '>') {
					criticalGreater = 9;
					criticalLess = int.Parse(digitStr) + 1;		// '40' for example.
				}
				else if (data[0][0] == '<') {
					criticalLess = 0;
					criticalGreater = int.Parse(digitStr) - 1;
				}
				else if (data[0][0] == '=') {
					criticalLess = int.Parse(digitStr);
					criticalGreater = criticalLess;
				}
			}
			else {
				Debug.LogWarning("ScoreLastNumber Daily mission: Can't get proper comparing sign: '<' or '>'.");
			}
		}
		else if ((data != null) && (data.Length == 2)) {
			// 7000 < x < 7090 example
			
			if ((data[0].Length >= 2) && char.IsDigit(data[0][1]) && (data[1].Length >= 2) && char.IsDigit(data[1][1])) {
				string digitStr1 = string.Empty;		// '4' for example
				string digitStr2 = string.Empty;
				digitStr1 += data[0][1];
				digitStr2 += data[1][1];
				
				if ((data[0][0] == data[1][0])) {
					Debug.LogWarning("ScoreLastNumber Daily mission: Find two same comparing sign.");
				}
				if ((data[0][0] == '=') || (data[1][0] == '=')) {
					Debug.LogWarning("ScoreLastNumber Daily mission: '=' is not supposed be here.");
				}
				
				if (data[0][0] == '>') {
					criticalLess = int.Parse(digitStr1) + 1;		// '40' for example.
				}
				else if (data[0][0] == '<') {
					criticalGreater = int.Parse(digitStr1) - 1;
				}
				
				if (data[1][0] == '>') {
					criticalLess = int.Parse(digitStr2) + 1;		// '40' for example.
				}
				else if (data[1][0] == '<') {
					criticalGreater = int.Parse(digitStr2) - 1;
				}
			}
			else {
				Debug.LogWarning("ScoreLastNumber Daily mission: Can't get proper criticals");
			}
		}
		
		// Reversed bounds are only logged and kept, so no digit can pass the range test.
		if (criticalLess > criticalGreater) {
			Debug.LogWarning("ScoreLastNumber Daily mission: criticalLess should not be greater than criticalGreater.");
		}
	}
	
	private void CheckScoreLastNumber(int number) {
		// A score of zero, the default of DoMission, never completes.
		if (number == 0)
			return;
		int digit = -1;
		string str = number.ToString();
		string digitStr = string.Empty;
		// Takes the second digit from the right, or 0 for one-digit scores: 7345 gives 4, and 8
		// gives 0.
		digitStr += (str.Length >= 2) ? str[str.Length - 2] : '0';
		digit = CSVHelper.GetInt(digitStr);
		
		// With bounds 3 to 6, a digit of 5 completes; equal bounds, as from '=4', complete only on
		// that exact digit.
		if (criticalLess != criticalGreater) {
			if ((digit >= criticalLess) && (digit <= criticalGreater))
				MissionComplete();
		}
		else {
			if (digit == criticalLess) {
				MissionComplete();
			}
		}
	}
	
	public override void DoMission(MissionExcuteKeyword key, int number = 0) {
		base.DoMission(key, number);
		CheckScoreLastNumber(number);
	}
	
	
}
