/*
 * Sets up the game scene and holds static state that other code reads. Awake stores the singleton
 * and clears the static flags. Start gives a new install its starter items, then runs the network
 * coroutine: it checks internet, gets server time, registers or checks the player, starts the
 * server fetches and then sets networkInitialized. CheckInternetAndDo waits on that flag before
 * polling internetCheckCallback. CanStartGame and StartGame decide whether a run may begin and
 * switch into it. RestartGame clears statics and reloads the Loading scene, and OnApplicationPause
 * also calls it after a long pause.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using SkillBuff;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Awake sets this to the most recent GameManager. Static helpers such as CheckInternetAndDo
    /// and RestartGame start or stop coroutines through it.
    /// </summary>
    public static GameManager instance;
    public static bool gameplayInitialized = false;
    public static bool networkInitialized = false;
    public static bool isLoadingShown = false;
    /// <summary>
    /// Other code sets both callbacks before calling CheckInternetAndDo. The check callback is
    /// called again every 0.1 s until it sets isInternetCheckSuccessReady, and then the success
    /// callback runs once.
    /// </summary>
    public static EventDelegate.Callback internetCheckCallback = null;
    public static EventDelegate.Callback internetSuccessCallback = null;
    public static bool isInternetCheckSuccessReady = false;

    /// <summary>
    /// Set on each pause and left at its default until the first one, so a resume with no recorded
    /// pause does nothing.
    /// </summary>
    private DateTime gamePausedDateTime;
    /// <summary>
    /// -1 means the value is not loaded yet. The first read caches the stored PlayerPrefs value,
    /// and each set writes straight back to PlayerPrefs.
    /// </summary>
    private static int _totalGamePlayed = -1;
    public static int totalGamePlayed
    {
        get
        {
            if (_totalGamePlayed == -1) _totalGamePlayed = PlayerPrefs.GetInt("TotalGamePlayed");
            return _totalGamePlayed;
        }
        set
        {
            _totalGamePlayed = value;
            PlayerPrefs.SetInt("TotalGamePlayed", _totalGamePlayed);
        }
    }
    public static bool isNewInstall
    {
        // Also true when the key was never saved, because PlayerPrefs.GetInt returns 0 for a
        // missing key.
        get { return totalGamePlayed <= 0; }
    }
    public static bool isEndlessMode
    {
        get { return LandsGenerator.endlessMode; }
    }
    public bool debugMode = false;

    private static bool _isEndlessMainMenu = false;
    public static bool isEndlessMainMenu
    {
        get { return _isEndlessMainMenu; }
        set { _isEndlessMainMenu = value; }
    }

    void Awake()
    {
        // Statics outlive a scene load, so they are cleared on every load. Without this, a reload
        // after RestartGame would still see networkInitialized as true.
        GameManager.instance = this;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        GameManager.networkInitialized = false;
        GameManager.gameplayInitialized = false;
        GameManager.isLoadingShown = false;
        GameManager.internetCheckCallback = null;
        GameManager.internetSuccessCallback = null;
        GameManager.isInternetCheckSuccessReady = false;
        // In server mode, only players with more than one recorded game are forced online.
        if (ServerSettings.SERVER_MODE && GameManager.totalGamePlayed > 1) NetworkManager.instance.ForceInternet();
    }

    void Start()
    {
        // InitializeGame finishes before the network coroutine starts, so a new install already
        // has its starter items when registration uploads cards and clothings.
        InitializeGame();
        InitializeNetwork();
        StartCoroutine(InitDataForNewVersionCoroutine());
    }

    IEnumerator InitDataForNewVersionCoroutine()
    {
        // Waits one frame at a time until StageManager is ready, because the check below reads
        // latestUnlockedStage.
        while (!StageManager.isReady)
        {
            yield return null;
        }

        // Check update new server WorldMap
        if (!GameManager.isNewInstall && StageManager.latestUnlockedStage != null)
        {
            // The PlayerPrefs flag makes this step run once per install, and only for existing
            // players who have an unlocked stage. After the component is added, the flag is set to
            // 1.
            if (PlayerPrefs.GetInt("KEY_INIT_DATA_FOR_NEW_WORLD_MAP", 0) == 0)
            {
                PlayerDataInitForNewWorldMap playerDataInit = gameObject.AddComponent<PlayerDataInitForNewWorldMap>();
                playerDataInit.enabled = true;

                if (PlayerPrefs.GetInt("KEY_INIT_DATA_FOR_NEW_WORLD_MAP", 0) == 0)
                    PlayerPrefs.SetInt("KEY_INIT_DATA_FOR_NEW_WORLD_MAP", 1);
            }
        }
    }

    public void ShowLoading()
    {
        if (debugMode) UnityEngine.Debug.Log("GameManager:ShowLoading()");
        // Nothing is shown when the player has one recorded game or fewer, or when offline.
        // Otherwise the dialog appears only while network setup is still running, and
        // isLoadingShown tells InitializeNetworkCoroutine to hide it.
        if (GameManager.totalGamePlayed <= 1) return;
        if (NetworkManager.isOffline) return;
        if (!GameManager.networkInitialized)
        {
            UILoadingDialogue.Show("GameManager:ShowLoading", 20f, null);
            GameManager.isLoadingShown = true;
        }
    }

    public void InitializeNetwork()
    {
        StartCoroutine(InitializeNetworkCoroutine());
    }

    IEnumerator InitializeNetworkCoroutine()
    {
        if (debugMode) UnityEngine.Debug.Log("GameManager:InitializeNetworkCoroutine()");
        // Every later step depends on NetworkManager.isOffline, so this check must finish first.
        yield return StartCoroutine(NetworkManager.instance.EnsureInternet(false));
        if (NetworkManager.isOffline)
        {
            UnityEngine.Debug.LogWarning("No internet, game is played in OFFLINE mode, all functions required server will NOT work.");
            if (MyInfo.myID <= 0) UnityEngine.Debug.LogWarning("Player not registered yet, we saved everying in local now and only register whenever has internet.");
            // When offline, InitializeNetwork is attached to the connect event so the whole
            // sequence runs again once internet returns, and then this run stops.
            NetworkManager.connectedInternetEvent += InitializeNetwork;
            UIFrontpage.ToggleOnlineButtonColors();
            yield break;
        }

        // Server status is fetched without waiting, while server time is awaited before
        // registration or the ID check.
        StartCoroutine(ServerManager.instance.GetServerStatus());
        yield return StartCoroutine(ServerManager.instance.GetServerTime());
        // A myID of 0 or less means there is no server account yet, so one is registered.
        // Otherwise the stored ID is checked and then given to analytics.
        if (MyInfo.myID <= 0) yield return StartCoroutine(this.RegisterAccount());
        else
        {
            yield return StartCoroutine(ServerManager.instance.PostCheckId());
            GameAnalytics.SetPlayerID();
        }
        // These requests start without being awaited, so networkInitialized can become true before
        // they finish.
        StartCoroutine(ServerManager.instance.GetPromotion());
        StartCoroutine(ServerManager.instance.PostLogin());
        StartCoroutine(ServerManager.instance.GetFriendStats());
        StartCoroutine(ServerManager.instance.GetRandomStats());
        StartCoroutine(ServerManager.instance.GetTopStats());
        StartCoroutine(ServerManager.instance.GetFriendRequests());
        // In server mode, validation is awaited before networkInitialized is set. Outside server
        // mode it runs 3 s afterwards and does not block.
        if (GameManager.totalGamePlayed > 1 && ServerSettings.SERVER_MODE) yield return StartCoroutine(ServerManager.instance.GetValidate());
        if (ServerSettings.SERVER_MODE)
        {
            StartCoroutine(ServerManager.instance.SyncWearedClothes());
            StartCoroutine(ServerManager.instance.SyncActiveCharacter());
        }
        GameManager.networkInitialized = true;
        // Outside server mode, the reconnect handler is removed after a full run. In server mode
        // it stays attached.
        if (!ServerSettings.SERVER_MODE) NetworkManager.connectedInternetEvent -= InitializeNetwork;
        if (GameManager.isLoadingShown) UILoadingDialogue.Hide();
        if (GameManager.totalGamePlayed > 1 && !ServerSettings.SERVER_MODE)
        {
            yield return new WaitForSeconds(3);
            StartCoroutine(ServerManager.instance.GetValidate());
        }
    }

    public static void CheckInternetAndDo()
    {
        instance.StartCoroutine(instance.CheckInternetAndDoCoroutine());
    }

    /// <summary>
    /// Shows the loading dialog and ensures internet. When offline, the dialog stays up for at
    /// least 1 s of unscaled time before the need-internet prompt appears. When online, the check
    /// callback is polled, the success callback runs or the failure prompt shows, and the dialog is
    /// hidden on every path.
    /// </summary>
    IEnumerator CheckInternetAndDoCoroutine()
    {
        if (debugMode) UnityEngine.Debug.Log("GameManager:CheckInternetAndDoCoroutine()");

        UILoadingDialogue.Show("GameManager:CheckInternetAndDoCoroutine", -1f, null);
        var startTime = Time.unscaledTime;
        yield return StartCoroutine(NetworkManager.instance.EnsureInternet(false));
        if (NetworkManager.isOffline)
        {
            // Example: if EnsureInternet returned after 0.3 s, this loop waits about 0.7 s more,
            // so the dialog stays up at least 1 s.
            while (Time.unscaledTime - startTime < 1f)
                yield return null;
            UIConfirm.ShowFailedNeedInternet();
            UILoadingDialogue.Hide();
            yield break;
        }

        while (!networkInitialized) yield return null;
        // Reached only after networkInitialized is true, so the callbacks see a finished network
        // setup.
        if (GameManager.internetCheckCallback != null)
        {
            GameManager.isInternetCheckSuccessReady = false;
            // The timeout is 8 s of unscaled time, or 18 s when the player has no ID yet. Example:
            // starting at t=100 with myID 0, polling stops at t=118.
            float timeout = Time.unscaledTime + 8;
            if (MyInfo.myID <= 0) timeout += 10;

            List<EventDelegate> callbackDelegates = new List<EventDelegate>();
            // The check callback runs once before the loop and then once per 0.1 s tick. It has to
            // set isInternetCheckSuccessReady itself to end the wait early.
            callbackDelegates.Add(new EventDelegate(GameManager.internetCheckCallback));
            EventDelegate.Execute(callbackDelegates);
            while (!GameManager.isInternetCheckSuccessReady && Time.unscaledTime < timeout)
            {
                callbackDelegates = new List<EventDelegate>();
                callbackDelegates.Add(new EventDelegate(GameManager.internetCheckCallback));
                EventDelegate.Execute(callbackDelegates);
                yield return new WaitForSeconds(0.1f);
            }
        }
        // When internetCheckCallback is null the ready flag is not reset above, so its earlier
        // value decides between success and failure.
        if (GameManager.isInternetCheckSuccessReady)
        {
            List<EventDelegate> callbackDelegates = new List<EventDelegate>();
            callbackDelegates.Add(new EventDelegate(GameManager.internetSuccessCallback));
            EventDelegate.Execute(callbackDelegates);
        }
        else
        {
            UIConfirm.ShowFailedNeedInternet();
        }
        UILoadingDialogue.Hide();
        yield break;
    }

    /// <summary>
    /// PostPlayer is awaited so the new ID exists. Card, clothing and login uploads then start
    /// without waiting, and the systems that need an account are started. Outside server mode,
    /// local stage completions and local shop and purchase transactions are also synced.
    /// </summary>
    IEnumerator RegisterAccount()
    {
        if (debugMode) UnityEngine.Debug.Log("GameManager:RegisterAccount()");
        UILoadingDialogue.UpdateText(StringHelper.Localize("Registering account from our master server"));
        yield return StartCoroutine(ServerManager.instance.PostPlayer());
        StartCoroutine(ServerManager.instance.PostAllCards(true));
        StartCoroutine(ServerManager.instance.PostAllClothings(true));
        StartCoroutine(ServerManager.instance.PostLogin());

        ServerManager.CheckDailyMissionDatabaseChecksums();
        ServerManager.StartGetLoginGiftCollected();
        QuestDatabase.instance.Start();
        NotificationRemoteManager.instance.Register();
        // Stamina is marked as obtained from the server and reset before its Start runs again.
        StaminaManager.obtainedServerStamina = true;
        StaminaManager.Reset();
        StaminaManager.instance.Start();
        if (!ServerSettings.SERVER_MODE)
        {
            StageManager.instance.SyncLocalStageComplete();
            CoinsGemsManager.instance.SyncLocalShopTransaction();
            CoinsGemsManager.instance.SyncLocalIAPTransaction();
        }
        GameAnalytics.SetPlayerID();

        DailyMissionDatabase.instance.Start();
        LotteryDatabase.instance.Start();
        LoginGiftDatabase.instance.Start();
        QuestDatabase.instance.Start();

        if (debugMode) UnityEngine.Debug.Log("GameManager:RegisterAccount - registed ID: " + MyInfo.myID);
    }

    /// <summary>
    /// Runs only for a new install. It equips and stores the starter card for the saved colour (RED
    /// when none is saved), writes the default owned and worn clothings and reloads them, and
    /// grants 200 coins and 10 gems with matching analytics events.
    /// </summary>
    private void InitializeGame()
    {
        if (GameManager.isNewInstall)
        {
            if (debugMode) UnityEngine.Debug.Log("GameManager:InitializeGame()");
            string card = GameManager.GetCardsByColor(string.Empty);
            CardDeck.Equip(card);
            CardCollection.AddItem(card);

            PlayerPrefsX.SetIntArray("OwnedClothings", new int[]{1, 2, 3});
            // Seven worn slots, where -1 leaves a slot empty. The three ids used are the same
            // three written to OwnedClothings.
            PlayerPrefsX.SetIntArray("WearedClothings", new int[]{2, -1, -1, 3, -1, -1, 1});
            ClothingDatabase.ReloadOwned();
            ClothingChanger.ReadWearedClothings();
            ClothingChanger.instance.Reset(ShopItemType.None, true, true);

            CoinsGemsManager.GainCoins(200);
            CoinsGemsManager.GainGems(10);
            GameAnalytics.BonusCoinStart(200);
            GameAnalytics.BonusGemStart(10);
        }
    }

    /// <summary>
    /// An empty argument reads SelectedColor from PlayerPrefs, defaulting to RED. TEST and any
    /// unknown colour get the same fallback set, and each set lists one card twice.
    /// </summary>
    public static string[] GetCardsSetByColor(string colorSelected = "")
    {
        if (colorSelected == string.Empty) colorSelected = PlayerPrefs.GetString("SelectedColor", "RED");
        switch (colorSelected)
        {
            case "BLACK":
                return new string[]{"Invisible Hat", "Hammer Time", "Sleight of Hand", "Hammer Time"};
            case "BLUE":
                return new string[]{"Snowball", "Snow Boulder", "Friendly Shark", "Snow Boulder"};
            case "RED":
                return new string[]{"Fireball", "Frying Pan", "Petrol", "Frying Pan"};
            case "YELLOW":
                return new string[]{"Laser", "Droids x2", "Recoil", "Laser"};
            case "GREEN":
                return new string[]{"Lulu", "Photosynthesis", "Digest Plus", "Photosynthesis"};
            case "TEST":
            default:
                return new string[]{"Cannon", "Comet", "Dragon", "Comet"};
        }
    }

    /// <summary>
    /// Uses the same empty-argument lookup. Unknown colours fall back to the RED card. For BLACK
    /// and YELLOW the card returned is not the first entry of GetCardsSetByColor.
    /// </summary>
    public static string GetCardsByColor(string colorSelected = "")
    {
        if (colorSelected == string.Empty) colorSelected = PlayerPrefs.GetString("SelectedColor", "RED");
        switch (colorSelected)
        {
            case "BLACK":
                return "Hammer Time";
            case "BLUE":
                return "Snowball";
            case "RED":
                return "Fireball";
            case "YELLOW":
                return "Droids x2";
            case "GREEN":
                return "Lulu";
            default:
                return "Fireball";
        }
    }

    /// <summary>
    /// Unknown colours get GREEN's value. Unlike the two card lookups, an empty string is not
    /// resolved from PlayerPrefs here.
    /// </summary>
    public static Color GetColorCodeByColor(string colorSelected)
    {
        switch (colorSelected)
        {
            case "BLACK":
                return Color.black;
            case "BLUE":
                return new Color(0.329f, 0.671f, 0.945f);
            case "RED":
                return new Color(0.698f, 0.196f, 0.124f);
            case "YELLOW":
                return new Color(0.984f, 0.827f, 0.200f);
            case "GREEN":
                return new Color(0.616f, 0.663f, 0.204f);
            default:
                return new Color(0.616f, 0.663f, 0.204f);
        }
    }

    /// <summary>
    /// Checks run in order and stop at the first failure, each showing its own prompt: active
    /// character not owned, more library items than bag slots, no stamina, then stage access when a
    /// serverID is given outside the endless menu. Any failure plays a click sound.
    /// </summary>
    public static bool CanStartGame(int serverID = -1)
    {
        bool canStartGame = true;
        if (!CharacterManager.activeCharacterOwned)
        {
            CharacterManager.ShowActiveCharacterNoOwnedWarning();
            canStartGame = false;
        }
        else if (CardLibrary.itemsTotal > CharacterBag.bagSize)
        {
            // Asks for the overflow plus one slot. Example: 12 items in a 10-slot bag asks for 3.
            UIExtendBag.AskExtendBag(CardLibrary.itemsTotal - CharacterBag.bagSize + 1);
            canStartGame = false;
        }
        else if (StaminaManager.currentStamina <= 0)
        {
            UIStatusBar.PlayStaminaAnim();
            UIConfirm.ShowNoStamina(UIStatusBar.DoShowStaminaShop);
            canStartGame = false;
        }
        else if (serverID != -1 && !UIWorldMap.isOnEndlessMenu)
        {
            canStartGame = CanStartGameOnStage(serverID);
        }
        if (!canStartGame) AudioManager.instance.PlayUISound(AudioManager.UISoundEffect.MenuClick3);
        return canStartGame;
    }

    /// <summary>
    /// Fails without a prompt for a non-positive id when there is no StageManager. Ids past the
    /// last story stage show the new-world prompt. Otherwise StageManager decides from stars, and a
    /// refusal shows the stars needed beside the current star sum.
    /// </summary>
    private static bool CanStartGameOnStage(int serverID)
    {
        bool canStartGame = true;
        if (serverID <= 0 && StageManager.instance == null)
        {
            canStartGame = false;
        }
        else if (serverID > StageManager.lastStoryStageServerId)
        {
            UIConfirm.ShowNewWorldInWorking();
            canStartGame = false;
        }
        else
        {
            int needStars = 0;
            if (!StageManager.instance.CanEnterThisStage(serverID, out needStars))
            {
                UIConfirm.ShowNewStageLock(needStars, StageManager.instance.starSum);
                canStartGame = false;
            }
        }
        return canStartGame;
    }

    /// <summary>
    /// Moves from the menus into a run. It closes the menus, enables the gameplay objects and
    /// generators, resets the character, time scale and camera, enters the Game state, updates
    /// stage info and sends the stage-start analytics event.
    /// </summary>
    public static void StartGame()
    {
        if (StageManager.instance)
        {
            // The tutorial skill set is used while the first two stages are unfinished, or on the
            // second tutorial stage.
            if (!StageManager.instance.isFirstTwoStageDone || StageManager.instance.isTutorialStageLevelTwo) SkillManager.InitGamePlayTutorialSkillSet();
        }
        UIMenu.Toggle(false);
        UIPrepareGame.Toggle(false);
        UIShop.CleanUp();
        UIMedals.CleanUp();
        UIFriendRequests.instance.CleanUp();
        MainCharacter.gamePlayGO.SetActive(true);
        ClothingChanger.instance.ParentToGamePlay();
        gameplayInitialized = true;
        BuffManager.InitializeBuff();
        MainCharacter.bc.Reset();
        Time.timeScale = 1;

        MainCharacter.ss.UpdateParticlesCapactiy();
        PetController.InitPowerBar();
        LandsGenerator.instance.DoPostChangeWorld();
        MissionManager.StartGame();
        ObjectsGeneratorStageMode.instance.enabled = true;
        LandsGenerator.instance.enabled = true;
        MainCharacter.bc.debugDisable = false;
        // The generators are enabled before Initialize and StartGame run on them.
        LandsGenerator.instance.Initialize();
        if (ObjectsGenerator.instance.enabled) ObjectsGenerator.instance.StartGame();
        UIGamePlay.offInGame.SetActive(false);
        GameCamera.instance.ResetGameCamera(false, true);
        GameCamera.instance.locked = false;

        AudioManager.instance.GamePlayBMG();

        GameState.SwitchState_Enter(CurrentGameState.Game);
        UIMissionController.Toggle(true);
        StageManager.UpdateCurrentStageInfo();

        // The coin counter moves to its upper position only when there is no passive skill.
        if (SkillManager.HasPassiveSkill()) UIGamePlay.SetCoinCounterPositionUp(false);
        else UIGamePlay.SetCoinCounterPositionUp(true);
        UIGamePlay.instance.ResetCameraDepth();

        GameAnalytics.StartStageEvent();

        UIGamePlay.DisableStrongerMonstersAlarm();
    }

    /// <summary>
    /// Shows the status parent object, then after 4 s asks MissionManager to show its panel.
    /// </summary>
    private IEnumerator ShowStatusBar()
    {
        UIGamePlay.statusGO.transform.parent.gameObject.SetActive(true);
        yield return new WaitForSeconds(4);
        MissionManager.instance.ShowStatusPanel();
    }

    public void WelcomeToTheRealWorld()
    {
        LandsGenerator.instance.enabled = true;
        ObjectsGenerator.instance.noUpdate = true;
    }

    /// <summary>
    /// Resets the per-run state of the character, buffs, objects, tutorial skills and non-pooled
    /// land objects without leaving the scene.
    /// </summary>
    public static void GameplayReset()
    {
        MainCharacter.bc.Reset();
        MainCharacter.ss.Reset();
        BuffManager.Reset();
        ObjectsGenerator.instance.Reset();
        SkillManager.ResetGamePlayTutorialSkillSet();
        LandsGeneratorStageMode.instance.ClearNonPoolObj();
    }

    /// <summary>
    /// Resets the time scale and the static data of the databases and managers, so the next load
    /// starts from fresh statics.
    /// </summary>
    public static void ResetScene()
    {
        Time.timeScale = 1;
        MyInfo.StaticReset();
        CardDatabase.StaticReset();
        StageDatabase.StaticReset();
        CharacterDatabase.StaticReset();
        MedalDatabase.StaticReset();
        DailyMissionDatabase.StaticReset();
        ClothingDatabase.StaticReset();
        TicketDatabase.StaticReset();
        TreasureDatabase.StaticReset();
        PetDatabase.StaticReset();
        MonsterDatabase.StaticReset();
        QuestDatabase.StaticReset();
        BossDatabase.StaticReset();

        GameState.StaticReset();
        NetworkManager.StaticReset();
        DailyMissionManager.StaticReset();
        CardLibrary.StaticReset();
        Skill.StaticReset();
        StaminaManager.StaticReset();
        CharacterBag.StaticReset();
        CharacterManager.StaticReset();
        PlanetController.StaticReset();
    }

    public static void RestartGame()
    {
        // The scene is left at the end of this frame: a run's objects stop now, before the statics are cleared.
        MainCharacter.gamePlayGO.SetActive(false);
        GameManager.ResetScene();
        // Stops coroutines still running on this object before the scene load begins.
        instance.StopAllCoroutines();
        Application.LoadLevel("Loading");
    }

    public static void QuitGame()
    {
        // Uses the platform exit handler when it is initialized. Otherwise the player confirms
        // before Application.Quit is called.
        if (EGameAndroidManager.isInitialized) EGameAndroidManager.ExitGame();
        else ShowQuitGameConfirm();
    }

    public static void ShowQuitGameConfirm()
    {
        UIConfirm.Show(OnQuitGameConfirm, UIConfirm.Hide, UIConfirm.Type.Normal,
            StringHelper.Localize("Quit Game"), StringHelper.Localize("Do you want to quit game? Milkus will miss you."));
    }

    public static void OnQuitGameConfirm()
    {
        Application.Quit();
    }

    void OnApplicationPause(bool pause)
    {
        if (debugMode) UnityEngine.Debug.Log("GameManager:OnApplicationPause(" + pause + ")");
        if (pause)
        {
            // Fill local notification before it actually paused.
            StaminaManager.FillLocalNotification();
            NotificationLocalManager.FillAttackEventLocalNotification();

            gamePausedDateTime = DateTime.Now;
            // Pausing the app during a run, or from the in-game pause state, also opens the
            // mission view, unless a billing response is still pending.
            if (GameState.state == CurrentGameState.Game || GameState.state == CurrentGameState.GamePause)
            {
                if (!BillingManager.isWaitingResponse)
                {
                    UIMissionController.OnMissionIconClick();
                }
            }
        }
        else if (gamePausedDateTime != default(DateTime))
        {
            // Whole seconds since the pause. A run restarts after more than 1200 s, and any other
            // state after more than 300 s. Example: a 400 s pause on a menu reloads the game, but
            // during a run it does not.
            int secondElapsedFromPause = (int)(DateTime.Now - gamePausedDateTime).TotalSeconds;
            if (GameState.state == CurrentGameState.Game || GameState.state == CurrentGameState.GamePause)
            {
                if (secondElapsedFromPause > 1200)
                {
                    RestartGame();
                }
            }
            else
            {
                if (secondElapsedFromPause > 300)
                {
                    RestartGame();
                }
            }
        }
        // Runs on both pause and resume, after any restart has been requested.
        NotificationLocalManager.ScheduleNotificationOnPause(pause);
    }

    /// <summary>
    /// Context-menu reset that works only in play mode. It zeroes the game count, requests deletion
    /// of the server player, wipes PlayerPrefs and cached data, then restarts so the next load acts
    /// like a new install.
    /// </summary>
    [ContextMenu("ResetGame")]
    public void ResetGame()
    {
        if (!Application.isPlaying)
        {
            UnityEngine.Debug.LogError("Please run while game is playing.");
            return;
        }
        GameManager.totalGamePlayed = 0;
        StartCoroutine(ServerManager.instance.DeletePlayer());
        PlayerPrefs.DeleteAll();
        PromotionManager.ClearCachedPromotion();
        AudioManager.DeleteKeys();
        RestartGame();
    }
}
