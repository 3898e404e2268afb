/*
 * Runs the front page menu as a singleton MonoBehaviour whose static helpers let other screens
 * show or hide its button bars, "new" badges and information panels. Awake stores the instance and
 * subscribes to the network connect and disconnect events; OnEnable and Start then refresh the
 * badges and pick the endless or story layout from UIWorldMap.isOnEndlessMenu. Most Show handlers
 * return early while UIActiveManager.isAtGameStart or LandsGenerator.endlessMode is set. Otherwise
 * they open their screen, usually switching the status bar, entering a game state and hiding the
 * front page bars with ToggleAll(false). Static members dereference instance, so they need Awake
 * to have run first.
 */
using UnityEngine;

public class UIFrontpage : MonoBehaviour
{
	/// <summary>
	/// True while either ranking scroll view is being dragged; reading it before Awake throws a
	/// NullReferenceException because instance is still null.
	/// </summary>
	public static bool isRankViewDragging
	{
		get
		{
			if(instance.friendScrollView.isDragging || instance.worldScrollView.isDragging)
			{
				return true;
			}
			
			return false;
		}		
	}
	/// <summary>
	/// The shop stays locked until the latest unlocked stage server id reaches 5: id 4 gives
	/// locked, id 5 gives open.
	/// </summary>
	public static bool isLockShop
	{
		get
		{
			return StageManager.latestUnlockedStageServerId < 5;
		}	
	}
	/// <summary>
	/// The deck unlocks one stage earlier than the shop, at id 4.
	/// </summary>
	static bool isLockDeck
	{
		get
		{
			return StageManager.latestUnlockedStageServerId < 4;
		}	
	}
	
	/// <summary>
	/// Assigned in Awake and read by every static helper in this class.
	/// </summary>
	public static UIFrontpage instance;
	public GameObject disableMaskGO;
	public GameObject rightBarGO;
	public GameObject bottomLeftGO;
	
	public GameObject dailyMissionBtnGO;
	public GameObject lotteryBtnGO;
	public GameObject loginGiftBtnGO;
	public GameObject giftPackBtnGO;
	public GameObject moreGameBtnGO;
	
	public GameObject deckBtnNewGO;
	public GameObject medalBtnNewGO;
	public GameObject dailyMissionBtnNewGO;
	public GameObject lotteryBtnNewGO;
	public GameObject loginGiftBtnNewGO;

	public GameObject characterSlotGO;
	
	public GameObject friendRankPanelGO;
	UICharacterMenuSlot characterSlot;
    
	public UIScrollView friendScrollView = null;
	public UIScrollView worldScrollView = null;
	
	public bool debugMode = false;
	
	void Awake()
	{
		instance = this;
		// One handler serves both events, because ToggleOnlineButtonColors reads the current
		// offline flag itself rather than relying on which event fired.
		NetworkManager.connectedInternetEvent += ToggleOnlineButtonColors;
		NetworkManager.disconnectedInternetEvent += ToggleOnlineButtonColors;
		characterSlot = characterSlotGO.GetComponent<UICharacterMenuSlot>();
        moreGameBtnGO.SetActive(true);
	}
	
	/// <summary>
	/// Runs each time the front page is re-enabled, so the mask is cleared and the lottery and
	/// login gift badges are rechecked; the medal and deck badges are refreshed only in Start.
	/// </summary>
	void OnEnable()
	{
		ToggleDisableMask(false);
		CheckNewLottery();
		CheckNewLoginGift();
	}
	
	void Start()
	{
		CheckNewMedal();
		UpdateDeckButtonNew();
		ToggleRightBar();
		// On the endless menu the rank panel replaces the character slot; in story mode the
		// character slot is shown instead.
		SwitchInformationPanels(UIWorldMap.isOnEndlessMenu);
		UIStatusBar.SwitchUpDownButtons(UIWorldMap.isOnEndlessMenu);
		
		if(UIWorldMap.isOnEndlessMenu)
		{
			ShowEndlessFrontPage();
			// Passing false explicitly is needed: a call with true would return early on the
			// endless menu and leave the buttons in whatever state they already had.
			ToggleBottomLeftButtons(false);
		}
		else
		{
			ToggleBottomLeftButtons();
			ShowStoryFrontPage();
		}
	}
	
	public static void ToggleDisableMask(bool isShown = true)
	{
		instance.disableMaskGO.SetActive(isShown);
	}
	
	public static void CheckNewMedal()
	{
		// If the medal database does not exist yet, the badge is left unchanged instead of being
		// turned off.
		if(MedalDatabase.instance != null)
		{
			ToggleMedalButtonNew(MedalDatabase.hasReward);
		}
	}
	
	public static void CheckNewLottery()
	{
		if(UILottery.instance != null)
		{
			ToggleLotteryButtonNew(UILottery.hasFreeDraw);
		}
	}
	
	public static void CheckNewLoginGift()
	{
		if(LoginGiftDatabase.instance != null)
		{
			ToggleLoginGiftButtonNew(LoginGiftDatabase.isCollectable);
		}
	}
	
	/***** button setting *****/
	public static void UpdateDeckButtonNew()
	{
		// The badge is on whenever at least one new card is counted.
		instance.deckBtnNewGO.SetActive(CardLibrary.newItemsTotal > 0);
	}
	
	public static void ToggleDailyMissionButtonNew(bool isEnabled = true)
	{
		instance.dailyMissionBtnNewGO.SetActive(isEnabled);
	}
	
	public static void ToggleMedalButtonNew(bool isEnabled = true)
	{
		instance.medalBtnNewGO.SetActive(isEnabled);
	}
	
	public static void ToggleLotteryButtonNew(bool isEnabled = true)
	{
		instance.lotteryBtnNewGO.SetActive(isEnabled);
	}

	public static void ToggleLoginGiftButtonNew(bool isEnabled = true)
	{
		// Unlike the other badge toggles, this one tolerates a missing instance, so it can be
		// called before Awake.
		if(instance != null)
			instance.loginGiftBtnNewGO.SetActive(isEnabled);
	}
	
	public static void ToggleOnlineButtonColors()
	{
		// When NetworkManager reports offline, the three online-only buttons are recoloured as
		// unavailable.
		bool isOnline = !NetworkManager.isOffline;
		
        UIHelper.ToggleButtonColor(instance.dailyMissionBtnGO, isOnline);
		UIHelper.ToggleButtonColor(instance.lotteryBtnGO, isOnline);
		UIHelper.ToggleButtonColor(instance.loginGiftBtnGO, isOnline);
	}
	
	/******* buttons shower *****/
	public static void ToggleAll(bool isShown = true)
	{
		ToggleRightBar(isShown);
		ToggleBottomLeftButtons(isShown);
	}
	
	public static void ToggleRightBar(bool isShown = true)
	{
		instance.rightBarGO.SetActive(isShown);
		
		// Showing the bar also refreshes the player name: the social platform user name if the
		// local user is authenticated, otherwise MyInfo.myDisplayName.
		if(isShown)
		{
			if(UnityEngine.Social.localUser.authenticated)
			{
				instance.characterSlot.SetPlayerName(UnityEngine.Social.localUser.userName);
			}
			else
			{
				instance.characterSlot.SetPlayerName(MyInfo.myDisplayName);
			}
		}
	}
	
	public static void ToggleBottomLeftButtons(bool isShown = true)
	{
		// A request to show is ignored on the endless menu, but a request to hide always goes
		// through.
		if(UIWorldMap.isOnEndlessMenu && isShown)
		{
			//do not turn on the bottom left buttons while on endless menu
			return;
		}
		
		instance.bottomLeftGO.SetActive(isShown);
	}
	
	public void ShowClothingShop()
	{
		if(UIActiveManager.isAtGameStart || LandsGenerator.endlessMode)
		{
			return;
		}
		
		UIStatusBar.SwitchMode(true);
		UIShop.ShowClothingShop();
		ToggleAll(false);
	}
	
	public void ShowCardsShop()
	{
		if(UIActiveManager.isAtGameStart || LandsGenerator.endlessMode)
		{
			return;
		}
		
		// The lock is checked after the game-start and endless guard; when locked, a confirm
		// message appears and the front page stays visible.
		if(isLockShop)
        {
        	UIConfirm.ShowShopIsLocked();
            return;
        }
		
		UIStatusBar.SwitchMode(true);
		UIShop.ShowCardsShop();

		ToggleAll(false);
	}
	
    public void ShowPetShop()
    {
        if(UIActiveManager.isAtGameStart || LandsGenerator.endlessMode)
        {
            return;
        }
		
		// ShowPets repeats the same guard, so its static entry point is safe to call directly from
		// elsewhere.
		ShowPets();
    }

    public static void ShowPets()
    {
        if (UIActiveManager.isAtGameStart || LandsGenerator.endlessMode)
        {
            return;
        }

        UIStatusBar.SwitchMode(true);
        UIPets.instance.Show();
        ToggleAll(false);
    }
	
	
	public static void ResetNewCardsCount()
	{
		// Acts only when the counter is positive: it zeroes the counter, clears the per-card new
		// flags, then hides the deck badge.
		if(CardLibrary.newItemsTotal > 0)
		{
			CardLibrary.newItemsTotal = 0;
			CardLibrary.instance.ClearAllCardsNew();
			UpdateDeckButtonNew();
		}
	}
	
	public void ShowDeck()
	{
		if(UIActiveManager.isAtGameStart || LandsGenerator.endlessMode)
		{
			return;
		}
		
		if(isLockDeck)
		{
			UIConfirm.ShowDeckIsLocked();
			return;
		}
		
		UIStatusBar.SwitchMode(true);
		GameState.SwitchState_Enter(CurrentGameState.Deck);
		UILibrary.Toggle();
		UIMenu.ToggleBackgroundMask(true);
		UILibrary.instance.InitializeDetailSlots();
		ToggleAll(false);
	}
	
	public static void ShowBriefDeck()
	{
		// If ShowDeck returned early because of its guard or lock, the brief and detail panels of
		// UILibrary.instance are still switched.
		instance.ShowDeck();
		UILibrary.instance.panelDetailGO.SetActive(false);
		UILibrary.instance.panelBriefGO.SetActive(true);
	}
	
	public static void ShowStatsLevelUp()
	{
		instance.WaitAndShowStatsLevelUp();
	}
	
	public void WaitAndShowStatsLevelUp()
	{
		// Invoke looks the method up by its name string, so renaming DoShowStatsLevelUp stops this
		// call without a compile error.
		Invoke("DoShowStatsLevelUp",0.5f);
	}
	
	void DoShowStatsLevelUp()
	{
		ShowStats();
		// Runs even if ShowStats returned early.
		UIStats.PlayLevelUpAnimation();
	}
	
	public static void ShowStats()
	{
		if(UIActiveManager.isAtGameStart || LandsGenerator.endlessMode)
		{
			return;
		}

		// Does nothing if the stats panel is already open; if the active character is not owned, a
		// warning is shown instead of the panel.
		if(!UIStats.instance.gameObject.activeSelf)
		{		
			if(!CharacterManager.activeCharacterOwned)
			{
				CharacterManager.ShowActiveCharacterNoOwnedWarning();
				return;
			}			
			
			UIStats.Toggle();
			GameState.SwitchState_Enter(CurrentGameState.Stats);
			//move in front of blue mask
			UIStats.instance.transform.localPosition = Vector3.zero;
			instance.StatsPanelInit();
		}
	}
	
	void StatsPanelInit()
	{
		UIStatusBar.SwitchMode(true);
		TutorialManager.isWaitingLevelUp = false;
		PlanetController.isEnabled = true;		
		// UIStats.Hide is passed along with the background mask, so the mask is tied to closing
		// the stats panel.
		UIMenu.ToggleBackgroundMask(true, UIStats.Hide);
	
		UIStats.instance.ResetClothingChanger();
		
		//Very important..
		//To refresh in case of character level up etc.
		UIStats.instance.Set();
		
		ToggleAll(false);
	}
	
	public void ShowLottery()
	{
		if(UIActiveManager.isAtGameStart || LandsGenerator.endlessMode)
		{
			return;
		}
		
		UILottery.Show();
	}
	
	public void ShowLoginGift()
	{
		if(UIActiveManager.isAtGameStart || LandsGenerator.endlessMode)
		{
			return;
		}
		
		UILoginGift.Show();
	}
	
	public void ShowGiftPackShop()
	{
		if(UIActiveManager.isAtGameStart || LandsGenerator.endlessMode)
		{
			return;
		}
		
		UIGiftPackShop.Show();
	}
	
	public static void SetCharacterToFrontpage()
	{
		CharacterManager.ResetCharacter();
		instance.characterSlot.UpdateSlot(CharacterManager.activeCharacter);
	}
	
	public void ShowDailyMission()
	{
		if(UIActiveManager.isAtGameStart || LandsGenerator.endlessMode)
		{
			return;
		}
		
		DailyMissionManager.Show();
	}
	
	public void ShowMedals()
	{
		if(UIActiveManager.isAtGameStart || LandsGenerator.endlessMode)
		{
			return;
		}
		
		GameState.SwitchState_Enter(CurrentGameState.Medals);
		UIStatusBar.SwitchMode(true);
		UIMedals.Toggle();
		ToggleAll(false);
		UIMenu.ToggleBackgroundMask(true, UIMedals.Hide);		
	}
	
	public void ShowOptions()
	{
		if(UIActiveManager.isAtGameStart || LandsGenerator.endlessMode)
		{
			return;
		}
		
		ToggleAll(false);
		// Options hides the status bar entirely instead of switching its mode as the other screens
		// do.
		UIStatusBar.Toggle(false);
		UIOptions.Toggle();
		UIMenu.ToggleBackgroundMask(true, UIOptions.Hide);
		GameState.SwitchState_Enter(CurrentGameState.Options);
	}
	
	public void ShowFriendRequests()
	{
		if(UIActiveManager.isAtGameStart || LandsGenerator.endlessMode)
		{
			return;
		}
		
		UIFriendRequests.Toggle();
	}
	
	public void ShowEndlessFrontPage()
	{
		// Moves the whole front page to the stored offset for the endless layout; Start chooses
		// between this and the story layout.
		transform.localPosition = endlessPos;
	}
	
	public void ShowStoryFrontPage()
	{
		transform.localPosition = storyPos;
	}
	
	public void QuickStart()
	{
		QuickStartManager.instance.QuickStart();
	}
	
	public static void SwitchInformationPanels(bool isOnEndlessMenu)
	{
		// The rank panel and the character slot are always shown one at a time, never both.
		instance.friendRankPanelGO.SetActive(isOnEndlessMenu);
		instance.characterSlotGO.SetActive(!isOnEndlessMenu);
	}
	
	Vector3 endlessPos = new Vector3(0,0,0);
	Vector3 storyPos = new Vector3(0,0,0);

    public void ShowMoreGame()
    {
        // Unlike the other button handlers, this one has no game-start or endless guard.
        EGameAndroidManager.OnMoreGameClick();
    }
}
