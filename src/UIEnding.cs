/*
 * Runs the end-of-stage results screen and the exit from it to the menu or the prepare scene. The
 * entry point is ShowEndingNotification, which may chain a daily-mission dialog and a
 * mission-failed UIConfirm dialog. After that, the private Show tears down gameplay objects and
 * starts DoScoreAnimation. That coroutine applies the stage result held in the static
 * serverReturnStageComplete, counts the score up, adds the world and medal bonuses, and runs
 * DoExpAnimation alongside. PostProcess, also reached through PlayAgainPostProcess and
 * OnAddFriendOK, takes one pending step per call, and EndGameReset clears the per-game state at
 * the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIEnding : MonoBehaviour {
    /// <summary>
    /// Score added per world level, so level 3 adds 3000.
    /// </summary>
    const int NUM_WORLD_BONUS = 1000;
    /// <summary>
    /// Score per rank value of each medal counted this round.
    /// </summary>
    const int NUM_RANK_BONUS = 1000;
    /// <summary>
    /// Width of the experience fill sprite when full; every ratio is multiplied by it.
    /// </summary>
    const int WIDTH_EXP_BAR_FULL = 378;
    /// <summary>
    /// Number of medal slots, named Medal0 to Medal6 under medalsTF.
    /// </summary>
    const int NUM_MEDALS = 7;
    const int NUM_COLLECTED_ITEMS = 3;

    public static UIEnding instance;
    /// <summary>
    /// Stage result from which exp, coins, gems and rewards are read; Show builds one locally when
    /// server mode is off.
    /// </summary>
    public static ServerStageComplete serverReturnStageComplete;

    public GameObject addFriendStaticSlotPrefab;
    public GameObject bestScoreGO;
    public GameObject okButtonGO;
    public Transform endingScoreBoardTF;
    public Transform addRandomFriendConfirmBoardTF;
    public Transform scoreBoardTF;
    public Transform maskTF;
    public Transform medalsTF;
    public Animation levelAnimation;
    public UISprite worldSprite;
    public UISprite expFillSprite;
    public UILabel scoreLabel;
    public UILabel worldBonusLabel;
    public UILabel coinsLabel;
    public UILabel levelLabel;
    public UILabel expNumberLabel;

    public bool debugMode;

    static readonly Vector3 SCORE_BOARD_POS = new Vector3(10f, 0f, 0f);

    public static bool isPostedStageComplete = false;
    public static bool isObtainedReturnStageComplete = false;
    /// <summary>
    /// Reset in Awake and consumed by ShowMissionFailNotification, which clears it after showing
    /// the failure dialog.
    /// </summary>
    public static bool doFailNotificaion = false;

    UICardStaticSlot addFriendCardSlot;
    /// <summary>
    /// Follows the Yes/No toggles on the add-friend board and decides in OnAddFriendOK whether a
    /// request is sent.
    /// </summary>
    bool addRandomFriend = true;

    public static bool isAddFriendBoardShown { get { return instance.addRandomFriendConfirmBoardTF.gameObject.activeSelf; } }

    /// <summary>
    /// Makes PostProcess offer the add-friend board only once per game; EndGameReset sets it back.
    /// </summary>
    bool requested = false;

    /// <summary>
    /// Set by DoScoreAnimation and read by DoExpAnimation and BackToMenu; BackToMenu clears it
    /// after passing the level-up on.
    /// </summary>
    bool leveledUp = false;
    /// <summary>
    /// Set by PlayAgainPostProcess so that the last PostProcess step goes to the prepare scene
    /// instead of the menu.
    /// </summary>
    bool _skipToPrepareGameScene = false;

    void Awake() {
        instance = this;
        UIEnding.doFailNotificaion = false;
    }

    void Start() {
        Initialize();
    }

    /// <summary>
    /// Adds the slot for the friend's card to the confirm board once, at a fixed local position and
    /// 80 percent scale.
    /// </summary>
    void Initialize() {
        GameObject tmp = NGUITools.AddChild(addRandomFriendConfirmBoardTF.gameObject, addFriendStaticSlotPrefab);
        tmp.transform.localPosition = new Vector3(-186, -114, 0);
        tmp.transform.localScale = Vector3.one * 0.8f;
        addFriendCardSlot = tmp.GetComponent<UICardStaticSlot>();
    }

    /// <summary>
    /// The order matters here. Gameplay is stopped and cleared and the labels get their starting
    /// values. Only then is the screen activated and the score animation started, which overwrites
    /// those labels.
    /// </summary>
    static void Show() {
        instance._skipToPrepareGameScene = false;
        if (instance.debugMode) Debug.Log("UIEnding:Show()");

        // When server mode is off, a locally built result is used so the animations have data to
        // read.
        if (!ServerSettings.SERVER_MODE) { //DEBUG
            serverReturnStageComplete = new ServerStageComplete(true);
        }
        MainCharacter.bc.DisablEatParticles();
        instance.maskTF.gameObject.SetActive(true);
        instance.scoreBoardTF.localPosition = SCORE_BOARD_POS;

        LandsGenerator.instance.ResetEnvironment();
        BoyFlash.Reset();

        UIMissionController.Toggle(false);
        UIProgress.Toggle(false);
        GameState.SwitchState_Enter(CurrentGameState.Ending);

        MonsterAI.KillAllMonsters(true, false, false);
        VehicleAI.KillAllVehicles();
        SelfDestruct.DespawnAll();
        BossAI.StopBossBattle();
        PetManager.ReturnPetToSlot();
        SkillManager.HideSkillButtons();

        instance.bestScoreGO.SetActive(false);
        instance.worldBonusLabel.text = "0";
        // Rounded up from the multiplied coins plus the pet's extra coins, so 45 × 1.5 + 2 = 69.5
        // shows as 70.
        instance.coinsLabel.text = "" + Mathf.CeilToInt(MainCharacter.ss.coins * BuffManager.coinMultiBuff + PetManager.instance.extraCoins);
        instance.levelLabel.text = StringHelper.Localize("Level {0}", ""+CharacterManager.activeCharacterLevel);
        if (CharacterManager.activeCharacterReachedMaxLevel) {
            instance.expFillSprite.width = WIDTH_EXP_BAR_FULL;
            instance.expNumberLabel.text = "MAX";
        } else {
            // The fill amount scales the bar, so 0.5 gives 189 of 378.
            instance.expFillSprite.width = Mathf.RoundToInt(CharacterManager.activeCharacter.expFillAmount * WIDTH_EXP_BAR_FULL);
            instance.expNumberLabel.text = "" + CharacterManager.activeCharacterExp + " / " + CharacterManager.activeCharacterNextLevelExp;
        }

        BuffManager.instance.RemoveAllCurse();

        instance.transform.localPosition = Vector3.zero;
        instance.scoreLabel.text = "0";
        instance.gameObject.SetActive(true);

        instance.StartCoroutine(instance.DoScoreAnimation());

        QuestManager.OnStageComplete();
    }

    public void Hide() {
        okButtonGO.collider.enabled = true;
        CharacterManager.instance.EndTryCharacter();
    }

    /// <summary>
    /// Applies the stage result first (treasures, medals, exp, coins, gems and analytics), then
    /// counts the score label up. The exp bar runs in its own coroutine during this.
    /// </summary>
    IEnumerator DoScoreAnimation() {
        TreasureDatabase.ProcessObtainedTreasure();

        MedalManager.instance.EndGameUpdate();

        if (CharacterManager.activeCharacterReachedMaxLevel) {
            leveledUp = false;
            // At max level no exp is gained; passing -1 as maxExp makes DoExpAnimation skip the
            // bar fill.
            StartCoroutine(DoExpAnimation(1f, 0, -1));
        } else {
            // The old values are read before GainExp, which may level the character up, so the bar
            // starts from the ratio before the gain.
            int oldCurrentExp = CharacterManager.activeCharacterCurrentExp;
            int oldNextLevelExp = CharacterManager.activeCharacterNextLevelExp;
            leveledUp = CharacterManager.activeCharacter.GainExp(serverReturnStageComplete.exp);
            StartCoroutine(DoExpAnimation(1f * oldCurrentExp / oldNextLevelExp, serverReturnStageComplete.exp, oldNextLevelExp));
        }

        // The run's coin count is replaced with the server's value before those coins are added to
        // the totals.
        MainCharacter.ss.coins = serverReturnStageComplete.coins;
		
		CoinsGemsManager.GainCoins(serverReturnStageComplete.coins);
        CoinsGemsManager.GainGems(serverReturnStageComplete.gems);
		
        GameAnalytics.BonusCoinLoot(serverReturnStageComplete.coins);
        GameAnalytics.BonusGemLoot(serverReturnStageComplete.gems);

        int scoreCount = 0;
        while (scoreCount < MainCharacter.ss.score && 
               MainCharacter.ss.score > 0) {
            // Each frame adds the score times the frame time, at least 1, so counting takes about
            // one second. A score of 600 at 60 frames per second adds 10 per frame.
            int counter = (int)(MainCharacter.ss.score * Time.deltaTime);
            counter = Mathf.Max(counter, 1);
            scoreCount += counter;

            AudioManager.instance.PlayUISound(AudioManager.UISoundEffect.MenuHeighScore, false);
            scoreLabel.text = "" + scoreCount;

            yield return null;
        }

        // The last step can overshoot the score, so the label is set to the exact value.
        if (scoreCount > MainCharacter.ss.score) {
            scoreCount = MainCharacter.ss.score;
            scoreLabel.text = "" + scoreCount;
        }

        // Compared before the world and medal bonuses below are added.
        bestScoreGO.SetActive(MainCharacter.ss.score >= MyInfo.highscore);

        yield return new WaitForSeconds(0.5f);

        int worldBonus = LandsGenerator.instance.currLevel * NUM_WORLD_BONUS;
        MainCharacter.ss.score += worldBonus;
        worldBonusLabel.text = "" + worldBonus;
        scoreLabel.text = "" + MainCharacter.ss.score;

        int numMedals = 0;
        // The bonus covers every ranked medal, including medals that found no free slot.
        int medalsBonus = ShowMedals(out numMedals);
        if (medalsBonus > 0) {
            MainCharacter.ss.score += medalsBonus;
            scoreLabel.text = "" + MainCharacter.ss.score;
        }
    }

    /// <summary>
    /// Fills the bar in 10 steps 0.1 s apart, each adding a tenth of the gained exp. With 50/100
    /// before and 80 gained, the step is 8 and the ratio grows by 0.08 per step. After the seventh
    /// step it reaches 1.06, so the bar restarts at zero for the new level and the rest is spread
    /// over the 3 steps left.
    /// </summary>
    IEnumerator DoExpAnimation(float expRatio, float expFill, int maxExp) {
        if (debugMode) Debug.Log("UIEnding:DoExpAnimation("+expRatio+","+expFill+","+maxExp+")");

        GameCamera.instance.enabledDadPush = false;
        endingScoreBoardTF.animation.Play("ShowExpBar");
        MainCharacter.bc.ResetToRunningAnimation();
        // OK stays unclickable until the level-up animation below has finished.
        if (leveledUp) okButtonGO.collider.enabled = false;

        // Rewinds and samples the clip so it plays from its first frame.
        levelAnimation["XpBarGrowing"].time = 0;
        levelAnimation.Sample();
        levelAnimation.Play("XpBarGrowing");

        float step = expFill / 10;
        int count = 0;
        bool isReachMaxLevel = CharacterManager.activeCharacterReachedMaxLevel;

        if (maxExp != -1) {
            while (count < 10) {
                expRatio += step / maxExp;

                expFillSprite.width = Mathf.RoundToInt(expRatio * WIDTH_EXP_BAR_FULL);
                expFill -= step;
                count++;

                expNumberLabel.text = "" + Mathf.RoundToInt(expRatio * maxExp) + " / " + maxExp;

                if (expRatio >= 1f) {
                    levelLabel.text = StringHelper.Localize("Level {0}", ""+CharacterManager.activeCharacterLevel);
                    // At max level the bar is left full and the loop ends early.
                    if (isReachMaxLevel) {
                        expFillSprite.width = WIDTH_EXP_BAR_FULL;
                        expNumberLabel.text = "MAX";
                        yield return new WaitForSeconds(Mathf.Max(new float[] {0.5f}));
                        break;
                    } else {
                        expFillSprite.width = 0;
                        expNumberLabel.text = "0";
                        expRatio = 0;
                        // The remaining steps fill toward the exp and next-level values read after
                        // GainExp.
                        expFill = CharacterManager.activeCharacterExp;
                        maxExp = CharacterManager.activeCharacterNextLevelExp;
                        step = expFill / (10 - count);
                    }
                }
                yield return new WaitForSeconds(0.1f);
            }
        } else {
            yield return new WaitForSeconds(0.5f);
        }
        yield return new WaitForSeconds(0.15f);
        if (leveledUp) {
            levelAnimation.Play("XpBarLvlUp");
            yield return new WaitForSeconds(levelAnimation["XpBarLvlUp"].length);
            okButtonGO.collider.enabled = true;
        } else {
            yield return new WaitForSeconds(0.25f);
        }

        // Sets the label from the stored values at the end, since the stepped values were rounded.
        if (!isReachMaxLevel) expNumberLabel.text = "" + CharacterManager.activeCharacterExp + " / " + CharacterManager.activeCharacterNextLevelExp;
        endingScoreBoardTF.animation.Play("HideExpBar");

        // After the bar finishes, either ads or the stats share panel appears, and the friend
        // board is hidden.
        if (UIAds.needToShowAds) {
            UIAds.ShowAds();
        } else {
            UIStatsShare.Toggle(true);
        }
        ToggleRandomFriend(false);
    }

    /// <summary>
    /// Clears the textures of the first medalNum slots; a missing parent is ignored.
    /// </summary>
    void ResetMedal(Transform parentTrans, int medalNum) {
        if (parentTrans == null) return;
        Transform eachMedalTrans;
        UITexture eachTexture;
        for (int i = 0; i < medalNum; i++) {
            eachMedalTrans = parentTrans.Find("Medal" + i);
            eachTexture = eachMedalTrans.GetComponent<UITexture>();
            eachTexture.mainTexture = null;
        }
    }

    /// <summary>
    /// Fills the slot at index with the medal texture and rank sprite and turns the slot on.
    /// Indexes of NUM_MEDALS or more are skipped with a warning and return false, so the caller
    /// does not count them. Any non-null highLight shows the shared Medal.highlightSprite.
    /// </summary>
    bool UpdateMedal(Transform parentTrans, int index, Texture medalSprite, Sprite rankSprite, Sprite highLight = null) {
        if (index >= NUM_MEDALS) {
            Debug.LogWarning("Too many medals to show, skipped.");
            return false;
        }
        Transform eachMedalTrans = parentTrans.Find("Medal" + index);
		eachMedalTrans.gameObject.SetActive(true);
        UITexture eachTexture = eachMedalTrans.GetComponent<UITexture>();
        eachTexture.mainTexture = medalSprite;
        SpriteRenderer rankSR = eachMedalTrans.Find("Rank").GetComponent<SpriteRenderer>();
        rankSR.sprite = rankSprite;
        SpriteRenderer highLightSR = eachMedalTrans.Find("HighLight").GetComponent<SpriteRenderer>();
        highLightSR.sprite = highLight != null ? Medal.highlightSprite : null;
        return true;
    }

    /// <summary>
    /// Lists newly obtained medals first, highlighted, then the other medals of this round that are
    /// not in the new list, and skips NoRank medals. Each medal adds NUM_RANK_BONUS times its rank
    /// value, so a rank value of 2 adds 2000.
    /// </summary>
    int ShowMedals(out int numMedals) {
        int medalsBonus = 0;
        numMedals = 0;
        ResetMedal(medalsTF, NUM_MEDALS);

        foreach (Medal eachMedal in MedalDatabase.medalsObtainedNew) {
            if (eachMedal.currRank == MedalManager.RankType.NoRank) continue;
            if (UpdateMedal(medalsTF, numMedals, eachMedal.texture, eachMedal.rankSprite, Medal.highlightSprite)) numMedals++;
            medalsBonus += NUM_RANK_BONUS * (int)eachMedal.currRank;
        }
        foreach (Medal eachMedal in MedalDatabase.medalsObtainedThisRound) {
            if (eachMedal.currRank == MedalManager.RankType.NoRank) continue;
            // Keeps a medal that is in both lists from being shown and counted twice.
            if (MedalDatabase.medalsObtainedNew.Contains(eachMedal)) continue;
            if (UpdateMedal(medalsTF, numMedals, eachMedal.texture, eachMedal.rankSprite)) numMedals++;
            print(eachMedal.currRank);
            medalsBonus += NUM_RANK_BONUS * (int)eachMedal.currRank;
        }

        if (numMedals > NUM_MEDALS) {
            medalsTF.Find("Extra").gameObject.SetActive(true);
            medalsTF.Find("Extra").GetComponent<UILabel>().text = StringHelper.Localize("({0} more...)", (numMedals - NUM_MEDALS).ToString());
        }

        return medalsBonus;
    }

    public void PlayAgainPostProcess() {
        _skipToPrepareGameScene = true;
        PostProcess();
    }
    
    /// <summary>
    /// The add-friend board comes first, once per game, and OnAddFriendOK calls back here. A
    /// pending reward is marked done before its animation plays, with OK disabled, so the next call
    /// moves on. The last step is the prepare scene or the menu.
    /// </summary>
    public void PostProcess() {
        if (debugMode) Debug.Log("UIEnding:PostProcess()");
        
        LandsGeneratorStageMode.instance.DisableEndlessMode();
        LandsGeneratorStageMode.instance.DespawnAll();
        
        if (UIFriendItems.isRandomFriend && UIFriendItems.boosterFriendStats != null && !requested) {
            MissionManager.instance.DestroyIcon();
            ShowConfirmAddFriend();
            Hide();
            requested = true;
            
        } else if (serverReturnStageComplete.hasReward) {
            serverReturnStageComplete.hasReward = false;
            okButtonGO.collider.enabled = false;
            UIRewardAnimation.Play(serverReturnStageComplete.rewardShopItemType, serverReturnStageComplete.rewardAmount, serverReturnStageComplete.rewardId, "", BonusClassify.StageComplete);
            
        } else if (_skipToPrepareGameScene) {
            EndingToPrepareGameScene();

        } else {
            BackToMenu();
        }
    }

    IEnumerator BackToMenuUntilHide() {
        yield return new WaitForSeconds(0.5f);
        BackToMenu();
    }

	/// <summary>
	/// Resets the per-game state for both exits: it hides the screen and mask, resets gameplay,
	/// clears looted cards, treasures, missions and the booster friend, and refreshes stamina.
	/// </summary>
	void EndGameReset() {
		_skipToPrepareGameScene = false;
		
		instance.gameObject.SetActive(false);
		instance.maskTF.gameObject.SetActive(false);
		GameManager.GameplayReset();
		UIMenu.ToggleBackgroundMask(false);
		instance.Hide();
		
		MainCharacter.ss.lootedCards.Clear();
		TreasureDatabase.obtainedTreasuresThisGame.Clear();
		Skill.ToggleAllThereIsNoSpoon(false);
		
		Camera.main.depth = 1f;
		
		MissionManager.instance.ResetAll();
		UIFrontpage.ResetNewCardsCount();
		
		UIFriendItems.boosterFriendStats = null;
		
		StaminaManager.instance.UpdateStamina();

		// Lets the next game offer the add-friend board again.
		instance.requested = false;
		
		MissionManager.instance.sharkGO.SetActive(false);
	}
	
    public static void BackToMenu() {
		instance.EndGameReset();
        
        UIFrontpage.ToggleAll(true);       
        
        // A level-up is passed on to the menu through these flags, then cleared.
        if (instance.leveledUp) {
            TutorialManager.isWaitingLevelUp = true;
            PlanetController.isEnabled = false;
            UIActiveManager.showStatsOnMainMenu = true;
            instance.leveledUp = false;
        }
		
		UIMenu.instance.GameToMenu();
    }

    /// <summary>
    /// ToggleRandomFriend activates the board and parks it at local y 2000, then the tween moves it
    /// to 0 over half a second. The toggles are set to Yes to match addRandomFriend.
    /// </summary>
    void ShowConfirmAddFriend() {
        ToggleRandomFriend();
        iTween.MoveTo(addRandomFriendConfirmBoardTF.gameObject, iTween.Hash("y", 0, "isLocal", true, "easeType", "linear", "time", 0.5f));

        Transform tempTransform = addRandomFriendConfirmBoardTF.Find("ProfilePicHolder");
        tempTransform.Find("ProfilePic").GetComponent<UITexture>().mainTexture = ServerHelper.GetPlayerProfilePic(UIFriendItems.boosterFriendStats.fbID);
        tempTransform.Find("Name").GetComponent<UILabel>().text = UIFriendItems.boosterFriendStats.displayName;
        addRandomFriendConfirmBoardTF.Find("Title").GetComponent<UILabel>().text = StringHelper.Localize("Send friend request to {0}?", UIFriendItems.boosterFriendStats.displayName);

        addFriendCardSlot.item = UIFriendItems.boosterFriendStats.card;
        addFriendCardSlot.UpdateSlot();

        addRandomFriendConfirmBoardTF.Find("ButtonYes").GetComponent<UIToggle>().value = true;
        addRandomFriendConfirmBoardTF.Find("ButtonNo").GetComponent<UIToggle>().value = false;
        addRandomFriend = true;

        Hide();
        maskTF.gameObject.SetActive(true);
    }

    public void OnAddFriendYes() {
        addRandomFriend = true;
    }

    public void OnAddFriendNo() {
        addRandomFriend = false;
    }

    public void OnAddFriendOK() {
        // Sends the request only when Yes is selected and the friend data is still set, then hides
        // the board and continues with PostProcess.
        if (addRandomFriend && UIFriendItems.boosterFriendStats != null) {
            // Add friend
            ServerManager.StartPostFriendRequest(UIFriendItems.boosterFriendStats.id);
        }
        ToggleRandomFriend(false);
        PostProcess();
    }
	
	public void EndingToPrepareGameScene() {
		EndGameReset();
		UIMenu.instance.GameToPrepareGameScene();
	}

    /// <summary>
    /// Every call puts the board back at local y 2000, so the next tween starts from there.
    /// </summary>
    public static void ToggleRandomFriend(bool isShown = true) {
        instance.addRandomFriendConfirmBoardTF.gameObject.SetActive(isShown);
        instance.addRandomFriendConfirmBoardTF.localPosition = Vector3.up * 2000f;
    }

    public static void ShowEndingNotification() {
        if (instance.debugMode) Debug.Log("UIEnding:ShowEndingNotification()");
        // The daily-mission dialog appears only when not every mission is done and the current one
        // was completed in this round. Both buttons lead to ShowMissionFailNotification, and
        // because the two callbacks are equal delegates, UIConfirm hides the No button.
        if (!DailyMissionManager.isAllMissionsCompleted && DailyMissionManager.isCurrentDailyMissionCompleted && DailyMissionManager.isDailyMissionCompleteInThisRound) {
            UIConfirm.Show(
                    new EventDelegate.Callback(ShowMissionFailNotification),
                    new EventDelegate.Callback(ShowMissionFailNotification),
                    UIConfirm.Type.Normal,
                    StringHelper.Localize("Daily Mission Completed"),
                    StringHelper.Localize("Awesome! You have just completed one daily mission!"));
            // Cleared so the dialog appears only once for that completion.
            DailyMissionManager.isDailyMissionCompleteInThisRound = false;
        } else {
            ShowMissionFailNotification();
        }
    }

    /// <summary>
    /// Shows the failure dialog once, with both buttons running DoEndGamePrepare; otherwise it goes
    /// straight to the results screen.
    /// </summary>
    public static void ShowMissionFailNotification() {
        if (instance.debugMode) Debug.Log("UIEnding:ShowMissionFailNotification()" + UIEnding.doFailNotificaion);
        if (UIEnding.doFailNotificaion) {
            UIConfirm.Show(
                    new EventDelegate.Callback(MainCharacter.bc.DoEndGamePrepare),
                    new EventDelegate.Callback(MainCharacter.bc.DoEndGamePrepare),
                    UIConfirm.Type.Normal,
                    StringHelper.Localize("Mission Failed"),
                    StringHelper.Localize("Mission incompleted!") + "\n" + MissionManager.instance.completedBriefOfAllMissions);
            UIEnding.doFailNotificaion = false;
        } else {
            Show();
        }
    }
}
