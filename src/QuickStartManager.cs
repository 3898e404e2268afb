using System;
using UnityEngine;

/// <summary>
/// Quick start manager. Automates all the process of starting the game with a particular card set
/// </summary>
public class QuickStartManager : MonoBehaviour {

	#region singleton
	private static QuickStartManager _instance;

	public static QuickStartManager instance
	{
		get
		{
			if (_instance == null)
				_instance = GameObject.Find("ManagerScripts").GetComponent<QuickStartManager>();
				
			return _instance;
		}
	}
	#endregion
	
	/// <summary>
	/// The automatic skills in particulat order it's used.
	/// You can also add same card more than 1.
	/// </summary>
	public enum SkillName
	{
		NONE,
		Blink,
		Book_of_Fire,
		Book_of_Shadow,
		Book_of_Water,
		Coffee,
		Digest_Plus,
		Droids_x2,
		Droids_x4,
		Fire_Pillar,
		Fireball,
		Friendly_Shark,
		Frog_Jump,
		Frying_Pan,
		Geyser,
		Grown_Lulu,
		Hammer_Time,
		Ice_Shields_x2,
		Invisible_Hat,
		Laser,
		Lucifers_Hall,
		Lulu,
		Missile,
		Petrol,
		Photosynthesis,
		Recoil,
		Shelley,
		Sleight_of_Hand,
		Snow_Boulder,
		Snowball,
		Trophy_Attack
	}

	#region public variables
	
	/// <summary>
	/// The is quick start stage. Turn this on to start the story mode automatically
	/// </summary>
	public bool isQuickStartStage;
	
	/// <summary>
	/// The is quick start infinity. Turn this on to start the infinity mode automatically. The isQuickStartStage overrides it
	/// </summary>
	public bool isQuickStartInfinity;
	
	/// <summary>
	/// The is quick start empty stage. Turn this on you will get a stage or map (Outback and onwards) loaded without any monsters
	/// </summary>
	public bool isQuickStartEmptyStage;


	/// <summary>
	/// The skill in quick start. Make sure you set concrete amount of skills in the list if you want automatic start
	/// </summary>
	public SkillName[] skillInQuickStart = new SkillName[4];
	
	/// <summary>
	/// The quick start story mode stage. Make sure this is a story mode stage
	/// </summary>
	public Vector3 quickStartStage = new Vector3(100,100,100);
	
	/// <summary>
	/// The quick start empty stage. Make sure this is a valid stage.
	/// </summary>
	public Vector3 quickStartEmptyStage = new Vector3(101,101,101);



#endregion

	
	/// <summary>
	/// Awake this instance. Destroys this script and warns if any quick start is enabled
	/// </summary>
	void Awake()
	{
		// Destroy takes effect at the end of the frame, so the rest of Awake still runs, but Start
		// and the delayed QuickStart will not run on this component.
		Destroy(this);
		
		// check if singelton already instatiated
		if (_instance == null)
			_instance = this;
		
		// check if any quick start mode is enabled
		if (isQuickStartStage || isQuickStartInfinity || isQuickStartEmptyStage)
		{
			// This message is logged as an error so it stands out whenever any quick start flag is
			// left ticked.
			Debug.LogError(@"QuickStartManager:Start - one of the Quick game buttons are ticked. Caution if either one is ticked it will cause the game to go offline.");
		}
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		//-----------------------------------
	    // QUICK START
        //-----------------------------------
	    if (isQuickStartStage || isQuickStartInfinity || isQuickStartEmptyStage)
        {
            // The skill list has to be set before the stage starts, so it is built here, ahead of
            // the delayed QuickStart.
            SetSkillList();

            // The half-second delay leaves time for other managers to finish their own Start
            // before the stage is selected.
            Invoke("QuickStart", 0.5f);
        }
    }

    /// <summary>
    /// Quick start the game
    /// </summary>
    public void QuickStart()
    {
        DisableLogo();
		
		Vector3 stage = Vector3.zero;
		// If more than one flag is ticked, story mode wins, then infinity, then the empty stage.
		if (isQuickStartStage)
		{
			stage = quickStartStage;
		}
		else if (isQuickStartInfinity)
		{
			// Infinity mode is chosen by the stage id 9|9|9.
			stage = Vector3.one * 9;
		}
		else if (isQuickStartEmptyStage)
		{
			 stage = quickStartEmptyStage;
		}
		else
		{
			return;
		}
		
		StageManager.SelectStage(stage);
		// The prepare screen is opened before the game starts, so this order matches a normal
		// start from the menu.
		UIPrepareGame.Toggle(true);
		GameManager.StartGame();
	    AddGemCoinEnergy();
    }


	/// <summary>
	/// Disables the logo. Helps remove weird issues when logo stays active after game start
	/// </summary>
	void DisableLogo()
	{
		GameObject logo = GameObject.Find("RALVATECLogoAnim");
		if(logo != null)
		{
			logo.SetActive(false);
		}
	}

	/// <summary>
	/// Sets the skill list used in SkillManager
	/// </summary>
	void SetSkillList()
	{
		// SkillManager.skillStrs holds exactly four slots; an inspector array longer than four
		// throws, and a shorter one leaves the remaining slots null.
		SkillManager.skillStrs = new string[4];

        string[] cardList = GameManager.GetCardsSetByColor(String.Empty);

		if (skillInQuickStart != null)
		{
			for (int i = 0; i < skillInQuickStart.Length; i++)
			{
				string cardName = skillInQuickStart[i].ToString();
				
				if (string.IsNullOrEmpty(cardName) || cardName == "NONE")
				{
					// A NONE entry falls back to the card at the same position in the default card
					// set.
					SkillManager.skillStrs[i] = cardList[i];
				}
				else
				{
					// Enum names cannot contain spaces or apostrophes, so underscores become
					// spaces, and Lucifers_Hall needs its apostrophe added back to match the card
					// name.
					cardName = cardName.Replace("_", " ");
					
					if (cardName == "Lucifers Hall")
					{
						cardName = "Lucifer's Hall";
					}
					
					SkillManager.skillStrs[i] = cardName;
				}
			}
		}
		else
		{
			SkillManager.skillStrs = GameManager.GetCardsSetByColor(String.Empty);
		}

		SkillManager.Initialize();

		// card already removed from inventory when select from deck
		// we still need them in-game
		UIFriendItems.boosterFriendStats = new PlayerStats(0, PlayerStatsType.Facebook, string.Empty, string.Empty, 0, null, new DateTime(), null);
		// A booster friend is created here because cards taken from the deck are already out of
		// the inventory, and the game still needs this card available.
		UIFriendItems.boosterFriendStats.card = new CardGameItem(CardDatabase.GetItem("Lucifer's Hall")); 
	}
	#region Other Start Ups

	/// <summary>
	/// Sets the gems and coins to 999999 and fills the energy.
	/// </summary>
	void AddGemCoinEnergy()
	{
		CoinsGemsManager.SetCurrency(ShopItemType.Coin, 999999);
		CoinsGemsManager.SetCurrency(ShopItemType.Gem, 999999);
		
		if (StaminaManager.instance != null)
			StaminaManager.FillStamina();
	}
	
	#endregion
}
