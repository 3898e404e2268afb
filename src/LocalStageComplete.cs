/*
 * Snapshots the outcome of the current stage run (ids, earned coins and gems, scaled exp, mission,
 * star and reward data) into a struct saved as a thirteen-field pipe-separated string, hashed via
 * checksumRaw and sent as URL query fragments. The bool constructor gathers the values from
 * StageManager, CharacterManager, MainCharacter and BuffManager; the string constructor restores
 * them from the saved form once CheckDataValid confirms enough fields.
 */
using System;
using UnityEngine;

public struct LocalStageComplete
{
	public LocalStageComplete(string data)
	{
		string[] ss = data.Split(new char[] {'|'});
		int idx = 0;
		this.stageId = CSVHelper.GetInt(ss[idx++], 0);
		this.characterId = CSVHelper.GetInt(ss[idx++], 0);
		this.coins = CSVHelper.GetInt(ss[idx++], 0);
		this.gems = CSVHelper.GetInt(ss[idx++], 0);
		this.exp = CSVHelper.GetInt(ss[idx++], 0);
		this.completedMissionsStr = ss[idx++];
		this.starCount = CSVHelper.GetInt(ss[idx++], 0);
		this.passedStr = ss[idx++];
		// playerPrefs writes "1" or an empty field here, so only "1" restores true.
		this.hasReward = (ss[idx++] == "1");
		// This field uses int.Parse, so a non-numeric value throws FormatException instead of
		// defaulting like its neighbours.
		this.rewardShopItemType = (ShopItemType) int.Parse(ss[idx++]);
		this.rewardId = CSVHelper.GetInt(ss[idx++], 0);
		this.rewardAmount = CSVHelper.GetInt(ss[idx++], 0);
		this.dateCreated = ss[idx++];
	}
	
	public LocalStageComplete(bool dump)
	{
		Stage s = StageManager.currentStage;
		this.stageId = s.serverId;
		this.characterId = CharacterManager.activeCharacterId;
		this.coins = MainCharacter.ss.coins;
		this.gems = MainCharacter.ss.gems;
		// Stored as ten times the multiplier, floored, e.g. a 1.25 buff gives 12.
		this.exp = Mathf.FloorToInt(BuffManager.expMultiBuff*10);
		this.completedMissionsStr = s.isMissionCompleted?"1":"0";
		this.starCount = s.starCount;
		// Concatenating a bool yields "True" or "False", which is the text saved and sent as
		// passed.
		this.passedStr = "" + s.isPassedThisGameRound;
		this.hasReward = s.canReward && s.isPassedThisGameRound;
		this.rewardShopItemType = s.rewardType;
		this.rewardId = s.rewardId;
		this.rewardAmount = s.rewardAmount;
		this.dateCreated = ServerManager.serverTime.ToString("yyyy-MM-dd HH:mm:ss");
	}
	
	public static bool CheckDataValid(string data)
	{
		string[] ss = data.Split(new char[] {'|'});
		return (ss.Length >= 13);
	}
	
	public override string ToString()
	{
		return System.String.Format("[LocalStageComplete: stageId={0}, characterId={1}, coins={2}, gems={3}, exp={4}, passed={5}, hashReward={6}, rewardShopItemType={7}, rewardID={8}, rewardAmount={9}, dateCreated={10}]", stageId, characterId, coins, gems, exp, passedStr, hasReward, rewardShopItemType, rewardId, rewardAmount, dateCreated);
	}
	
	public string playerPrefs
	{
		get
		{
			return string.Empty + stageId +'|'+ characterId +'|'+ coins +'|'+ gems +'|'+ exp +'|'+ completedMissionsStr+'|'+ starCount +'|'+ passedStr +'|'+ (hasReward?"1":string.Empty) +'|'+ (int)rewardShopItemType +'|'+ rewardId +'|'+ rewardAmount +'|'+ dateCreated;
		}
	}
	
	public string checksumRaw
	{
		get
		{
			// Leaves out missions, stars and date, and appends the three reward fields only when a
			// reward exists, so with no reward the string ends at passedStr.
			return string.Empty + stageId + characterId + coins + gems + exp + passedStr + (hasReward?(string.Empty+(int)rewardShopItemType+rewardId+rewardAmount):string.Empty);
		}
	}
	
	public string url
	{
		get
		{
			// Without a reward the three reward keys are still sent, each with an empty value.
			return "&stages_id[]=" + stageId +"&characters_id[]="+ characterId +"&coins[]="+ coins +"&gems[]="+ gems +"&exp[]="+ exp +"&completed_missions[]="+completedMissionsStr+"&stars[]="+ starCount +"&passed[]="+ passedStr +"&reward_shop_items_id[]="+ (hasReward?string.Empty+(int)rewardShopItemType:string.Empty) +"&reward_id[]="+ (hasReward?(string.Empty+rewardId):string.Empty) +"&reward_amount[]="+ (hasReward?(string.Empty+rewardAmount):string.Empty) +"&date_created[]="+ WWW.EscapeURL(dateCreated);
		}
	}
	
	/// <summary>
	/// Field order in the saved string follows this declaration order, which the string constructor
	/// and the thirteen-field check in CheckDataValid rely on.
	/// </summary>
	int stageId;
	int characterId;
	int coins;
	int gems;
	int exp;
	string completedMissionsStr;
	int starCount;
	string passedStr;
	bool hasReward;
	ShopItemType rewardShopItemType;
	int rewardId;
	int rewardAmount;
	string dateCreated;
}
