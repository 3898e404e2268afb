/*
 * Forwards gameplay, economy and purchase events to the Umeng analytics SDK through static methods
 * that the rest of the game calls directly. Each static method first checks ServerManager.isHack
 * and returns without sending anything when it is set. Otherwise it calls GA with an item name,
 * amount and price, calls Analytics.Event with a string dictionary and an optional integer value,
 * or does both. Most gem-priced purchases go through GA.Buy, coin-priced ones go through GA.Use on
 * "Coin" followed by GA.Bonus of the item, and the IAPBuy methods go through GA.Pay with one fixed
 * pay source. Awake publishes the scene instance so the stage, tutorial and death methods can read
 * debugMode, and Start opens the session with a fixed channel.
 */
using UnityEngine;
using System.Collections.Generic;
using Umeng;

/// <summary>
/// Must sit on a scene object, so that Awake assigns instance before any static method that reads
/// instance.debugMode runs.
/// </summary>
public class GameAnalytics : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake and read only for debugMode; if several components exist, the last one to
	/// wake wins.
	/// </summary>
	public static GameAnalytics instance;
	/// <summary>
	/// When true, the stage, tutorial and death methods write a Debug.Log line before sending.
	/// </summary>
	public bool debugMode = false;

    /// <summary>
    /// Passed to every GA.Pay call in the IAPBuy methods; it is a single constant, so every
    /// real-money payment carries the same source.
    /// </summary>
    private static GA.PaySource myPaySource
    {
        get { 
			return GA.PaySource.电信;
		}
    }

    /// <summary>
    /// Channel id handed to Analytics.StartWithAppKeyAndChannelId in Start.
    /// </summary>
    private static string myChannel
    {
        get
        {
            return "EGame";
        }
    }

	/// <summary>
	/// Awake runs before any Start in the same scene load, so other components can call the static
	/// methods from their own Start.
	/// </summary>
	void Awake()
	{
		instance = this;
	}

    void Start(){
        // With isHack set, the session is not started; the SDK gets onPause and onKillProcess
        // instead, and every static method below also returns early.
        if(ServerManager.isHack){
            Analytics.onPause();
            Analytics.onKillProcess();
        } else {
            string myAppID = "YOUR_UMENG_APP_KEY";
            // The online config update and the log setting follow the start call, which takes the
            // app key and the channel from myChannel.
            Analytics.StartWithAppKeyAndChannelId(myAppID, myChannel);
            Analytics.UpdateOnlineConfig();
            Analytics.SetLogEnabled(false);
        }
    }

    /// <summary>
    /// Runs whether or not isHack is set, unlike the other calls here.
    /// </summary>
    void OnApplicationQuit()
    {
        Analytics.onKillProcess();
    }

    /// <summary>
    /// Uses the state's enum name as the page name, and PageEnd sends the same ToString name for
    /// the matching end.
    /// </summary>
    public static void PageBegin(CurrentGameState state)
    {
        if(ServerManager.isHack){
            return;
        }
        Analytics.PageBegin(state.ToString());
    }

    public static void PageEnd(CurrentGameState state)
    {
        if(ServerManager.isHack){
            return;
        }
        Analytics.PageEnd(state.ToString());
    }

    /// <summary>
    /// Unlike the loot variants, this sends the bonus even when gainCoins is zero or negative.
    /// </summary>
    public static void BonusCoinStart(int gainCoins)
    {
        if(ServerManager.isHack){
            return;
        }
        GA.Bonus("Coin", gainCoins, 0, GA.BonusSource.玩家赠送);
    }

    public static void BonusCoinLoot(int gainCoins)
    {
        if(ServerManager.isHack){
            return;
        }
        // Zero or negative gains are dropped, so a pickup worth nothing sends no record.
        if (gainCoins <= 0) return;
        GA.Bonus("Coin", gainCoins, 0, GA.BonusSource.玩家赠送);
    }

    public static void BonusGemLoot(int gainGems)
    {
        if(ServerManager.isHack){
            return;
        }
        if (gainGems <= 0) return;
        // Gem bonuses use the two-argument GA.Bonus overload with no item name, while coin bonuses
        // name "Coin" and pass 0 as the price.
        GA.Bonus(gainGems, GA.BonusSource.玩家赠送);
    }

    public static void BonusCoinSellCard(int gainCoins)
    {
        if(ServerManager.isHack){
            return;
        }
        if (gainCoins <= 0) return;
        GA.Bonus("Coin", gainCoins, 0, GA.BonusSource.玩家赠送);
    }

    /// <summary>
    /// There is no amount check here, so a zero grant is still sent.
    /// </summary>
    public static void BonusGemStart(int gainGems)
    {
        if(ServerManager.isHack){
            return;
        }
        GA.Bonus(gainGems, GA.BonusSource.玩家赠送);
    }

    /// <summary>
    /// Sends prizeAmount through the gem-style overload whatever ri.prizeType is; only the monthly
    /// gift branches on the type.
    /// </summary>
    public static void BonusLoginGiftDaily(RewardItem ri)
    {
        if(ServerManager.isHack){
            return;
        }
        GA.Bonus(ri.prizeAmount, GA.BonusSource.Source2);
    }

    public static void BonusLoginGiftMonthly(RewardItem ri)
    {
        if(ServerManager.isHack){
            return;
        }
        // Gems use the Source3 overload; any other prize type is named by
        // CoinsGemsManager.GetShopItemTypeString and sent with price 0.
        if(ri.prizeType==ShopItemType.Gem){
            GA.Bonus(ri.prizeAmount, GA.BonusSource.Source3);
        } else {
			GA.Bonus(CoinsGemsManager.GetShopItemTypeString(ri.prizeType), ri.prizeAmount, 0, GA.BonusSource.玩家赠送);
		}
    }

    public static void BonusLoginGiftIAP(RewardItem ri)
    {
        if(ServerManager.isHack){
            return;
        }
        GA.Bonus(ri.prizeAmount, GA.BonusSource.Source4);
    }

    /// <summary>
    /// Gem rewards are tagged Source5; other types go out under their shop item string with 玩家赠送.
    /// </summary>
    public static void BonusDailyMission(ShopItemType type, int amount, int targetId)
    {
        if(ServerManager.isHack){
            return;
        }
        if(type==ShopItemType.Gem){
            GA.Bonus(amount, GA.BonusSource.Source5);
        } else {
			GA.Bonus(CoinsGemsManager.GetShopItemTypeString(type), amount, 0, GA.BonusSource.玩家赠送);
		}
    }

    /// <summary>
    /// Same split as BonusDailyMission, but gem rewards are tagged Source6.
    /// </summary>
    public static void BonusLottery(ShopItemType type, int amount, int targetId)
    {
        if(ServerManager.isHack){
            return;
        }
        if(type==ShopItemType.Gem){
           GA.Bonus(amount, GA.BonusSource.Source6);
         } else {
			GA.Bonus(CoinsGemsManager.GetShopItemTypeString(type), amount, 0, GA.BonusSource.玩家赠送);
		}
    }

    /// <summary>
    /// First records the gem reward, then a Medal_Collect event. The event carries the name and
    /// nextRewardRank as text and numGemsReward as its value; for example, rank 3 and 20 gems send
    /// rank "3" and value 20.
    /// </summary>
    public static void BonusMedal(Medal medal)
    {
        if(ServerManager.isHack){
            return;
        }
        GA.Bonus(medal.numGemsReward, GA.BonusSource.Source7);
        Dictionary<string,string> myParams = new Dictionary<string,string>();
        myParams["name"] = medal.name;
        myParams["rank"] = "" + medal.nextRewardRank;
        Analytics.Event("Medal_Collect", myParams, medal.numGemsReward);
    }

    public static void BonusCoinTutorial(int gainCoins)
    {
        if(ServerManager.isHack){
            return;
        }
        if (gainCoins <= 0) return;
        GA.Bonus("Coin", gainCoins, 0, GA.BonusSource.玩家赠送);
    }

    public static void BonusCoinMinion(int gainCoins)
    {
        if(ServerManager.isHack){
            return;
        }
        if (gainCoins <= 0) return;
        GA.Bonus("Coin", gainCoins, 0, GA.BonusSource.玩家赠送);
    }

    public static void BonusGemMinion(int gainGems)
    {
        if(ServerManager.isHack){
            return;
        }
        if (gainGems <= 0) return;
        GA.Bonus(gainGems, GA.BonusSource.Source9);
    }

    /// <summary>
    /// Always records a single card, with Source9, the same source as the minion gem bonuses.
    /// </summary>
    public static void BonusCardMinion()
    {
        if(ServerManager.isHack){
            return;
        }
        GA.Bonus("Card", 1, 0, GA.BonusSource.Source9);
    }

    /// <summary>
    /// Treasure coin and gem bonuses both use Source10, after dropping non-positive amounts.
    /// </summary>
    public static void BonusCoinTreasure(int gainCoins)
    {
        if(ServerManager.isHack){
            return;
        }
        if (gainCoins <= 0) return;
        GA.Bonus("Coin", gainCoins, 0, GA.BonusSource.Source10);
    }

    public static void BonusGemTreasure(int gainGems)
    {
        if(ServerManager.isHack){
            return;
        }
        if (gainGems <= 0) return;
        GA.Bonus(gainGems, GA.BonusSource.Source10);
    }

	/// <summary>
	/// Reads StageManager.currentStage, so a stage must be set; its serverId string is the level
	/// name that CompleteStageEvent and FailStageEvent also use.
	/// </summary>
	public static void StartStageEvent(){
        if(ServerManager.isHack){
            return;
        }
		// Awake must already have assigned instance, since debugMode is read through it.
		if(instance.debugMode) Debug.Log("GameAnalytics:StartStageEvent");
        GA.StartLevel("" + StageManager.currentStage.serverId);
	}

	public static void CompleteStageEvent(){
        if(ServerManager.isHack){
            return;
        }
		if(instance.debugMode) Debug.Log("GameAnalytics:CompleteStageEvent");
        GA.FinishLevel("" + StageManager.currentStage.serverId);
		Dictionary<string,string> myParams = new Dictionary<string, string>();
		Stage myStage = StageManager.currentStage;
		myParams["stages"] = "" + myStage.serverId;
		myParams["arrived_school"] = (myStage.isPassedThisGameRound ? "1" : "0");
		myParams["completed_missions"] = (myStage.isMissionCompleted ? "1" : "0");
		myParams["stars"] = "" + myStage.starCount;
		// passed is "1" only when the stage was arrived at and its mission completed; arriving
		// with the mission unfinished gives arrived_school "1" but passed "0".
		myParams["passed"] = (myStage.isPassedThisGameRound && myStage.isMissionCompleted ? "1" : "0");
		// Score, coins and gems are read from MainCharacter.ss at the moment of the call.
		myParams["score"] = "" + MainCharacter.ss.score;
        myParams["coins"] = "" + MainCharacter.ss.coins;
        myParams["gems"] = "" + MainCharacter.ss.gems;
		Analytics.Event("Stage_Finish", myParams);
	}
	
	/// <summary>
	/// Even in endless mode the level is failed under currentStage.serverId, so currentStage must
	/// be set there too.
	/// </summary>
	public static void FailStageEvent(){
        if(ServerManager.isHack){
            return;
        }
		if(instance.debugMode) Debug.Log("GameAnalytics:FailStageEvent");
        GA.FailLevel("" + StageManager.currentStage.serverId);
		Dictionary<string,string> myParams = new Dictionary<string, string>();
		myParams["stages"] = "" + StageManager.currentStage.serverId;
		myParams["score"] = "" + MainCharacter.ss.score;
        myParams["coins"] = "" + MainCharacter.ss.coins;
        myParams["gems"] = "" + MainCharacter.ss.gems;
        // Endless runs send only the stage id, score, coins and gems under Endless_Finish. Stage
        // runs add the same flags CompleteStageEvent sends and reuse the Stage_Finish name.
        if(GameManager.isEndlessMode) { 
            Analytics.Event("Endless_Finish", myParams);
        } else { 
            Stage myStage = StageManager.currentStage;
            myParams["arrived_school"] = (myStage.isPassedThisGameRound ? "1" : "0");
            myParams["completed_missions"] = (myStage.isMissionCompleted ? "1" : "0");
            myParams["stars"] = "" + myStage.starCount;
            myParams["passed"] = (myStage.isPassedThisGameRound && myStage.isMissionCompleted ? "1" : "0");
            Analytics.Event ("Stage_Finish", myParams);
        }
	}

    public static void StartColorEvent(string color){
        if(ServerManager.isHack){
            return;
        }
        Dictionary<string,string> myParams = new Dictionary<string, string>();
        myParams["color"] = "" + color;
        Analytics.Event ("Start_Color", myParams);
    }

	/// <summary>
	/// tutId appears only in the debug log; the event is named by tutName alone, with no
	/// parameters.
	/// </summary>
	public static void FinishTutorialEvent(int tutId, string tutName){
        if(ServerManager.isHack){
            return;
        }
        if(instance.debugMode)
        {
            Debug.Log ("GameAnalytics:FinishTutorialEvent(" + tutId + "," + tutName + ")");
        }
        Analytics.Event(tutName);
	}

	public static void StartCardEvent(string itemName, int itemLevel){
        if(ServerManager.isHack){
            return;
        }
		Dictionary<string,string> myParams = new Dictionary<string, string>();
		myParams["name"] = "" + itemName;
		myParams["level"] = "" + itemLevel;
		Analytics.Event ("Start_Card", myParams);
	}
	
	public static void SkipDadSpeechEvent(){
        if(ServerManager.isHack){
            return;
        }
		// Records a fixed 50-coin spend, since no cost is passed in.
		GA.Use ("Coin", 50, 0);
		Analytics.Event ("Skip_DadSpeech");
	}
	
	public static void DieEvent(){
        if(ServerManager.isHack){
            return;
        }
		// The event value is the x position at death, rounded to the nearest integer; for example,
		// 123.6 becomes 124.
		if(instance.debugMode) Debug.Log ("GameAnalytics:DieEvent - " + Mathf.RoundToInt(MainCharacter.tf.position.x));
		Dictionary<string,string> myParams = new Dictionary<string, string>();
		myParams["character"] = "" + CharacterManager.activeCharacterName;
		myParams["level"] = "" + CharacterManager.activeCharacterLevel;
		// Stage deaths add the stage id, while endless deaths carry only the character name and
		// level.
		if(GameManager.isEndlessMode){ 
			Analytics.Event("Gameplay_Die_Endless", myParams, Mathf.RoundToInt(MainCharacter.tf.position.x));
		} else {
			myParams["stage"] = "" + StageManager.currentStage.serverId;
			Analytics.Event("Gameplay_Die_Stage", myParams, Mathf.RoundToInt(MainCharacter.tf.position.x));
		}
	}
	
	/// <summary>
	/// Mirrors DieEvent: same parameters, the same rounded x position as value, and the event name
	/// split by mode.
	/// </summary>
	public static void ReviveEvent(){
        if(ServerManager.isHack){
            return;
        }
		Dictionary<string,string> myParams = new Dictionary<string, string>();
		myParams["character"] = "" + CharacterManager.activeCharacterName;
		myParams["level"] = "" + CharacterManager.activeCharacterLevel;
		if(GameManager.isEndlessMode){ 
			Analytics.Event("Gameplay_Revive_Endless", myParams, Mathf.RoundToInt(MainCharacter.tf.position.x));
		} else {
			myParams["stage"] = "" + StageManager.currentStage.serverId;
			Analytics.Event("Gameplay_Revive_Stage", myParams, Mathf.RoundToInt(MainCharacter.tf.position.x));
		}
	}
	
	public static void BuyCoinsEvent(int gainCoins, int costGems){
        if(ServerManager.isHack){
            return;
        }
        // Multiplying by 1f makes this a float division: 30 gems for 300 coins gives a unit price
        // of 0.1, where integer division would give 0.
        GA.Buy("Coin", gainCoins, 1f * costGems/gainCoins);
		// The event value is the coins gained, not the gems spent.
		Analytics.Event("Buy_Coins", null, gainCoins);
	}
	
	public static void BuyClothingCoinsEvent(ClothingItem ci){
        if(ServerManager.isHack){
            return;
        }
        // A coin purchase is recorded as a Coin spend of costCoins plus a bonus of one Clothing
        // item.
        GA.Use("Coin", ci.costCoins, 0);
        GA.Bonus("Clothing", 1, 0, GA.BonusSource.玩家赠送);
		Dictionary<string,string> p = new Dictionary<string,string>();
		p["type"] = ci.type.ToString();
		p["name"] = ci.name;
		Analytics.Event("Buy_Clothing_Coins", p, ci.costCoins);
	}
	
	public static void BuyClothingGemsEvent(ClothingItem ci){
        if(ServerManager.isHack){
            return;
        }
        // A gem purchase is recorded as one Clothing item at costGems through GA.Buy.
        GA.Buy("Clothing", 1, ci.costGems);
        Dictionary<string,string> p = new Dictionary<string,string>();
		p["type"] = ci.type.ToString();
		p["name"] = ci.name;
		Analytics.Event("Buy_Clothing_Gems", p, ci.costGems);
	}

    /// <summary>
    /// Sends only a Card_New event tagged with the colour's enum name; there is no GA record.
    /// </summary>
    public static void BuyCardColorEvent(CardBaseItem.CardColor attr)
    {
        if(ServerManager.isHack){
            return;
        }
        Dictionary<string, string> p = new Dictionary<string, string>();
        p["attr"] = attr.ToString();
        Analytics.Event("Card_New", p);
    }

	public static void BuyOneNormalCardEvent(int costCoins){
        if(ServerManager.isHack){
            return;
        }
        GA.Use("Coin", costCoins, 0);
        GA.Bonus("Card", 1, 0, GA.BonusSource.玩家赠送);
		Dictionary<string,string> p = new Dictionary<string,string>();
		p["qty"] = "1";
		Analytics.Event("Buy_Card_Coins", p, costCoins);
	}
	
	/// <summary>
	/// costCoins is the total for ten cards and is recorded once as the spend.
	/// </summary>
	public static void BuyTenNormalCardEvent(int costCoins){
        if(ServerManager.isHack){
            return;
        }
        GA.Use("Coin", costCoins, 0);
        GA.Bonus("Card", 10, 0, GA.BonusSource.玩家赠送);
		Dictionary<string,string> p = new Dictionary<string,string>();
		p["qty"] = "10";
		Analytics.Event("Buy_Card_Coins", p, costCoins);
	}
	
	public static void BuyOneGoldCardEvent(int costGems){
        if(ServerManager.isHack){
            return;
        }
        GA.Buy("Card", 1, costGems);
		Dictionary<string,string> p = new Dictionary<string,string>();
		p["qty"] = "1";
		Analytics.Event("Buy_Card_Gems", p, costGems);
	}
	
	public static void BuyTenGoldCardEvent(int costGems){
        if(ServerManager.isHack){
            return;
        }
        // The unit price uses integer division: 95 gems for ten cards gives 9 per card, while the
        // event value keeps the full 95.
        GA.Buy("Card", 10, costGems/10);
		Dictionary<string,string> p = new Dictionary<string,string>();
		p["qty"] = "10";
		Analytics.Event("Buy_Card_Gems", p, costGems);
	}
	
	public static void BuyTicketEvent(string world, int costCoins, int costGems){
        if(ServerManager.isHack){
            return;
        }
        // The GA branch is chosen by costGems, but the event value prefers costCoins. With
        // costCoins 0 and costGems 20 this sends GA.Buy at 20 and value 20; with costCoins 100 and
        // costGems 0 it sends a Coin spend of 100 and value 100.
        if(costGems>0){
            GA.Buy("Ticket", 1, costGems);
        } else {
            GA.Use("Coin", costCoins, 0);
            GA.Bonus("Ticket", 1, 0, GA.BonusSource.玩家赠送);
        }
		Dictionary<string,string> p = new Dictionary<string,string>();
		p["world"] = world;
		Analytics.Event("Buy_Ticket", p, costCoins>0 ? costCoins : costGems);
	}
	
	public static void BuyConsumableItemEvent(ConsumableItem ci, int amount)
    {
        if(ServerManager.isHack){
            return;
        }
        // The spend is the unit coin cost times amount, for example 200 times 3 gives 600; the key
        // "Consumable_" + id matches the one UseConsumable sends.
        GA.Use("Coin", ci.costCoins*amount, 0);
        GA.Bonus("Consumable_" + ci.id, amount, 0, GA.BonusSource.玩家赠送);
		Dictionary<string,string> p = new Dictionary<string,string>();
		p["name"] = "" + ci.name;
		// The event value is the quantity bought, not its cost.
		Analytics.Event("Buy_Consumable", p, amount);
	}
	
	public static void BuyKeyEvent(int costCoins)
    {
        if(ServerManager.isHack){
            return;
        }
        GA.Use("Coin", costCoins, 0);
        GA.Bonus("Key", 1, 0, GA.BonusSource.玩家赠送);
		Analytics.Event("Buy_Key", null, costCoins);
	}
	
	public static void BuyGoldKeyEvent(int costGems)
    {
        if(ServerManager.isHack){
            return;
        }
        GA.Buy("GoldenKey", 1, costGems);
		Analytics.Event("Buy_GoldKey", null, costGems);
	}
	
	public static void BuyMagnifierEvent(int costGems){
        if(ServerManager.isHack){
            return;
        }
        GA.Buy("Magnifier", 1, costGems);
		Analytics.Event("Buy_Magnifier", null, costGems);
	}
	
	public static void BuyEnergyEvent(int gainEnergy, int costGems){
        if(ServerManager.isHack){
            return;
        }
        // Uses the same float unit price as BuyCoinsEvent; the event value is the energy gained.
        GA.Buy("Energy", gainEnergy, 1f * costGems / gainEnergy);
		Analytics.Event("Buy_Energy", null, gainEnergy);
	}
	
	public static void BuyPetEggCoinsEvent(string petEggType, ShopItemType costType, int costAmount){
        if(ServerManager.isHack){
            return;
        }
        // Any costType other than Gem is treated as a coin payment of costAmount.
        if(costType == ShopItemType.Gem) { 
            GA.Buy("Pet", 1, costAmount);
        } else { 
            GA.Use("Coin", costAmount, 0);
            GA.Bonus("Pet", 1, 0, GA.BonusSource.玩家赠送);
        }
		Dictionary<string,string> p = new Dictionary<string,string>();
		p["name"] = petEggType;
        // cost holds the currency's enum name, and the event value is costAmount in that currency.
        p["cost"] = costType.ToString();
		Analytics.Event("Buy_PetEgg", p, costAmount);
	}
	
	public static void BuyCharacterEvent(int characterId, ShopItemType costType, int costAmount){
        if(ServerManager.isHack){
            return;
        }
        // Same Gem-or-coin split as BuyPetEggCoinsEvent, with the character id sent as text.
        if(costType == ShopItemType.Gem) {
            GA.Buy("Character", 1, costAmount);
        } else {
            GA.Use("Coin", costAmount, 0);
            GA.Bonus("Character", 1, 0, GA.BonusSource.玩家赠送);
        }
        Dictionary<string,string> p = new Dictionary<string,string>();
		p["id"] = "" + characterId;
		p["cost"] = costType.ToString();
		Analytics.Event("Buy_Character", p, costAmount);
	}
	
	public static void SellCardEvent(string cardName, int gainCoins){
        if(ServerManager.isHack){
            return;
        }
		// No GA call is made; the coin gain appears only as the event value.
		Dictionary<string,string> p = new Dictionary<string,string>();
		p["name"] = "" + cardName;
		Analytics.Event("Sell_Card", p, gainCoins);
	}
	
	public static void UseEnergy(){
        if(ServerManager.isHack){
            return;
        }
		// Uses the same "Energy" item name as BuyEnergyEvent and IAPBuyEnergyEvent, one unit per
		// call.
		GA.Use("Energy", 1, 0);
	}
	
	public static void UseConsumable(ConsumableItem ci){
        if(ServerManager.isHack){
            return;
        }
        GA.Use("Consumable_" + ci.id, 1, 0);
	}
	
	public static void UseTicketEvent(string world){
        if(ServerManager.isHack){
            return;
        }
        GA.Use("Ticket", 1, 0);
		Dictionary<string,string> p = new Dictionary<string,string>();
		p["world"] = world;
		// The event name is Use_Ticket_ followed by world passed through StringHelper.UCFirst. Its
		// value comes from TicketDatabase.GetTicketGems rather than from a parameter.
		Analytics.Event("Use_Ticket_" + StringHelper.UCFirst(world), p, TicketDatabase.GetTicketGems(world));
	}
	
	public static void UpgradeCardSpendGemsEvent(int costGems){
        if(ServerManager.isHack){
            return;
        }
        // Only the GA record; UpgradeCardGemsEvent sends the named upgrade event separately.
        GA.Buy("CardUpgrade", 1, costGems);
	}
	
	public static void UpgradeCardSpendCoinsEvent(int costCoins){
        if(ServerManager.isHack){
            return;
        }
		// Coin-priced upgrade: a Coin spend plus one CardUpgrade bonus, with the named event sent
		// by UpgradeCardCoinsEvent.
		GA.Use("Coin", costCoins, 0);
		GA.Bonus("CardUpgrade", 1, 0, GA.BonusSource.玩家赠送);
	}
	
	public static void UpgradeCardGemsEvent(string cardName, int cardLevel, int costGems){
        if(ServerManager.isHack){
            return;
        }
		Dictionary<string,string> p = new Dictionary<string,string>();
		p["name"] = cardName;
		p["level"] = "" + cardLevel;
		Analytics.Event("Card_Upgrade_Gems", p, costGems);
	}
	
	public static void UpgradeCardCoinsEvent(string cardName, int cardLevel, int costCoins){
        if(ServerManager.isHack){
            return;
        }
		Dictionary<string,string> p = new Dictionary<string,string>();
		p["name"] = cardName;
		p["level"] = "" + cardLevel;
		Analytics.Event("Card_Upgrade_Coins", p, costCoins);
	}
	
	public static void CharacterLevelUpEvent(){
        if(ServerManager.isHack){
            return;
        }
		Dictionary<string,string> p = new Dictionary<string,string>();
		p["name"] = CharacterManager.activeCharacterName;
		p["level"] = "" + CharacterManager.activeCharacterLevel;
        // Sends the active character's level, then refreshes the profile level through
        // SetUserLevel.
        Analytics.Event("Character_LevelUp", p);
        SetUserLevel();
	}
	
	public static void CharacterPowerupHPEvent(){
        if(ServerManager.isHack){
            return;
        }
		Dictionary<string,string> p = new Dictionary<string,string>();
		p["name"] = "" + CharacterManager.activeCharacterName;
		// The event value is the active character's powerupHP as read at call time; the MP, Candy
		// and Milk variants below follow the same pattern.
		Analytics.Event("Character_Powerup_HP", p, CharacterManager.activeCharacter.powerupHP);
	}
	
	public static void CharacterPowerupMPEvent(){
        if(ServerManager.isHack){
            return;
        }
		Dictionary<string,string> p = new Dictionary<string,string>();
		p["name"] = "" + CharacterManager.activeCharacterName;
		Analytics.Event("Character_Powerup_MP", p, CharacterManager.activeCharacter.powerupMP);
	}
	
	public static void CharacterPowerupCandyEvent(){
        if(ServerManager.isHack){
            return;
        }
		Dictionary<string,string> p = new Dictionary<string,string>();
		p["name"] = "" + CharacterManager.activeCharacterName;
		Analytics.Event("Character_Powerup_Candy", p, CharacterManager.activeCharacter.powerupCandy);
	}
	
	public static void CharacterPowerupMilkEvent(){
        if(ServerManager.isHack){
            return;
        }
		Dictionary<string,string> p = new Dictionary<string,string>();
		p["name"] = "" + CharacterManager.activeCharacterName;
		Analytics.Event("Character_Powerup_Milk", p, CharacterManager.activeCharacter.powerupMilk);
	}
	
	public static void CharacterResetEvent(int costGems){
        if(ServerManager.isHack){
            return;
        }
        // GA records the gem spend, but the event carries no value, only the name and level.
        GA.Buy("CharacterReset", 1, costGems);
		Dictionary<string,string> p = new Dictionary<string,string>();
		p["name"] = CharacterManager.activeCharacterName;
		p["level"] = "" + CharacterManager.activeCharacterLevel;
		Analytics.Event("Character_Reset", p);
	}
	
	public static void PlayLotteryEvent(int costGems){
        if(ServerManager.isHack){
            return;
        }
		// The gem cost goes both to GA.Buy and, as text, into the gems parameter.
		GA.Buy("LotteryPlay", 1, costGems);
		Dictionary<string,string> p = new Dictionary<string,string>();
		p["gems"] = "" + costGems;
		Analytics.Event("Lottery_Play", p);
	}
	
	/// <summary>
	/// Optional arguments are sent as given, so omitted ones arrive as an empty object and
	/// difficulty "0".
	/// </summary>
	public static void CompleteMissionEvent(string missionType, string missionObject="", int difficulty=0){
        if(ServerManager.isHack){
            return;
        }
		Dictionary<string,string> p = new Dictionary<string,string>();
		p["type"] = missionType;
		p["object"] = missionObject;
		p["difficulty"] = "" + difficulty;
		Analytics.Event("Mission_Complete", p);
	}
	
	public static void CompleteDailyMissionEvent(string missionType, bool isGlobal, string missionObject="",int difficulty=0){
        if(ServerManager.isHack){
            return;
        }
		Dictionary<string,string> p = new Dictionary<string,string>();
		p["type"] = missionType;
		p["object"] = missionObject;
		// in_total is "1" for global missions and "0" otherwise.
		p["in_total"] = isGlobal ? "1" : "0";
		p["difficulty"] = "" + difficulty;
		Analytics.Event("Mission_Daily_Complete", p);
	}
	
	public static void ShareEvent(string statusStr){
        if(ServerManager.isHack){
            return;
        }
		Dictionary<string,string> p = new Dictionary<string,string>();
		p["status"] = statusStr;
		Analytics.Event("Share", p);
	}
	
	public static void ShowGiftPackEvent(int giftPackId){
        if(ServerManager.isHack){
            return;
        }
		Dictionary<string,string> p = new Dictionary<string,string>();
		p["id"] = "" + giftPackId;
		Analytics.Event("GiftPack_Show", p);
	}
	
	public static void CancelGiftPackEvent(int giftPackId){
        if(ServerManager.isHack){
            return;
        }
		Dictionary<string,string> p = new Dictionary<string,string>();
		p["id"] = "" + giftPackId;
		Analytics.Event("GiftPack_Cancel", p);
	}
	
	public static void ShowEndingShopEvent(){
        if(ServerManager.isHack){
            return;
        }
		Analytics.Event("Ending_Shop_Show");
	}
	
	public static void ShowEndingShareEvent(){
        if(ServerManager.isHack){
            return;
        }
		Analytics.Event("Ending_Share_Show");
	}
	
    public static void SetPlayerID(){
        if(ServerManager.isHack){
            return;
        }
        // Signs the profile in under MyInfo.myID converted to a string.
        GA.ProfileSignIn("" + MyInfo.myID);
    }

    public static void SetUserLevel(){
        if(ServerManager.isHack){
            return;
        }
        // The level reported is CharacterDatabase.highestCharactersLevel, not the active
        // character's level; it is called after level-ups and max-level purchases.
        GA.SetUserLevel(CharacterDatabase.highestCharactersLevel);
    }

	public static void IAPResultEvent(string eventKey, string result){
        if(ServerManager.isHack){
            return;
        }
		Dictionary<string,string> p = new Dictionary<string, string>();
		p["result"] = "" + result;
		// eventKey is used directly as the event name, with only the result attached.
		Analytics.Event(eventKey, p);
	}
	
	public static void IAPBuyCoinsEvent(int gainCoins, float cash){
        if(ServerManager.isHack){
            return;
        }
        // The event name includes the coin amount, and its value is the price floored to an int:
        // 6.99 reports 6 as the value, while GA.Pay gets the full 6.99.
        GA.Pay(cash, myPaySource, "Coin", gainCoins, 0);
		Analytics.Event("IAP_Buy_Coins_" + gainCoins, null, Mathf.FloorToInt(cash));
	}
	
	public static void IAPBuyGemsEvent(int costGems, float cash){
        if(ServerManager.isHack){
            return;
        }
        // Uses the GA.Pay overload without an item name; costGems is both the amount paid for and
        // part of the event name.
        GA.Pay(cash, myPaySource, costGems);
        Analytics.Event("IAP_Buy_Gems_" + costGems, null, Mathf.FloorToInt(cash));
	}
	
	public static void IAPBuyEnergyEvent(int gainEnergy, float cash){
        if(ServerManager.isHack){
            return;
        }
        GA.Pay(cash, myPaySource, "Energy", gainEnergy, 0);
        Analytics.Event("IAP_Buy_Energy_" + gainEnergy, null, Mathf.FloorToInt(cash));
	}
	
	public static void IAPBuyGiftPackEvent(int giftPackId, float cash){
        if(ServerManager.isHack){
            return;
        }
        // Each gift pack is a distinct item; for example, id 3 gives GiftPack3 and
        // IAP_Buy_GiftPack_3.
        GA.Pay(cash, myPaySource, "GiftPack" + giftPackId, 1, 0);
		Analytics.Event("IAP_Buy_GiftPack_" + giftPackId, null, Mathf.FloorToInt(cash));
	}
	
	public static void IAPBuyReviveEvent(float cash){
        if(ServerManager.isHack){
            return;
        }
        GA.Pay(cash, myPaySource, "Revive", 1, 0);
		Analytics.Event("IAP_Buy_Revive", null, Mathf.FloorToInt(cash));
	}
	
	public static void IAPBuyRevivePackEvent(float cash){
        if(ServerManager.isHack){
            return;
        }
        GA.Pay(cash, myPaySource, "RevivePack", 1, 0);
		Analytics.Event("IAP_Buy_RevivePack", null, Mathf.FloorToInt(cash));
	}
	
	public static void IAPBuyCharacterEvent(string characterName, float cash){
        if(ServerManager.isHack){
            return;
        }
        GA.Pay(cash, myPaySource, "Character", 1, 0);
		// Spaces in the name become underscores, so "Red Fox" gives IAP_Buy_Character_Red_Fox,
		// while GA.Pay always names the item Character.
		Analytics.Event("IAP_Buy_Character_" + characterName.Replace(" ", "_"), null, Mathf.FloorToInt(cash));
	}

	public static void IAPBuyMaxLevelEvent(float cash){
        if(ServerManager.isHack){
            return;
        }
        GA.Pay(cash, myPaySource, "MaxLevel", 1, 0);
        Analytics.Event("IAP_Buy_MaxLevel", null, Mathf.FloorToInt(cash));
        // Refreshes the reported user level after the purchase.
        SetUserLevel();
	}
}
