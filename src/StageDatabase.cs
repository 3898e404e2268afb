using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Stage.
/// This script inherits all stages used in this game
/// </summary>
public class Stage
{
	/// <summary>
	/// PlayerPrefs keys are built as this prefix plus serverId, so every serverId must be unique or
	/// stages would share saved state.
	/// </summary>
	public const string KEY_STAGE_REWARDED = "StageRewarded";
	/// <summary>
	/// The saved star value is stored under this string, so changing it would drop every existing
	/// player's stars.
	/// </summary>
	public const string KEY_STAGE_STAR = "StageStart";
	public const string KEY_STAGE_PASSED = "StagePassed";

	public int serverId { get; private set; }								// server id
	public Vector3 id = Vector3.zero;                       // World | Group | Index, e.g 0|0|0
	public string name;
	public string world = string.Empty;
	public string skyName;													// name of sky prefab you are going to use, should match the prefab name in assetbundles
	public Element element;													// element of monsters, in this stage
	public string[] monsters;												// ground monsters used in this stage
	public string[] monstersAir;											// air monsters used in this stage
	public string[] monstersFloat;											// floating monsters used in this stage
	public string[] monstersBig;											// big monsters used in this stage
	public string[] monstersRun;											// running monsters used in this stage
	
	public Dictionary<string, int> events = new Dictionary<string, int>();	// events, e.g Kim_1st: 100.
	public List<string> eventNames = new List<string>();					// all events names, sorted as distance order
	public bool isPassed;                                                   // this level pass flag
	public bool isCurrent;                                                  // current level flag
	public bool isPassedThisGameRound;										// if the game stage is completed
	public int endDistance;													// end distance if no end of world is given. this means if the player reaches this distance then the stage is completed
	public Vector2 endOfWorld = Vector2.zero;								// if this is set the stage will end there and endDistance will not be considered

	public bool canReward                                                   // player can be rewarded or not
	{
		get
		{
			// A stored 1 means the reward has already been claimed; the key being absent means the
			// reward can still be given.
			return PlayerPrefs.GetInt(KEY_STAGE_REWARDED + serverId, 0) != 1;
		}
		set
		{
			// Setting this to true does nothing; once a reward is marked as claimed it stays
			// claimed in PlayerPrefs.
			if (value == false)
				PlayerPrefs.SetInt(KEY_STAGE_REWARDED + serverId, 1);
		}
	}

	public ShopItemType rewardType;											// reward type, e.g 0(coins), 1(gems), 2(cards)
	public int rewardId;													// reward item id, e.g 5(card balck cat;
	public int rewardAmount;												// reward amount, e.g 1000(coins); 1(gems); 1(cards)

	public string[] dialogue;												// story trigger content
	public Vector3 shiftAndGap;												// shift and gap for x,y and z

	public int lifeBottleSpawnDistance;										// Distance in Meters when a life bottle will spawn during normal gameplay. In team Mode this time distance when a block of monster sets will respawn a new wave.
	public string[] tutorial;												// tutorial

	public List<Mission> missionList = new List<Mission>();				// mission list, registed by players

	public int starCount { get; private set; }								// max star count, get when player passed this stage		
	
	public int minRoadLength;												// used in Infinity Mode. minmum road length will be used per stage.
	public int roadLength;													// used in Infinity Mode. real road length which is inheirted from story mode.
	public string[] patterns;												// patterns of monsters, replacing monsterSets

	// SPEICAL
	public string S;                                                        // the code for the shark level, add S after bestiary number to include shark.
	public string P;                                                        // e.g 3S, this level has sharks in the entire level duilding on top of FA Cup. 2SPA-4SRT, this level has sharks from the start to death mountain and 4SA-4SRT, this level has sharks from death mountain to the and, stopping halfway through lost city
	public string K;                                                        // kangaroo monsters code
	public string A;                                                        // Aussite monsters code
	public string R;                                                        // Russian monsters code i.e 2RA-2RT the monsters from cryptid cove before mega croc and the Russian monsters in Ulu's Village and Equator, 2RA the Russian monsters in Cryptid Cove and 2RT the Russian monsters on the Equator
	
	// Monster and stage hp multiplier
	public float monsterHpMultiplier = 1f;

	// Loot Code
	public float dropRate;													// drop rate of loot,e.g: 50% => 0.5f
	public LootGenerator.LootType[] loots;

	public int unlockKeysNumber;
	private string originalMonsterName;

	public Stage(string[] cols)
	{
		// i walks the spreadsheet columns in a fixed order, so any change to the column layout has
		// to be mirrored step by step here.
		int i = 0;

		//--------------------------
		// ID
		//--------------------------
		this.serverId = CSVHelper.GetInt(cols[i++], 0);

		// Server ids of 500 and above are left out when tracking the highest story stage id.
		if (serverId > StageManager.lastStoryStageServerId && serverId < 500)
		{
			StageManager.lastStoryStageServerId = serverId;
		}
		
		Vector3 id = CSVHelper.GetVector3("|", cols[i++], Vector3.zero);
		// 0|0|0 also serves as the "not found" value in GetStageIdByName, so a real stage must not
		// use it.
		if (id != Vector3.zero)
		{
			this.id = id;
		}
		else
		{
			Debug.LogError("Get a incorrect stage ID(0|0|0)");
		}

		//--------------------------
		// WORLD AND SKY
		//--------------------------
		this.world = cols[i++];
		if (string.IsNullOrEmpty(world))
		{
			Debug.LogError("Get an empty world name. ServerID: " + serverId);
		}

		this.skyName = cols[i++];
		if (!StageDatabase.IsSkyNameExist(skyName))
		{
			StageDatabase.skyNames.Add(skyName);
		}

		//--------------------------
		// ELEMENT OF DMG
		//--------------------------
		this.element = ElementDamageDatabase.GetElement(cols[i++]);	

		//--------------------------
		// MONSTER SETS
		//--------------------------
		monsters = CSVHelper.GetStringArrayBy(cols[i++], "|");
		monstersAir = CSVHelper.GetStringArrayBy(cols[i++], "|");
		monstersFloat = CSVHelper.GetStringArrayBy(cols[i++], "|");
		monstersBig = CSVHelper.GetStringArrayBy(cols[i++], "|");
		monstersRun = CSVHelper.GetStringArrayBy(cols[i++], "|");
		
		//--------------------------
		// EVENTS
		//--------------------------
		for (int end = (i + 2); i <= end; i++)
		{
			string[] eventStrs = CSVHelper.GetStringArrayBy(cols[i], "|");

			if (eventStrs != null)
			{
				// These checks only log; a one-part entry will still throw on eventStrs[1], and
				// adding the same event name twice throws in events.Add.
				if (eventStrs[0] == string.Empty)
				{
					Debug.LogError("No event name. ServerID: " + serverId);
				}

				if (eventStrs.Length == 1)
				{
					Debug.LogError("No event start distance. ServerID: " + serverId);
				}

				// try convert to int
				int eventDistance = CSVHelper.GetInt(eventStrs[1], 0);
				
				// A distance that fails to parse also becomes 0 and is reported here.
				if (eventDistance <= 0f)
				{
					Debug.LogError("Event start at distance 0(or less than 0). ServerID: " + serverId);
				}
				
				events.Add(eventStrs[0], eventDistance);
				eventNames.Add(eventStrs[0]);
			}
		}

        //--------------------------
        // END DISTANCE
        //--------------------------
		endDistance = CSVHelper.GetInt(cols[i++], 0);
		if (endDistance <= 0)
		{
			Debug.LogWarning("Stage ends at distance 0(or less than 0). This stage should be a boss stage otherwise something bad will happen. ServerID: " + serverId);
		}

        //--------------------------
        // REWARD
        //--------------------------
        string[] rStrs = CSVHelper.GetStringArrayBy(cols[i++], "|");
		// A single field goes to the warning below; two fields leave rewardId at -1, and three fields
		// also read the item id.
		if (rStrs != null && rStrs.Length >= 2 && rStrs.Length <= 3)
		{
			rewardType = (ShopItemType)CSVHelper.GetInt(rStrs[0], 0);
			rewardAmount = CSVHelper.GetInt(rStrs[1], 0);
			rewardId = rStrs.Length == 3 ? CSVHelper.GetInt(rStrs[2], 0) : -1;
		}
		else
		{
			Debug.LogWarning("Can't get correct reward data. ServerID: this stage should be a boss stage otherwise something bad will happen" + serverId);
		}

		//--------------------------
		// DIALGUES
		//--------------------------
		dialogue = CSVHelper.GetStringArrayBy(cols[i++], "|");

        //--------------------------
        // SHIFT AND GAP
        //--------------------------
		shiftAndGap = CSVHelper.GetVector3("|", cols[i++], Vector3.zero);

		// get spawn distance
		lifeBottleSpawnDistance = CSVHelper.GetInt(cols[i++], 0);

        //--------------------------
        // NAMES
        //--------------------------
        ReadStageNames(cols[i++]);

        //--------------------------
        // END OF WORLD
        //--------------------------
		endOfWorld = CSVHelper.GetVector2("|", cols[i++], Vector2.zero);

        //--------------------------
        // TUTORIAL
        //--------------------------
		tutorial = cols[i++].Split('|');

        //--------------------------
        // MISSIONS
        //--------------------------
		GetMissionList(cols[i++]);

        //--------------------------
        // INFINITY ROAD LENGTH
        //--------------------------
		minRoadLength = CSVHelper.GetInt(cols[i++], 0);
		
		//--------------------------
		// ROAD LENGTH
		//--------------------------
		roadLength = CSVHelper.GetInt(cols[i++], 0);

		//--------------------------
		// PATTERNS
		//--------------------------
        string temp = cols[i++];

		if (temp != null)
		{
			temp = temp.Trim();
			patterns = temp.Split(new char[] { '|' });
		}
		
		//--------------------------
		// MONSTERS CODES
		//--------------------------
		S = cols[i++];
		P = cols[i++];
		K = cols[i++];
		R = cols[i++];
		A = cols[i++];

		// HP multiplier
		monsterHpMultiplier = CSVHelper.GetFloat(cols[i++], 1f);
		

		//--------------------------
		// LOOT CODE
		//--------------------------
		ReadDropDate(cols[i++]);
		
		// The stars are read last because the PlayerPrefs key depends on serverId.
		ReadStarCount();


	}

    public bool isVisible
    {
        // Every stage is shown once all stages are cleared; otherwise only passed stages and the
        // current new stage are shown.
        get { return StageManager.isAllStagesCleared || isPassed || StageManager.newStage == this; }
    }

    public bool isMissionCompleted
    {
        get
        {
            // With no missions this returns true.
            int num = missionList.Count;

            bool completed = true;

            for (int i = 0; i < num; i++)
            {
                completed = missionList[i].completed ? completed : false;
            }

            return completed;
        }
    }


    /// <summary>
    /// This stage has quest attached(allow player to play it when quest expired).
    /// </summary>
    /// <value>
    /// The has quest attached.
    /// </value>
    public bool hasQuestAttached
    {
        get
        {
            for (int i = QuestDatabase.stageQuestStages.Count, k = 0; k < i; k++)
            {
                // Stages are matched by their world|group|index id, not by reference.
                if (QuestDatabase.stageQuestStages[k] != null && id == QuestDatabase.stageQuestStages[k].id)
                {
                    return true;
                }
            }

            return false;
        }
    }

	public int worldIndex
	{
		// The casts truncate the float components of the id.
		get { return (int)id.x; }
	}
	
	public int groupIndex
	{
		get { return (int)id.y; }
	}
	
	public int index
	{
		get { return (int)id.z; }
	}

    /// <summary>
    /// Clones the object and values from a stage.
    /// </summary>
    /// <param name="s">The stage from which the values are get</param>
    public void CloneFrom(Stage s)
    {
        //--------------------------
        // ID
        //--------------------------
        this.serverId = s.serverId;

        //--------------------------
        // WORLD AND SKY
        //--------------------------
        this.world = s.world;

        this.skyName = s.skyName;
        if (!StageDatabase.IsSkyNameExist(skyName))
        {
            StageDatabase.skyNames.Add(skyName);
        }

        //--------------------------
        // ELEMENT OF DMG
        //--------------------------
        this.element = s.element;

        //--------------------------
        // MONSTER SETS
        //--------------------------
        this.monsters = s.monsters;
        this.monstersAir = s.monstersAir;
        this.monstersFloat = s.monstersFloat;
        this.monstersBig = s.monstersBig;
        this.monstersRun = s.monstersRun;

        //--------------------------
        // EVENTS
        //--------------------------
        this.events = s.events;
        this.eventNames = s.eventNames;

        //--------------------------
        // END DISTANCE
        //--------------------------
        this.endDistance = s.endDistance;
        
        //--------------------------
        // REWARD
        //--------------------------
        this.rewardType = s.rewardType;
        this.rewardAmount = s.rewardAmount;
        this.rewardId = s.rewardId;

        //--------------------------
        // DIALGUES
        //--------------------------
        this.dialogue = s.dialogue;

        //--------------------------
        // SHIFT AND GAP
        //--------------------------
        this.shiftAndGap = s.shiftAndGap;

        //--------------------------
        // LIFE BOTTLE SPAWN DISTANCE
        //--------------------------
        this.lifeBottleSpawnDistance = s.lifeBottleSpawnDistance;

        //--------------------------
        // NAMES
        //--------------------------
        this.name = s.name;

        //--------------------------
        // END OF WORLD
        //--------------------------
        this.endOfWorld = s.endOfWorld;

        //--------------------------
        // TUTORIAL
        //--------------------------
        this.tutorial = s.tutorial;

        //--------------------------
        // MISSIONS
        //--------------------------
        this.missionList = s.missionList;

        //--------------------------
        // INFINITY ROAD LENGTH
        //--------------------------
        this.minRoadLength = s.minRoadLength;
        
        //--------------------------
        // ROAD LENGTH
        //--------------------------
        this.roadLength = s.roadLength;

        //--------------------------
        // PATTERNS
        //--------------------------
        this.patterns = s.patterns;

        //--------------------------
        // MONSTERS CODES
        //--------------------------
        this.S = s.S;
        this.P = s.P;
        this.K = s.K;
        this.R = s.R;
        this.A = s.A;

        // HP multiplier
        this.monsterHpMultiplier = s.monsterHpMultiplier;

        //--------------------------
        // LOOT CODE
        //--------------------------
        this.loots = s.loots;

        //--------------------------
        // STARS
        //--------------------------
        this.starCount = s.starCount;
    }

    #region read table

    /// <summary>
    /// Reads the stage names. The data format is '<en_name>|<new_lang1_name>|...'
    /// </summary>
    /// <param name="col"></param>
    private void ReadStageNames(string col)
    {
        string[] nameStrs = CSVHelper.GetStringArrayBy(col, "|");

        // The cell must hold exactly two names, and the second one is used; anything else leaves
        // name unset.
        if (nameStrs.Length != 2)
        {
            Debug.LogError("Stage database world data invalid. ServerID: " + serverId);

            foreach (string tempStr in nameStrs)
            {
                Debug.Log(tempStr);
            }
            return;
        }

        this.name = nameStrs[1];

        return;
    }
	
	/// <summary>
	/// Get mission list by data string.
	/// Example mission data: '0-A,0-B,0-C'
	/// </summary>
	/// <param name="data"></param>
	public void GetMissionList(string data)
	{
		string[] mSets = CSVHelper.GetStringArrayBy(data, "|");

		if (mSets != null && mSets.Length > 0)
		{
			for (int j = 0; j < mSets.Length; j++)
			{
				GetMission(mSets[j]);
			}
		}
	}

	/// <summary>
	/// Get mission by code string
	/// Example mission code: '1-B', the first number present diffculty,the second letter present mission id
	/// </summary>
	/// <param name="mIdStr">Mission code</param>
	public void GetMission(string mIdStr)
	{
		string[] mIdSets = CSVHelper.GetStringArrayBy(mIdStr, "-");
		Mission mTemp = null;

		if (mIdSets != null && mIdSets.Length == 2)
		{
			int diff = CSVHelper.GetInt(mIdSets[0], -1);
			
			if (diff != -1)
			{
				// convert e.g. A -> 1, B -> 2
				mTemp = MissionDatabase.GetMission( new Vector2(diff - 2, ExcelColumnNameToNumber(mIdSets[1]) - 2) );
				
				if (mTemp == null)
				{
					Debug.LogError("Stage:GetMission - Mission(" + mIdStr + ") of Stage(" + id + ") not found in mission database");
				}
			}
			else
			{
				Debug.LogError("Stage:GetMission - The first letter of mission code should be a int");
			}
		}
		else
		{
			Debug.LogError("Stage:GetMission - Mission code is incorrect. Stage id: " + id + " Mission code: " + mIdStr );
		}

		if (mTemp != null)
			missionList.Add(mTemp);
	}


    /// <summary>
    /// Converts the excel column name to number.
    /// </summary>
    /// <param name="columnName">Name of the column.</param>
    /// <returns></returns>
    public static Int32 ExcelColumnNameToNumber(string columnName)
    {
        // An empty column name throws instead of returning 0.
        if (string.IsNullOrEmpty(columnName))
            throw new ArgumentNullException("columnName");

        columnName = columnName.ToUpperInvariant();

        Int32 sum = 0;

        for (int i = 0; i < columnName.Length; i++)
        {
            // Base-26 with no zero digit, e.g. "A" gives 1, "Z" gives 26, and "AB" gives 1*26+2 =
            // 28.
            sum *= 26;
            sum += (columnName[i] - 'A' + 1);
        }

        return sum;
    }
	
	private void ReadDropDate(string s)
	{
		if (string.IsNullOrEmpty(s))
            return;

		string[] dataStrs = CSVHelper.GetStringArrayBy(s, "|");

		// The drop cell format is "rate|Loot-Loot", e.g. "0.5|Coin-Card" gives dropRate 0.5 and
		// two loot types.
		if (dataStrs.Length != 2)
		{
			Debug.LogError("Stage:ReadDropDate - Incorrect drop data: " + s);
			return;
		}

		dropRate = CSVHelper.GetFloat(dataStrs[0], 0f);
		
		string[] lootStrs = CSVHelper.GetStringArrayBy(dataStrs[1], "-");

	    var num = lootStrs.Length;

		if (num == 0)
		{
			Debug.LogError("Stage:ReadDropDate - Incorrect drop data. No drop list: " + s);
			return;
		}

		loots = new LootGenerator.LootType[num];
		for (int i = 0; i < num; i++)
		{
			// Names not listed here leave that slot at the enum's default value.
			switch (lootStrs[i])
			{
			case "Cryon":
				loots[i] = LootGenerator.LootType.Cryon;
				break;
				
			case "Coin":
				loots[i] = LootGenerator.LootType.Coin;
				break;
				
			case "MoneyBagSmall":
				loots[i] = LootGenerator.LootType.MoneyBagSmall;
				break;
				
			case "MoneyBagMedium":
				loots[i] = LootGenerator.LootType.MoneyBagMedium;
				break;
				
			case "MoneyBagBig":
				loots[i] = LootGenerator.LootType.MoneyBagBig;
				break;
				
			case "Card":
				loots[i] = LootGenerator.LootType.Card;
				break;
			}
		}
	}
    #endregion

    #region start management

	/// <summary>
	/// Writes the star count.
	/// </summary>
	private void WriteStarCount()
	{
		PlayerPrefs.SetInt(KEY_STAGE_STAR + serverId, starCount);
	}

	/// <summary>
	/// Adds the star by given amount.
	/// </summary>
	private void AddStart(int num)
	{
		int temp = starCount + num;
		
		// Stars are kept between 0 and 3.
		if (temp < 0 || temp > 3)
		{
			Debug.LogWarning("Stage::AddStart >> Start count overload. ");
			
			temp = Mathf.Clamp(temp, 0, 3); 
		}

		starCount = temp;
		WriteStarCount();
	}

	/// <summary>
	/// Reads the star count.
	/// </summary>
	private void ReadStarCount()
	{
		starCount = PlayerPrefs.GetInt(KEY_STAGE_STAR + serverId, 0);
	}
	
	/// <summary>
	/// Sums the stars earned at the end of the game and saves them if more than before.
	/// </summary>
	public void SumStarsAtEnding()
	{
        // Stars are awarded only when the stage is passed, both overall and in this round.
        if (!isPassed || !isPassedThisGameRound) { return; }

        int missionStars = GetStarForMissionCompleted();
        int stagePassStars = GetStarForStagePass();

		if (StageManager.instance.debugMode)
		{
			Debug.Log(string.Format("Stage::SumStarAtEnding >> Stage: {0}, missionStars: {1}, stagePassStars: {2}, original stars: {3}",
                serverId, missionStars, stagePassStars, starCount));
		}

        // Saved stars only ever increase; a worse run never lowers the stored count.
        if ((missionStars + stagePassStars) > starCount)
		{
			starCount = missionStars + stagePassStars;
			starCount = Mathf.Clamp(starCount, 0, 3);
			
			if (StageManager.instance.debugMode)
			{
				Debug.Log(string.Format("Stage::SumStarAtEnding >> Stage: {0}, Renew stars: {1}", serverId, starCount));
			}
			
			WriteStarCount();
		}
	}

    /// <summary>
    /// Gets the stars at end of game.
    /// </summary>
    /// <returns></returns>
    public int GetStarsAtSchool()
	{
        // Unlike GetStarForStagePass, this gives the pass stars without checking isPassed.
        int missionStars = GetStarForMissionCompleted();
		
		int stagePassStars = 0;
		// Pass stars are 3 minus the mission count, e.g. two missions give 1 pass star, and up to
		// 2 more can come from completed missions; three or more missions give none.
		if (missionList == null ||
			missionList.Count == 0)
		{
			stagePassStars = 3;
		}
		else if (missionList.Count == 1)
		{
			stagePassStars = 2;
		}
		else if (missionList.Count == 2)
		{
			stagePassStars = 1;
		}

		int starNum = missionStars + stagePassStars;

		return Mathf.Clamp(starNum, 0, 3);
	}

    /// <summary>
    /// one star for each completed mission.
    /// </summary>
    /// <returns></returns>
    private int GetStarForMissionCompleted()
	{
		int completedNum = 0;
		
		// check complement num
		for (int i = 0; i < missionList.Count; i++)
		{
			if (missionList[i].completed)
			{
				completedNum += 1;
			}
		}
		
		return completedNum;
	}

    /// <summary>
    /// for player pass this stage
    /// </summary>
    /// <returns></returns>
    private int GetStarForStagePass()
	{
		int stagePassStars = 0;
		if (isPassed)
		{
			if (missionList == null ||
				missionList.Count == 0)
			{
				stagePassStars = 3;
			}
			else if (missionList.Count == 1)
			{
				stagePassStars = 2;
			}
			else if (missionList.Count == 2)
			{
				stagePassStars = 1;
			}
		}

        return stagePassStars;
	}
	
	/// <summary>
	/// Inits the stars data in new version of game.
	/// This function is used for old players that upgrade to a new version of game, we need to give them static stars.
	/// 1. if player already passed this stage in old version, give him star of pass this stage
	/// 2. if player passed this stage in new version, sum each star for each mission
	/// </summary>
	public void InitStarsInNewVersion()
	{
		int temp = PlayerPrefs.GetInt(KEY_STAGE_STAR + serverId, 0);
		
		Debug.Log("Stage::InitStarsInNewVersion >> serverID: " + serverId + 
		          " ori stars: " + temp + " isPassed: " + isPassed);
		
		// Only a stage with no saved stars that is already passed gets pass stars, so existing
		// star values are never overwritten.
		if (temp == 0 && isPassed)
		{
			starCount = GetStarForStagePass();
			
			Debug.Log("Stage::InitStarsInNewVersion >> init stars: " + starCount);
			
			WriteStarCount();
		}
	}

	#endregion
	
	/// <summary>
	/// Sets the stage co-op missions all completed.
	/// This function only affect co-op stages
	/// </summary>
	public void SetAllMissionCompleted()
	{
		for (int i = 0; i < missionList.Count; i++)
		{
			missionList[i].completed = true;
		}
	}

	/// <summary>
	/// Changes the default mosnters to quest monsters.
	/// </summary>
	/// <param name="monsterID">Stage ID for quest</param>
	public void ChangeDefaultMosntersToQuestMonsters(int monsterID)
	{
		if(monsters != null)
		{
			// Only the first ground monster is swapped; it is saved so ResetDefaultMonsters can
			// put it back.
			originalMonsterName = monsters[0];
            // An empty monsters array throws here.
            monsters[0] = MonsterDatabase.GetMonster(monsterID).name;
		}
	}

	/// <summary>
	/// Resets the default monsters.
	/// </summary>
	public void ResetDefaultMonsters()
	{
		if(StageManager.instance.debugMode)
		{
			Debug.Log("Stage:ResetDefaultMonsters().");
		}
		
		// An empty saved name means no swap is active, so a second reset does nothing.
		if(!string.IsNullOrEmpty(originalMonsterName))
		{
			if(StageManager.instance.debugMode)
			{
				Debug.Log("Stage:OriginalMonsterName: " + originalMonsterName);
			}
			
			monsters[0] =  originalMonsterName;
			originalMonsterName = string.Empty;
		}
	}

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>
    /// A string that represents the current object.
    /// </returns>
    public override string ToString()
	{
		return string.Format("[Stage: id={0}, name={1}, world={2}]", serverId, name, world);
	}
	
	public void DebugProgress()
	{
		Debug.Log(string.Format("isCleared={0}, canReward={1}, isPassedThisGameRound={2}", isPassed, canReward, isPassedThisGameRound));
	}
}


/// <summary>
/// Stage database.
/// This script manage all stages used in this game
/// </summary>
public class StageDatabase : Database
{
	public static StageDatabase instance = null;
	
	// stage data
	public static Dictionary<Vector3, Stage> stages = new Dictionary<Vector3, Stage>();
    public static Dictionary<int, Stage> stagesByServerId = new Dictionary<int, Stage>();
    public static List<String> skyNames = new List<String>(); 
	public static List<Vector3> stageIds = new List<Vector3>();
	
	public static int stagesTotal = 0; 

	protected override string filenameDatabase
	{
		get { return "StageDatabase"; }
	}

	protected override List<string> bundles
	{
		get	{ return stageBundles; }
	}

	private static List<string> stageBundles = new List<string>();
	
	protected override void Awake()
	{
		instance = this;
		
		ReadStageDatabase(Resources.Load<TextAsset>("StageDatabase"));

		ReadBundles();
	}
	
	// because this database contain no images, so the implementation of this function will be an empty function
	protected override void ReadDatabaseColumn(string[] cols, string bundleName = "")
	{}
	
	/// <summary>
	/// Reads the stage database.
	/// The implementation of this function is the same as the ReadDatabase but without checking databaseVersion
	/// </summary>
	/// <param name="csv"></param>
	private void ReadStageDatabase(TextAsset csv, string bundleName = "")
	{
		if (debugMode)
		{
			Debug.Log("StageDatabase:ReadStageDatabase(" + csv.text.Length + "," + bundleName + ")");
		}

        var rows = CSVHelper.SplitCsvToRows(csv, true, false);
		
		// The bundled resource file has a header row that is skipped; rows from bundles are read
		// starting at the first row.
		for (int i = (string.IsNullOrEmpty(bundleName) ? 1 : 0); i < rows.Length; i++)
		{
			var cols = CSVHelper.SplitCsvRow(rows[i]);

		    if (cols.Length <= 1) continue;

		    var stage = new Stage(cols);

		    // A row whose id is already known overwrites that stage in place, so references to the
		    // existing Stage stay valid.
		    if (stages.ContainsKey(stage.id))
		    {
		        stages[stage.id].CloneFrom(stage);
		    }
		    else
		    {
                if (debugMode)
                {
                    Debug.Log("StageDatbase:ReadStageDatabase - Add stage: " + stage);
                }

                stages.Add(stage.id, stage);
		        stageIds.Add(stage.id);

		        // On a duplicate server id the first stage stays in stagesByServerId, while both
		        // are in stages by id.
		        if (stagesByServerId.ContainsKey(stage.serverId))
		        {
		            Debug.LogWarning(string.Format("Duplicated stage server ID at line {0}: {1}.", (i + 1), stage.serverId)); 
		        }
		        else
		        {
		            stagesByServerId.Add(stage.serverId, stage);
		        }
		    }
		}

	    // The total counts only new ids, so overridden stages are not counted twice.
	    stagesTotal = stageIds.Count;
	}

	public override void ReadBundle(string bundleName)
	{
		if (debugMode)
		{
			Debug.Log("StageDatabase:ReadBundle(" + bundleName + ")");
		}

		var planetCsv = AssetBundleManager.LoadTextAsset( bundleName, "PlanetDatabase", false );
        MonoBehaviour.print(planetCsv.text);

		var csvFile = AssetBundleManager.LoadTextAsset( bundleName, "StageDatabase", false );

		ReadStageDatabase(csvFile, bundleName);
	}
	
	public static void AddBundle(string bundleName)
	{
		stageBundles.Add(bundleName);
	}

	public static bool IsSkyNameExist(string skyName)
	{
		foreach (string skyNameTemp in skyNames)
		{
			if (skyNameTemp == skyName)
			{
				return true;
			}
		}

		return false;
    }

    public static Vector3 GetStageIdByName(string stageName)
    {
        foreach (Vector3 stageId in stageIds)
        {
            if (stages[stageId].name == stageName)
            {
                return stageId;
            }
        }

        // Vector3.zero means not found, which GetStageByName turns into null.
        return Vector3.zero;
    }

	public static Stage GetStage(Vector3 id)
	{
		if (stages.Count == 0 || !stages.ContainsKey(id))
		{
			Debug.LogWarning("StageDatabase:GetStage - invalid ID:" + id);
            // An unknown id falls back to the first loaded stage instead of returning null; with
            // no stages loaded, this line throws.
            return stages[stageIds[0]];
		}
		
		return stages[id];
	}

    public static Stage GetStage(int serverID)
    {
        if (stagesByServerId.Count == 0 || !stagesByServerId.ContainsKey(serverID))
        {
            Debug.LogWarning("StageDatabase:GetStage - invalid server ID:" + serverID);
            return stages[stageIds[0]];
        }

        return stagesByServerId[serverID];
    }

    public static Stage GetStageByName(string name)
    {
        Vector3 id = GetStageIdByName(name);

        if (id != Vector3.zero)
        {
            return stages[id];
        }

        return null;
    }

    public static Stage GetStageByIndex(int index)
    {
        if (index < 0)
        {
            // A negative index counts from the end, e.g. -1 gives the last stage.
            index = StageDatabase.stagesTotal + index;
        }

        return StageDatabase.stages[StageDatabase.stageIds[index]];
    }

	// used by GameManager.ResetStaticVariables()
	public static void StaticReset()
	{
		// These collections are static and outlive scenes, so they must be cleared before the
		// database is read again, or duplicate keys would throw.
		stages.Clear();
        stagesByServerId.Clear();
        skyNames.Clear();
		stageIds.Clear();
		
		stagesTotal = 0; 
	}
}
