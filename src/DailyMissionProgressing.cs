using UnityEngine;
using System.Collections;

/// <summary>
/// Requires DailyMission's CSV and player progress. Sets isGlobal as well. 
/// 	"Total" : isGlobal
/// 	"One game" or "" : !isGlobal
/// </summary>
[System.Serializable]
public class DailyMissionProgressing 
{
	public DailyMission dailyMission;		// from Daily_Missions CSV
	
	// BELOW ARE INFORMATIONS CALCULATED from DailyMission (CSV) Using Difficulty
	public string missionType;
	public string missionObject;			// Same with DailyMission.target
	public int difficulty;
	public string difficultyStr;
	public ShopItemType rewardShopItemType;
	public int rewardId;
	public int rewardAmount;
	// above all 'final'
	
	public int count;
	public bool completed;
	public bool isGlobal;
	public bool rewarded;
	
	public DailyMissionProgressing(Hashtable ht, int difficulty)
	{
		this.difficulty = difficulty;
		// This runs before count is read. SetBasicInfo replaces difficulty, so the passed tier
		// only chooses the low, mid or high column.
		this.SetBasicInfo( CSVHelper.GetInt("" + ht["daily_missions_id"]) );
		
		this.count = int.Parse("" + ht["count"]);
		this.completed = CSVHelper.GetBool("" + ht["completed"]);
		this.rewarded = CSVHelper.GetBool("" + ht["rewarded"]);
		
	}
	
	public DailyMissionProgressing(string[] data, int difficulty)
	{
		this.difficulty = difficulty;
		this.SetBasicInfo( CSVHelper.GetInt(data[0]) );
		
		this.count = int.Parse(data[1]);
		this.completed = CSVHelper.GetBool(data[2]);
		this.rewarded = CSVHelper.GetBool(data[3]);
		
	}
	
	public string isGlobalStr {
		get { return (this.isGlobal? "{0} in total" : "{0} in one game"); }
	}
	
	public string missionObjectLower {
		get { return this.missionObject.ToLower(); }
	}

	private void SetBasicInfo(int id)
	{
		// This falls back to a random mission when the id is out of range.
		this.dailyMission = DailyMissionDatabase.GetDailyMissions(id);		// initialize this.dailyMission
		
		this.missionObject = dailyMission.target;
		
		// 0 is low, 1 is mid, and any other value is treated as high.
		switch(difficulty)
		{
		case 0:	
			this.difficultyStr = this.dailyMission.lowRequire;
			this.rewardShopItemType = this.dailyMission.lowShopItemType;
			this.rewardId = this.dailyMission.lowRewardId;
			this.rewardAmount = this.dailyMission.lowRewardAmount;
			break;
		case 1:
			this.difficultyStr = this.dailyMission.midRequire;
			this.rewardShopItemType = this.dailyMission.midShopItemType;
			this.rewardId = this.dailyMission.midRewardId;
			this.rewardAmount = this.dailyMission.midRewardAmount;
			break;
		case 2:
		default:	// just in case!
			this.difficultyStr = this.dailyMission.highRequire;
			this.rewardShopItemType = this.dailyMission.highShopItemType;
			this.rewardId = this.dailyMission.highRewardId;
			this.rewardAmount = this.dailyMission.highRewardAmount;
			break;
		}
		
		// A numeric requirement such as "500" becomes difficulty 500 and the string is cleared. A
		// text requirement such as ">4" keeps difficulty at -1 and the string stays.
		this.difficulty = CSVHelper.GetInt(this.difficultyStr, -1);		// try to convert to INT CSV required, if it's INT, remove string and put the number on difficulty
		if (this.difficulty != -1) {									// if success in converting to INT, remove difficulty String!
			this.difficultyStr = string.Empty;
		}
		
		// "Run(Total)" gives missionType "Run" and marks the mission as global.
		if (dailyMission.type.Contains("(Total)")) {
			this.isGlobal = true;
			this.missionType = CSVHelper.GetStringArrayBy(this.dailyMission.type, "(")[0];		// Remove the '(Total)' postfix out of the code!
		}
		else {
			this.isGlobal = false;
			this.missionType = this.dailyMission.type;
		}
	}
	
	public override string ToString() {
		return string.Format ("[DailyMissionProgressing: ID={0}, type={1}, missionObject={2}, difficulty={3}, difficultyStr={4}, rewardShopItemType={5}, rewardAmount={6}, count={7}, isGlobal={8}. completed={9}, rewarded={10}]", 
		                      this.dailyMission.id, this.missionType, this.missionObject, this.difficulty, this.difficultyStr, this.rewardShopItemType, this.rewardAmount, this.count, this.isGlobal, this.completed, this.rewarded);
	}
}
