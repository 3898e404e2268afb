using UnityEngine;
using System;

/// <summary>
/// Mainly use CSV's low, mid, high requirements. Below are the possible requirements you saw.
/// However, please note that this is not ALL, it's case sensitive, typos may happen, and may have some DailyMissionHandler / more cases not handled.
/// Current Mission Database: DailyMissionDatabase for database and PlayerPrefsX for storage.
/// 
/// 	Run 500 meters
/// 	slay 3 enemies
/// 	Slay 8 Enemies in a row
/// 	Jump on top of 3 enemies
/// 	Run 500 meters without getting hurt
/// 	Play lottery for 1 time
/// 	Consume 1 ticket
/// 	Scare 3 buffalos
/// 	Earn 20000 coins
/// 	1 snowman golden
/// 	200 koalas
///  
/// 	and etc.
/// </summary>
public class DailyMission
{
	/// <summary>
	/// CSV = [daily_missions_id,type,target,lowRequire,lowShopItemType,lowReward,midRequire,midShopItemType,midReward,highRequire,highShopItemType,highReward]
	/// </summary>
	public int id;
	public string type;
	public string target;
	public string lowRequire;
	public ShopItemType lowShopItemType;
	public int lowRewardId;
	public int lowRewardAmount;
	public string midRequire;
	public ShopItemType midShopItemType;
	public int midRewardId;
	public int midRewardAmount;
	public string highRequire;
	public ShopItemType highShopItemType;
	public int highRewardId;
	public int highRewardAmount;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="DailyMission"/> class via CSV.
	/// </summary>
	/// <param name='data'>
	/// CSV = [daily_missions_id,type,target,lowRequire,lowShopItemType,lowRewardAmount,midRequire,midShopItemType,midRewardAmount,highRequire,highShopItemType,highRewardAmount]
	/// </param>
	public DailyMission(string[] data)
	{
		// The columns are read in fixed order. There are no reward id columns, so the *RewardId
		// fields stay 0. A short row throws.
		int ei = 0;
		this.id = int.Parse(data[ei++]);
		this.type = data[ei++];
		this.target = data[ei++];
		// Handlers compare the target case-sensitively against capitalised literals such as
		// "Enemy", so a lowercase target never matches. An empty target throws here.
		if (char.IsUpper(this.target[0]) == false) {	// for each upper case!
			Debug.LogWarning("DailyMission \"" + this.type + "\"'s target is not in upper case, this may break the mission checking");
		}
		this.lowRequire = data[ei++];
		this.lowShopItemType = (ShopItemType)(CSVHelper.GetInt(data[ei++]));
		this.lowRewardAmount = int.Parse(data[ei++]);
		this.midRequire = data[ei++];
		this.midShopItemType = (ShopItemType)(CSVHelper.GetInt(data[ei++]));
		this.midRewardAmount = int.Parse(data[ei++]);
		this.highRequire = data[ei++];
		this.highShopItemType = (ShopItemType)(CSVHelper.GetInt(data[ei++]));
		this.highRewardAmount = int.Parse(data[ei++]);
	}
	
	/// <summary>
	/// Returns a string with a '|' at the end. Similar to Mission.
	/// </summary>
	/// <value>
	/// The a string containing database information, raw.
	/// </value>
	public string databaseChecksumRaw {
		get {
			// Twelve fields are joined with '|' plus a trailing '|'. Concatenated for every
			// mission, this forms the checksum text.
			return string.Join("|", this.playerPrefsStringArray) + "|";
		}
	}
	
	/// <summary>
	/// Simple Store and Read. Like CSV.
	/// </summary>
	/// <value>
	/// The player prefs string array.
	/// </value>
	public string[] playerPrefsStringArray {
		// The order must match the constructor, since Read feeds this array back into it.
		get { return new string[]{this.id.ToString(),
				this.type,
				this.target,
				this.lowRequire,
				((int)this.lowShopItemType).ToString(),
				this.lowRewardAmount.ToString(),
				this.midRequire,
				((int)this.midShopItemType).ToString(),
				this.midRewardAmount.ToString(),
				this.highRequire,
				((int)this.highShopItemType).ToString(),
				this.highRewardAmount.ToString()}; }
	}
	
	/// <summary>
	/// Gets the CSV data.
	/// </summary>
	/// <returns>
	/// A <see cref="System.String"/>
	/// </returns>
	public override string ToString()
	{
		return databaseChecksumRaw;
	}
}
