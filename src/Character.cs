/*
 * Holds one playable character: fixed data parsed from a CSV row, buff values derived from its two
 * skill ids, and progress kept in PlayerPrefsX under "Character" plus the id. Progress means
 * ownership, level, exp and power-up points. The constructor parses the row and then loads the
 * saved progress, and Write stores the same seven values in the same order. The methods that
 * change progress each end with Write. Derived properties turn the data into localized text, icon
 * lookups, costs and level figures.
 */
using UnityEngine;

public class Character
{
	/// <summary>
	/// Prefix of the save key, so id 4 is stored as "Character4".
	/// </summary>
	public const string KEY_CHARACRER = "Character";

	public int index = 0;
	public int id = 1;
	public string name;
	public string description;
	// === Skill === //
	public int skillOneId;
	public int skillOneAmount;
	public int skillTwoId;
	public int skillTwoAmount;
	public ShopItemType costType = ShopItemType.Gem;
	public int costAmount;
	public string productId;
	public float scale = 5f;
	public Vector3 ccCenter;
	public float ccRadius;
	public float ccHeight;
	public Vector3 cCenter;
	public float cRadius;
	public float cHeight;
	public Vector3 uiPosition;
	public Vector3 uiRewardPosition;

	//buffs
	public int jumpCounterBuff;
	/// <summary>
	/// These buff fields are filled by SetCharacterSkill from the skill ids, not read straight from
	/// the CSV.
	/// </summary>
	public int defBuff;
	public int rainbowBuff;
	public int hpBuff;
	public int mpBuff;
	public int candyBuff;
	public int milkBuff;
	public float speedBuff;
	public float sharkSaveBuff;

	// info for cards
	public string cardSkillOne;
	public string cardSkillTwo;

	//character info
	public bool owned;
	public int level = 1;
	public int exp;
	public int powerupHP;
	public int powerupMP;
	public int powerupCandy;
	public int powerupMilk;

	public GameObject gameObject;
	public ClothingChanger clothingChanger;

	public string prefabName
	{
		get
		{
			// Removes spaces, so "Tiny Bear" becomes "TinyBear".
			return this.name.Replace(" ", string.Empty);
		}
	}

	public string firstNameLocalized
	{
		get {
			return StringHelper.Localize(this.name.Split (' ') [0]);
		}
	}

	public string skillOneStr
	{
		get
		{
			// An amount above zero is passed as the {0} argument of the skill's text. Otherwise
			// the text is localized as it is.
			if (skillOneAmount > 0) {
				return StringHelper.Localize(CharacterDatabase.skills[skillOneId], new string[] {"" + skillOneAmount});
			}

			return StringHelper.Localize(CharacterDatabase.skills[skillOneId]);
		}
	}

	public string skillTwoStr
	{
		get
		{
			if (skillTwoAmount > 0) {
				return StringHelper.Localize(CharacterDatabase.skills[skillTwoId], new string[] {"" + skillTwoAmount});
			}
			
			return StringHelper.Localize(CharacterDatabase.skills[skillTwoId]);
		}
	}

	public string skill
	{
		get
		{
            // Each line appears only for an id above 0, but the newline is always added, so a
            // character with only skill two shows an empty first line.
            return (skillOneId > 0 ? StringHelper.Localize("Skill 1: {0}", new string[] { skillOneStr }) : string.Empty) + "\n" +
                    (skillTwoId > 0 ? StringHelper.Localize("Skill 2: {0}",new string[] { StringHelper.Localize(skillTwoStr) }) : string.Empty);
		}
	}

	public int nextLevelExp
	{
		get {
			// levelExp is indexed by level - 1, so level 1 reads entry 0. At max level this
			// returns 0.
			return (this.level < CharacterLevelDatabase.maxLevel) ? CharacterLevelDatabase.levelExp [this.level - 1] : 0;
		}
	}

	public float expFillAmount
	{
		get
		{
			// The 1f forces float division, so 30 exp of 100 gives 0.3 rather than 0.
			return 1f * this.exp / this.nextLevelExp;
		}
	}

	public int pointsAvailable
	{
		get {
			// Each level grants two points, minus those spent: level 3 with 2 HP and 1 MP points
			// leaves 6 - 3 = 3.
			return this.level * 2 
                - this.powerupHP - this.powerupMP - this.powerupCandy - this.powerupMilk;
		}
	}

	public string validateChecksumStr
	{
		get {
			string checkSumStr = string.Empty;

			if (this.owned) {
                // Pipe-joined progress, with a trailing pipe. For example, id 2, level 3, exp 40
                // and points 1, 2, 0, 0 gives "2|3|40|1|2|0|0|". Unowned characters give an empty
                // string.
                checkSumStr += id + "|" + level + "|" + exp + "|" +
                    powerupHP + "|" + powerupMP + "|" + powerupCandy + "|" + powerupMilk + "|";
				return checkSumStr;
			}

			return checkSumStr;
		}
	}

    public bool canResetPoints
    {
        get
        {
            // True once any point has been spent.
            return (pointsAvailable == (level * 2)) ? false : true;
        }
    }

	public bool reachedMaxLevel
	{
		get
		{
			return (this.level == CharacterLevelDatabase.maxLevel);
		}
	}

	public Texture iconTexture
	{
		get
		{
			// Lowercases the name and turns spaces into underscores, so "Tiny Bear" looks up
			// "characters_tiny_bear".
			return CharacterDatabase.GetIconTexture(
                "characters_" + this.name.ToLower().Replace(" ", "_"));
		}
	}

    public Sprite iconSprite
    {
        get {
            return CharacterDatabase.GetIconSprite(
            "characters_" + this.name.ToLower().Replace(" ", "_"));
        }
    }

    public bool isNotForSale {
        get {
            // A cost type of None with no product id means not for sale; with a product id it
            // means an in-app purchase (next property).
            return (this.costType == ShopItemType.None && string.IsNullOrEmpty(productId));
        }
    }

    public bool isIAP {
        get {
            return (this.costType == ShopItemType.None && !string.IsNullOrEmpty(productId));
        }
    }

	public string costString
	{
		get
		{
            if (this.isIAP) {
                // In-app purchases show the store price string; other characters show the amount
                // as text.
                return BillingManager.GetProductPriceString(productId);
            }
            else {
                return string.Empty + this.costAmount;
            }
		}
	}

	public Character(string[] cols)
	{
		// Columns are read in a fixed order through idx. The cost-type column decides whether the
		// next column is an amount or a product id, so either layout uses one column.
		int idx = 0;
		this.id = CSVHelper.GetInt(cols[idx++], 0);
		this.name = cols[idx++];
		this.description = cols[idx++];
		this.skillOneId = CSVHelper.GetInt(cols[idx++], 0);
		this.skillOneAmount = CSVHelper.GetInt(cols[idx++], 0);
		// Each skill's buff fields are set as soon as its id and amount are read.
		this.SetCharacterSkill(this.skillOneId, this.skillOneAmount);
        this.skillTwoId = CSVHelper.GetInt(cols[idx++], 0);
        this.skillTwoAmount = CSVHelper.GetInt(cols[idx++], 0);
        this.SetCharacterSkill(this.skillTwoId, this.skillTwoAmount);

        int costType = CSVHelper.GetInt(cols[idx++], 0);
        // A negative cost type marks an in-app purchase. A product id shorter than five characters
        // is dropped to null, which makes the character not for sale.
        if (costType >= 0) {
            this.costType = (ShopItemType)costType;
            this.costAmount = CSVHelper.GetInt(cols[idx++], 0);
        }
        else {
            this.costType = ShopItemType.None;
            this.productId = cols[idx++];
            if (this.productId.Length < 5) {
                this.productId = null;
            }
        }

		this.scale = CSVHelper.GetFloat(cols[idx++], 0f);
		this.ccCenter = CSVHelper.GetVector3 (cols[idx++], new Vector3());
		this.ccRadius = CSVHelper.GetFloat(cols[idx++], 0f);
		this.ccHeight = CSVHelper.GetFloat(cols[idx++], 0f);
		this.cCenter = CSVHelper.GetVector3 (cols[idx++], new Vector3());
		this.cRadius = CSVHelper.GetFloat(cols[idx++], 0f);
		this.cHeight = CSVHelper.GetFloat(cols[idx++], 0f);
		this.uiPosition = CSVHelper.GetVector3 (cols[idx++], Vector3.zero);
		this.uiRewardPosition = CSVHelper.GetVector3 (cols[idx++], Vector3.zero);

		// Seven saved ints, defaulting to 0, in the order Write uses: owned flag, level, exp, then
		// HP, MP, candy and milk points.
		int[] datas = PlayerPrefsX.GetIntArray(KEY_CHARACRER + this.id, 0, 7);

		// The first character is already owned
		if (this.id == 1)
		{
			// Id 1 counts as owned whatever is saved.
			this.owned = true;
		} 
		else
		{
			this.owned = (datas[0] == 1);
		}
			
		// A saved 0, meaning nothing stored, becomes level 1.
		this.level = Mathf.Max(datas[1], 1);
		this.exp = datas[2];
		this.powerupHP = datas[3];
		this.powerupMP = datas[4];
		this.powerupCandy = datas[5];
		this.powerupMilk = datas[6];
	}
	
	/// <summary>
	/// Copies the CSV-derived data and reapplies the skills, leaving id, index and saved progress
	/// unchanged.
	/// </summary>
	public void CloneFrom(Character c)
	{
		this.name = c.name;
		this.description = c.description;
        this.skillOneId = c.skillOneId;
		this.skillOneAmount = c.skillOneAmount;
        this.SetCharacterSkill(this.skillOneId, this.skillOneAmount);
        this.skillTwoId = c.skillTwoId;
        this.skillTwoAmount = c.skillTwoAmount;
        this.SetCharacterSkill(this.skillTwoId, this.skillTwoAmount);

        this.costType = c.costType;
        this.costAmount = c.costAmount;
        this.productId = c.productId;

		this.scale = c.scale;
		this.ccCenter = c.ccCenter;
		this.ccRadius = c.ccRadius;
		this.ccHeight = c.ccHeight;			
		this.cCenter = c.cCenter;
		this.cRadius = c.cRadius;
		this.cHeight = c.cHeight;
		this.uiPosition = c.uiPosition;
		this.uiRewardPosition = c.uiRewardPosition;
	}

	public void Write()
	{
		// The order must match the constructor's reads of the saved array.
		int [] datas = new int[] { owned? 1 : 0, this.level, this.exp, this.powerupHP, this.powerupMP, this.powerupCandy, this.powerupMilk };
		PlayerPrefsX.SetIntArray(KEY_CHARACRER + this.id, datas);
	}

	#region Character Skills
	public void ToggleCharacterSkills (bool isActivated = true) 
	{
        ToggleCharacterSkill(isActivated, this.skillOneId);
        ToggleCharacterSkill(isActivated, this.skillTwoId);
	}

	public void SetCharacterSkill (int skillId, int skillAmount) 
	{
		switch (skillId)
		{
			// Skill ids are the enum value plus one, so 0 falls to default as no skill. Most cases
			// copy the amount into a buff field.
			case (((int)SkillManager.CharacterSkillType.MoreJump) + 1):
				this.jumpCounterBuff = skillAmount;
				break;
			case (((int)SkillManager.CharacterSkillType.IronBrown) + 1):
				this.defBuff = skillAmount;
				break;
			case (((int)SkillManager.CharacterSkillType.GlidingMachine) + 1):
                break;
            case (((int)SkillManager.CharacterSkillType.AnglePotion) + 1):
                // The amount is a percentage: 25 becomes 0.25.
                this.sharkSaveBuff = (skillAmount / 100f);
				break;
            case (((int)SkillManager.CharacterSkillType.ThunderBootsFall) + 1):
				this.speedBuff = skillAmount;
				break;
            case (((int)SkillManager.CharacterSkillType.CometRun) + 1):
                // Binds DoCometRun on the controller present at this call as the world-change
                // skill. The amount is stored in skillOneAmount whichever slot held the id.
                this.changeWorldSkillOne = MainCharacter.bc.DoCometRun;
                this.skillOneAmount = skillAmount;
				break;
            case (((int)SkillManager.CharacterSkillType.GentleGlide) + 1):
                break;
            // The id after GentleGlide's sets mpBuff.
            case (((int)SkillManager.CharacterSkillType.GentleGlide) + 2):
				this.mpBuff = skillAmount;
				break;
			case (((int)SkillManager.CharacterSkillType.SodaFountain) + 1):
                this.milkBuff = skillAmount;
				break;
            case (((int)SkillManager.CharacterSkillType.RainbowLandGlade) + 1):
                // Fixed at 3, whatever the amount.
                this.rainbowBuff = 3;
				break;
            case (((int)SkillManager.CharacterSkillType.UndergroundStrength) + 1):
                this.hpBuff = skillAmount;
				break;
            case (((int)SkillManager.CharacterSkillType.GeyserJump) + 1):
                this.cardSkillOne = "Geyser";
                this.jumpCounterBuff = 1;
                break;
			default: // None
				break;
		}
	}

	public void ToggleCharacterSkill (bool isActivated, int skillId) 
	{
		switch (skillId)
		{
            // only used for gliding now.
            case (((int)SkillManager.CharacterSkillType.GentleGlide) + 1):
                MainCharacter.bc.ToggleGliding(isActivated);
				break;
			default: // None
				break;
		}
	}

	public static void ResetAllCharacterSkills () 
	{
		// Turns gliding off without checking which character is active.
		MainCharacter.bc.ToggleGliding(false);
	}

    private delegate void CharacterSkill(float a);
    public void DoChangeWorldSkill(float duration = -1)
    {
        if (changeWorldSkillOne != null)
        {
            // A duration of -1 passes the stored skill amount instead of a duration.
            if(duration==-1)
                changeWorldSkillOne(skillOneAmount);
            else
                changeWorldSkillOne(duration);
        }
        if (changeWorldkillTwo != null)
        {
            if (duration == -1)
                changeWorldkillTwo(skillTwoAmount);
            else
                changeWorldkillTwo(duration);
        }
    }

    private CharacterSkill changeWorldSkillOne = null;
    private CharacterSkill changeWorldkillTwo = null;
	#endregion


	public void Set(ServerCharacter sc)
	{
		// A mismatched id is logged and leaves this character unchanged and unsaved.
		if (this.id != sc.id)
		{
			Debug.Log("Character:Set - ID not matched");
			return;
		}

		this.owned = true;
		this.level = sc.level;
		this.exp = sc.exp;
		this.powerupHP = sc.powerupHP;
		this.powerupMP = sc.powerupMP;
		this.powerupCandy = sc.powerupCandy;
		this.powerupMilk = sc.powerupMilk;

		this.Write();
	}

	public bool GainExp(int gainedExp)
	{
		// Check if must does not exceed the max level
		if (this.level >= CharacterLevelDatabase.maxLevel)
		{
			// Nothing changes and nothing is written at max level.
			return false;
		}

		// Gain and level up with exceeding exp
		bool isLevelUp = false;
		// Crosses at most one level per call. Example: exp 80 plus 50 against a need of 100 gives
		// 80 - (100 - 50) = 30 at the new level.
		if (this.exp + gainedExp >= this.nextLevelExp)
		{
			this.exp -= (this.nextLevelExp - gainedExp);
			this.level++;

			if (this.reachedMaxLevel)
			{
				// Reaching the max level clears exp.
				this.exp = 0;
			}

			this.DoLevelUp();
			isLevelUp = true;
		}
		// Gain without level up
		else
		{
			this.exp += gainedExp;
		}

		this.Write();
		return isLevelUp;
	}

	public void DoLevelUp()
	{		
		// Track analytics
		GameAnalytics.CharacterLevelUpEvent();
	}
	
	public void LevelUpHP()
	{
		this.powerupHP++;
		this.Write();
	}
	
	public void LevelUpMP()
	{
		this.powerupMP++;
		this.Write();
    }

    public void LevelUpCandy()
    {
        this.powerupCandy++;
        this.Write();
    }

    public void LevelUpMilk()
    {
        this.powerupMilk++;
        this.Write();
    }

	public void ResetPowerupPoints()
	{
		this.powerupHP = 0;
		this.powerupMP = 0;
		this.powerupCandy = 0;
        this.powerupMilk = 0;
		this.Write();
	}
	
	public void Reset()
	{
		// ResetPowerupPoints does the Write, after level and exp are cleared, so all seven values
		// are saved together.
		this.owned = false;
		this.level = 1;
		this.exp = 0;
		
		this.ResetPowerupPoints();
	}

    public override string ToString()
    {
        return string.Format("[Character: id={0}, index={1}, name={2}, costAmount={3}, " +
            "owned={4}, level={5}, exp={6}, powerupHP={7}, powerupMP={8}, powerupCandy={9}, " +
            "powerupMilk={10}]", id, index, name, costAmount, owned, level, exp, powerupHP,
            powerupMP, powerupCandy, powerupMilk);
    }

    public void PrintBuff()
    {
        Debug.Log("jumpCounterBuff: " + jumpCounterBuff);
        Debug.Log("defBuff: " + defBuff);
        Debug.Log("rainbowBuff: " + rainbowBuff);
        Debug.Log("hpBuff: " + hpBuff);
        Debug.Log("mpBuff: " + mpBuff);
        Debug.Log("candyBuff: " + candyBuff);
        Debug.Log("milkBuff: " + milkBuff);
        Debug.Log("speedBuff: " + speedBuff);
        Debug.Log("sharkSaveBuff: " + sharkSaveBuff);


    }
	
}
