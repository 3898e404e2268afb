/*
 * Defines value types that turn server replies, given as Hashtables keyed by snake_case names,
 * into typed records for bundles, promotions, player data, stamina, clothing, tickets, characters,
 * stage results, redeem-code rewards and login gifts. Most fields are first concatenated onto an
 * empty string, so a missing key or null value becomes an empty string before CSVHelper converts
 * it. ServerBundle and ServerPromotion can also be written to a pipe-delimited string by
 * playerPrefString and read back by a string constructor, so both sides must keep the same field
 * order. ServerStageComplete can instead be filled from local game state rather than a server
 * reply.
 */
using System;
using UnityEngine;
using System.Collections;

public struct ServerBundle
{
	public string name;
	public int version;
	public bool hasLanguage;
	
	/// <summary>
	/// A missing key yields an empty string, which is then passed to CSVHelper for version and
	/// has_language.
	/// </summary>
	public ServerBundle(Hashtable ht)
	{
		name = "" + ht["name"];
		version = CSVHelper.GetInt("" + ht["version"]);
		hasLanguage = CSVHelper.GetBool("" + ht["has_language"]);
	}
	
	/// <summary>
	/// Expects the layout written by playerPrefString: name at index 0, version at 1 and the flag
	/// at 2. Fewer than three pipe-separated parts throws IndexOutOfRangeException.
	/// </summary>
	public ServerBundle(string data)
	{
		string[] split = data.Split('|');
		name = split[0];
		version = CSVHelper.GetInt(split[1]);
		hasLanguage = CSVHelper.GetBool("" + split[2]);
	}
	
	public string playerPrefString
	{
		get
		{
			// The flag is written as "1" or "0", so a bundle named base at version 3 with language
			// data becomes "base|3|1".
			return string.Format("{0}|{1}|{2}", name, version, hasLanguage?"1":"0");
		}
	}
}

public struct ServerPromotion
{
	public int id;
	public string title;
	public string filename;
	public int width;
	public int height;
	public CurrentGameState onClickState;
	
	public ServerPromotion(Hashtable ht)
	{
		id = CSVHelper.GetInt("" + ht["id"]);
		title = "" + ht["title"];
		filename = "" + ht["filename"];
		width = CSVHelper.GetInt("" + ht["width"]);
		height = CSVHelper.GetInt("" + ht["height"]);
		// An empty or missing state falls back to enum value 0. Any other text must be a name or
		// number that Enum.Parse accepts for CurrentGameState, or it throws.
		onClickState = (CurrentGameState) (string.IsNullOrEmpty("" + ht["state"]) ? 0 : Enum.Parse(typeof(CurrentGameState), "" + ht["state"]));
	}

	/// <summary>
	/// Reads the six fields in the order playerPrefString writes them. Title and filename are taken
	/// verbatim, so neither may contain a '|' without shifting every later field.
	/// </summary>
	public ServerPromotion(string data)
	{
		string[] split = data.Split('|');
		id = CSVHelper.GetInt(split[0]);
		title = split[1];
		filename = split[2];
		width = CSVHelper.GetInt(split[3]);
		height = CSVHelper.GetInt(split[4]);
		onClickState = (CurrentGameState) (string.IsNullOrEmpty(split[5]) ? 0 : Enum.Parse(typeof(CurrentGameState), split[5]));
	}

	public string playerPrefString
	{
		get
		{
			// State 0 is written as an empty field, so the string constructor's empty check maps
			// it back to 0. For example, id 7 at 512x256 with state 0 gives
			// "7|title|file|512|256|".
			return string.Format("{0}|{1}|{2}|{3}|{4}|{5}", id, title, filename, width, height, (int) onClickState==0?"":onClickState.ToString());
		}
	}

	public override string ToString ()
	{
		var objectsToJoin = new[] {
			string.Format("id={0}", id),
			string.Format("title={0}", title),
			string.Format("filename={0}", filename),
			string.Format("width={0}", width),
			string.Format("height={0}", height),
			string.Format("onClickState={0}", onClickState)
		};

		return string.Format("[ServerPromotion: {0}]", string.Join(", ", objectsToJoin));
	}
}

public struct ServerPlayer
{
	public int id;
	public string fbID;
	public string name;
	public int coins;
	public int gems;
	public int keys;
	public int goldenKeys;
	public int magnifiers;
	public int epicHighscore;
	public int bagSize;
	public int totalPlayed;
	
	/// <summary>
	/// facebook_id and name become empty strings when absent. Every numeric field leaves a missing
	/// value to CSVHelper.GetInt.
	/// </summary>
	public ServerPlayer(Hashtable ht)
	{
		id = CSVHelper.GetInt("" + ht["id"]);
		fbID = ht["facebook_id"] == null ? string.Empty : "" + ht["facebook_id"];
		name = ht["name"] == null ? string.Empty : "" + ht["name"];
		coins = CSVHelper.GetInt("" + ht["coins"]);
		gems = CSVHelper.GetInt("" + ht["gems"]);
		keys = CSVHelper.GetInt("" + ht["keys"]);
		goldenKeys = CSVHelper.GetInt("" + ht["golden_keys"]);
		magnifiers = CSVHelper.GetInt("" + ht["magnifiers"]);
		epicHighscore = CSVHelper.GetInt("" + ht["epic_highscore"]);
		bagSize = CSVHelper.GetInt("" + ht["bag_size"]);
		// The count is read from the games_played key, not a key named after the field.
		totalPlayed = CSVHelper.GetInt("" + ht["games_played"]);;
	}
}

public struct ServerStamina
{
	public int stamina;
	public DateTime staminaTime;
	
	public ServerStamina(Hashtable ht)
	{
		stamina = CSVHelper.GetInt("" + ht["stamina"]);
		// stamina_time must be present. A missing key gives an empty string, which DateTime.Parse
		// rejects with a FormatException.
		staminaTime = DateTime.Parse("" + ht["stamina_time"]);
	}
}

public struct ServerClothes
{	
	public int id;
	
	public ServerClothes(Hashtable ht)
	{
		id = CSVHelper.GetInt("" + ht["clothings_id"]);
	}
}

public struct ServerTicket
{
    public string world;
    public int quantity;

    public ServerTicket(Hashtable ht)
    {
        world = "" + ht["world"];
        // A missing or null qty becomes 0 without calling CSVHelper.
        quantity = ht["qty"]==null ? 0 : CSVHelper.GetInt("" + ht["qty"]);
    }
}

public struct ServerCharacter
{	
	public int id;
	public int level;
	public int exp;
	public int powerupHP;
	public int powerupMP;
	public int powerupCandy;
	public int powerupMilk;

	public ServerCharacter(Hashtable ht)
	{
		id = CSVHelper.GetInt("" + ht["characters_id"]);
		level = CSVHelper.GetInt("" + ht["level"]);
		exp = CSVHelper.GetInt("" + ht["exp"]);
		powerupHP = CSVHelper.GetInt("" + ht["powerup_hp"]);
		powerupMP = CSVHelper.GetInt("" + ht["powerup_mp"]);
		powerupCandy = CSVHelper.GetInt("" + ht["powerup_candy"]);
		powerupMilk = CSVHelper.GetInt("" + ht["powerup_milk"]);
	}
}

public struct ServerClothesWeared
{
	public int headwear;
	public int handwear;
	public int eyewear;
	public int shoes;
	public int pacificier;
	public int clothes;
	public int bag;
	
	/// <summary>
	/// Each slot is -1 when its key is missing or its value is null, so -1 marks a slot with no
	/// server value, apart from any id CSVHelper returns.
	/// </summary>
	public ServerClothesWeared(Hashtable ht)
	{
		headwear = ht["headwear"] == null ? -1 : CSVHelper.GetInt("" + ht["headwear"]);
		handwear = ht["handwear"] == null ? -1 : CSVHelper.GetInt("" + ht["handwear"]);
		eyewear = ht["eyewear"] == null ? -1 : CSVHelper.GetInt("" + ht["eyewear"]);
		shoes = ht["shoes"] == null ? -1 : CSVHelper.GetInt("" + ht["shoes"]);
		pacificier = ht["pacificier"] == null ? -1 : CSVHelper.GetInt("" + ht["pacificier"]);
		clothes = ht["clothes"] == null ? -1 : CSVHelper.GetInt("" + ht["clothes"]);
		bag = ht["bag"] == null ? -1 : CSVHelper.GetInt("" + ht["bag"]);
	}

	public override string ToString ()
	{
		var objectsToJoin = new[] {
			string.Format("headwear={0}", headwear),
			string.Format("handwear={0}", handwear),
			string.Format("eyewear={0}", eyewear),
			string.Format("shoes={0}", shoes),
			string.Format("pacificier={0}", pacificier),
			string.Format("clothes={0}", clothes),
			string.Format("bag={0}", bag)
		};

		return string.Format("[ServerReturnStageComplete: {0}]", string.Join(", ", objectsToJoin));
	}
}

public struct ServerStageComplete
{
	public int coins;
	public int gems;
	public int exp;

	public bool hasReward;
	public ShopItemType rewardShopItemType;
	public int rewardId;
	public int rewardAmount;
	
	public ServerStageComplete(Hashtable ht)
	{
		coins = CSVHelper.GetInt("" + ht["coins"]);
		gems = CSVHelper.GetInt("" + ht["gems"]);
		exp = CSVHelper.GetInt("" + ht["exp"]);

		// hasReward needs all three keys to be present, even if their values are null. Each reward
		// field below checks its own key and falls back on its own: type 0, id -1, amount 0.
		hasReward = ht.ContainsKey("reward_shop_items_id") && ht.ContainsKey("reward_amount") && ht.ContainsKey("reward_id");
		rewardShopItemType = (ShopItemType) ((ht.ContainsKey("reward_shop_items_id") && ht["reward_shop_items_id"] != null) ? CSVHelper.GetInt("" + ht["reward_shop_items_id"]) : 0);
		rewardId = (ht.ContainsKey("reward_id") && ht["reward_id"] != null) ? CSVHelper.GetInt("" + ht["reward_id"]) : -1;
		rewardAmount = (ht.ContainsKey("reward_amount") && ht["reward_amount"] != null) ? CSVHelper.GetInt("" + ht["reward_amount"]) : 0;
	}

	/// <summary>
	/// Builds the result from the player's current coins and gems and from the current stage,
	/// instead of from a server reply.
	/// </summary>
	public ServerStageComplete(bool dump)
	{
		coins = MainCharacter.ss.coins;
		gems = MainCharacter.ss.gems;
		// Exp is 0 once the active character is at max level. Otherwise the base is 20 in endless
		// mode or 10 elsewhere, multiplied by BuffManager.expMultiBuff and floored: a multiplier
		// of 1.25 gives 25 in endless mode and 12 otherwise.
		if (CharacterManager.activeCharacterReachedMaxLevel) 
		{
			exp = 0;
		}
		else if (GameManager.isEndlessMode)
		{
			exp = Mathf.FloorToInt (20.0f * BuffManager.expMultiBuff);
		}
		else
		{
			exp = Mathf.FloorToInt (10.0f * BuffManager.expMultiBuff);
		}
		
		Stage mStage = StageManager.currentStage;
		// A reward is flagged only if the stage can give one and was passed this round. The reward
		// details are copied in either case.
		hasReward = mStage.canReward && mStage.isPassedThisGameRound;
		rewardShopItemType = mStage.rewardType;
		rewardId = mStage.rewardId;
		rewardAmount = mStage.rewardAmount;
	}

	public override string ToString ()
	{
		var objectsToJoin = new[] {
			string.Format("coins={0}", coins),
			string.Format("gems={0}", gems),
			string.Format("exp={0}", exp),
			string.Format("hashReward={0}", hasReward),
			string.Format("rewardShopItemType={0}", rewardShopItemType),
			string.Format("rewardID={0}", rewardId),
			string.Format("rewardAmount={0}", rewardAmount)
		};

		return string.Format("[ServerReturnStageComplete: {0}]", string.Join(", ", objectsToJoin));
	}
}

public struct ServerRedeemCodeRewards
{

	public RewardItem[] rewards;
	
	public ServerRedeemCodeRewards(Hashtable ht)
	{
		// One RewardItem is built for each Hashtable that ServerHelper.GetOrderedHashtableArray
		// returns, in the same order.
		Hashtable[] rewardArray = ServerHelper.GetOrderedHashtableArray(ht);

		rewards = new RewardItem[rewardArray.Length];
		for (int index = 0, totalRewards = rewardArray.Length; index < totalRewards; index++) 
		{
			rewards[index] = new RewardItem(rewardArray[index]);
		}
	}

	public override string ToString ()
	{
		// The reward strings are appended back to back with no separator.
		string rewardString = "";
		for(int index = 0; index < rewards.Length; index++)
		{
			rewardString += rewards[index].ToString();
		}
		var objectsToJoin = new[] {
			string.Format("{0}", rewardString)
		};

		return string.Format("[ServerRedeemCode: {0}]", string.Join(", ", objectsToJoin));
	}
}

public struct ServerLoginGiftCollected
{
	public DateTime lastDailyCollectedTime;
	public string monthlyCollectedFlag;
	public float iapTotal;
	public string iapCollectedFlag;
	
	public ServerLoginGiftCollected(Hashtable ht)
	{		
		// A missing or empty date yields new DateTime(), which is DateTime.MinValue. Otherwise the
		// text is handed to CSVHelper.GetDatTime, with that same value passed as its second
		// argument.
		lastDailyCollectedTime = string.IsNullOrEmpty(""+ht["date_last_daily_collected"]) ? new DateTime() : CSVHelper.GetDatTime("" + ht["date_last_daily_collected"], new DateTime());
		monthlyCollectedFlag = "" + ht["monthly_collected"];

		iapTotal = CSVHelper.GetFloat("" + ht["iap_total"]);
		iapCollectedFlag = "" + ht["iap_collected"];
	}

	public override string ToString ()
	{
		var objectsToJoin = new[] {
			string.Format("lastDailyCollectedDate={0}", lastDailyCollectedTime),
			string.Format("monthlyCollectedFlag={0}", monthlyCollectedFlag),
			string.Format("iapTotal={0}", iapTotal),
			string.Format("iapCollectedFlag={0}", iapCollectedFlag)
		};

		return string.Format("[ServerLoginGiftInfo: {0}]", string.Join(", ", objectsToJoin));
	}

}
