using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Stage missions and their stars, daily missions, quests and medals. The server's parts need a
    // checksum and stop at ServerHelper's `License` key, which is not shipped (Exceptions() leaves those out):
    // registration (so MyInfo.myID stays 0), the daily missions and the quests the server gives.
    public class MissionsQuestsMedalsTests : GameTest
    {
        const string Menu = "UIMenu/Camera/AnchorCenter/";
        const string Missions = "UIGamePlay/Camera/AnchorCenter/MissionController/";
        const string Cards = "UIGamePlay/Camera/AnchorCenter/MissionDescPanel/";
        const string Redeem = "UIShop/Camera/Anchor/RedeemShop/";
        const string Row = Menu + "Medals/ScrollView/uiGrid/00Fashionista";

        static bool Shown(string path) { var go = Engine.FindPath(path); return go != null && go.activeInHierarchy; }


        // A player back with a save that only the server (or time) could have made, up to the main menu.
        static void ReachMainMenuWith(Action save)
        {
            ReachMainMenu();
            save();
            Engine.Quit();
            LaunchAgain();
            Assert.True(RunUntil(() => GameState.state == CurrentGameState.MainMenu && !UILoadingDialogue.isLoading, 3000), "the main menu never came");
        }

        static string TimeRecord(DateTime t) { return t.Year + "/" + t.Month + "/" + t.Day + "/" + t.Hour + "/" + t.Minute + "/" + t.Second; }

        // The quests the server gave in an earlier session: a stage quest (4 of 10 apples, for 3 gems) and the
        // endless one (the golden feathers, for 500 coins), with the feathers collected so far.
        static void SaveQuests(int feathers)
        {
            PlayerPrefsX.SetStringArray("QuestStageQuest", new[] { "5", "0", "0.5", "1", "10", "1", "3", "0", "7", "Apple", "apple", "4" });
            PlayerPrefsX.SetStringArray("QuestEndlessQuest", new[] { "6", "1", "0.3", "0", "200", "0", "500", "0", "1", "Golden Feather", "golden_feather", "" + feathers });
        }

        static void OpenRedeemTab()
        {
            Command("send " + Menu + "MenuBar ShowCardsShop");
            Command("send UIShop DoShowRedeemShop");
            Command("frames 5");
        }

        // Buys the Tracksuit (7 gems) in the clothing shop: the first clothes bought rank the medal Fashionista.
        static void BuyClothes()
        {
            const string shop = "UIShop/Camera/Anchor/ClothingPanel";
            Command("send " + Menu + "FrontpagePanel ShowClothingShop");
            Command("frames 5");
            Command("send " + shop + " ShowClothes");
            Command("click " + shop + "/clothesHolderGO/ClothingShopSlot02");
            Command("send " + shop + " ConfirmBuy");
            Command("send UIConfirm ConfirmYes");
            Command("frames 5");
            Command("send UIShop DoHide");
            Command("frames 10");
        }

        // ---------------------------------------------------------------- stage missions

        // Stage 1's mission, "Run 500 meters": its icon counts the meters and is ticked at 500; arriving at
        // school with it done gives the stage's 3 stars (2 for the arrival with one mission, 1 for the mission).
        // The boy drinks the milk put ahead of him when his HP runs low, as a pattern puts it.
        [Fact]
        public void AStageMissionCountsInTheRunAndGivesTheStagesStarsAtSchool()
        {
            ReachMainMenu();
            StartRun(1);
            Command("frames 300");
            Assert.Equal(MainCharacter.ss.distance.ToString(), Label(Missions + "MissionProgress(Clone)/progressLabel"));
            var tick = Engine.FindPath(Missions + "MissionProgress(Clone)/checkRenderer").GetComponent<SpriteRenderer>();
            Assert.False(tick.enabled);

            int frame = 0;
            Assert.True(RunUntil(() =>
            {
                if (MainCharacter.bc.hp < 50 && ++frame % 50 == 0)
                    ObjectsGenerator.GenerateObject(MainCharacter.tf.position + Vector3.right * 30, "collectables", "LifeBottle_Loots", default(Vector3), default(Vector3), "Loots");
                return GameState.state != CurrentGameState.Game;
            }, 8000), "the run never ended");
            Assert.True(tick.enabled);

            Assert.Equal(CurrentGameState.Ending, GameState.state);
            Assert.True(Shown("UIGamePlay/Camera/AnchorCenter/CenteredText/Stars/Star_3"));
            Assert.Equal(3, PlayerPrefs.GetInt("StageStart1"));
            Assert.True(RunUntil(() => UIStatsShare.isActive, 1000), "no stats board");
            Command("send UIGamePlay/Camera/OffInGame/AnchorCenter/StatsShare DoHide");
            Command("frames 10");
            CollectReward();                                // the first clear's reward, then the menu
            Assert.True(Shown(Menu + "WorldMap/Planets/Earth/StageButtons/LvlBtn1/star_03"));
            Assert.Empty(Exceptions());
        }
        // Stage 5 (Park) has two missions, "Run 1000 meters" and "Kill 20 enemies": the mission panel shows them
        // on the left and right cards as the run starts; a chicka stomped counts for the second (MissionManager.
        // DoMission), and the pause shows how far each has got.
        [Fact]
        public void TheMissionCardsShowTheStagesMissionsAndThePauseTheirProgress()
        {
            ReachMainMenuWithStagesCleared(4);
            Command("click " + Menu + "WorldMap/Planets/Park/StageButtons/LvlBtn5");
            Assert.True(RunUntil(() => UIPrepareGame.instance.gameObject.activeSelf, 50), "the prepare screen never came");
            Command("send " + Menu + "PrepareGame StartGame");
            Command("frames 5");
            Assert.True(Shown(Cards + "CardLeft") && Shown(Cards + "CardRight") && !Shown(Cards + "CardCenter"));
            Assert.Equal("1000", Label(Cards + "CardLeft/difficultyLable"));
            Assert.Equal("20", Label(Cards + "CardRight/difficultyLable"));

            Command("frames 300");                          // the panel hides; the run goes on
            Assert.False(Shown(Cards + "CardLeft"));
            StompAChicka();
            Assert.Equal("1", UIMissionController.instance.missions[1].progressLabel.text);

            Command("click UIGamePlay/Camera/AnchorTopRight/PauseButton");
            Assert.Equal(MainCharacter.ss.distance + "/1000", Label(Cards + "CardLeft/difficultyLable"));
            Assert.Equal("1/20", Label(Cards + "CardRight/difficultyLable"));
            Assert.Empty(Exceptions());
        }

        // ---------------------------------------------------------------- daily missions

        // A new player's registration stops at the License key, so MyInfo.myID stays 0: the daily missions are
        // never fetched, their button asks for internet, and what is done in a run counts for none.
        [Fact]
        public void DailyMissionsWaitForARegistrationWhichStopsAtTheLicenseKey()
        {
            ReachMainMenu();
            Assert.True(StopsAtLicense("PostPlayer") > 0);
            Assert.Equal(0, MyInfo.myID);

            Command("send " + Menu + "FrontpagePanel ShowDailyMission");
            Assert.Equal("We demand internet!", Label("UIConfirm/titleLabel"));
            Command("send UIConfirm ConfirmYes");
            Command("frames 100");
            Assert.False(DailyMissionManager.isReady);
            Assert.Null(DailyMissionManager.dailyMissionHandler);
            Assert.Empty(DailyMissionDatabase.dailyMissions);
            Assert.False(PlayerPrefs.HasKey("DailyMissions1"));
            Assert.Empty(Exceptions());
        }

        // A player registered before (MyID kept) has the day's missions asked of the server: the answer's check
        // needs the License key and stops there, so the missions (and their day's reset, CheckDate, which runs
        // on the server's answer) never come, and the button still asks for internet.
        [Fact]
        public void ARegisteredPlayersDailyMissionsAreAskedOfTheServerAndStopAtTheLicenseKey()
        {
            ReachMainMenuWith(() => PlayerPrefs.SetInt("MyID", 7));
            Command("send " + Menu + "FrontpagePanel ShowDailyMission");
            Command("frames 100");

            Assert.Contains(GameServerStandIn.requests, r => r.StartsWith("/getdailymissiondatabase?players_id=7"));
            Assert.True(StopsAtLicense("PostError") > 0);      // the answer's missing checksum is reported: it needs the key
            Assert.False(DailyMissionManager.isReady);
            Assert.Equal("We demand internet!", Label("UIConfirm/titleLabel"));
            Assert.Empty(Exceptions());
        }

        // Behind that stop: the day's missions as the server's checked answers give them, the database's rows
        // (DailyMissionDatabase.AddDailyMission, as ServerManager reads them) and the player's progress
        // (SetDailyMissionProgressList). The button shows mission I and its progress; a run counts the meters
        // and completes it, which the run's end tells; the claim posts the progress, which stops at the key:
        // nothing is granted, and mission I can be claimed again.
        [Fact]
        public void TheDaysMissionsAreShownCountedInARunAndTheirClaimStopsAtTheLicenseKey()
        {
            HandInDailyMissions(1, 2, 3);
            Command("send " + Menu + "FrontpagePanel ShowDailyMission");
            Assert.Equal("Today's Mission I", Label("UIConfirm/titleLabel"));
            Assert.Equal("Run 0/300 meters in one game", Label("UIConfirm/subtitleLabel"));
            Command("send UIConfirm ConfirmYes");

            StartRun(1);
            Assert.True(RunUntil(() => DailyMissionManager.dailyMissionHandler.completed, 3000), "the meters never counted");
            Assert.InRange(DailyMissionManager.currentDailyMissionProgressing.count, 300, 310);
            RunOutOfHp();
            Command("send UIGamePlay/Camera/AnchorCenter/Revive GiveUp");
            Assert.True(RunUntil(() => Label("UIConfirm/titleLabel") == StringHelper.Localize("Daily Mission Completed"), 500), "the completion was not told");
            Assert.Equal(StringHelper.Localize("Awesome! You have just completed one daily mission!"), Label("UIConfirm/subtitleLabel"));
            Command("send UIConfirm ConfirmYes");
            Assert.True(RunUntil(() => UIStatsShare.isActive, 1000), "no stats board");
            Command("send UIGamePlay/Camera/OffInGame/AnchorCenter/StatsShare DoHide");
            Command("frames 10");
            Assert.Equal(2, StopsAtLicense("PostDailyMissionProgress"));                           // the completion's and the run's end's

            int coins = CoinsGemsManager.GetCoins(), gems = CoinsGemsManager.GetGems();
            Command("send " + Menu + "FrontpagePanel ShowDailyMission");
            Assert.Equal("Mission I Completed", Label("UIConfirm/titleLabel"));
            Command("send UIConfirm ConfirmYes");
            Command("frames 20");
            Assert.Equal(3, StopsAtLicense("PostDailyMissionProgress"));
            Assert.Equal(coins, CoinsGemsManager.GetCoins());
            Assert.Equal(gems, CoinsGemsManager.GetGems());
            Command("send " + Menu + "FrontpagePanel ShowDailyMission");
            Assert.Equal("Mission I Completed", Label("UIConfirm/titleLabel"));                   // the claim stays open
            Assert.Empty(Exceptions());
        }

        // A registered player's day (MyID 7): the database's three missions, and the slots given these missions' ids.
        static void HandInDailyMissions(params int[] ids)
        {
            ReachMainMenuWith(() => PlayerPrefs.SetInt("MyID", 7));
            foreach (var row in new[] { "1,RunDistance_Daily,Meter,300,0,50,600,0,100,1000,1,5", "2,KillTarget_Daily,Enemy,3,0,50,8,0,100,15,1,5", "3,PlayLottery_Daily,Lottery,1,0,50,2,0,100,3,1,5" })
                DailyMissionDatabase.AddDailyMission(new DailyMission(row.Split(',')));
            DailyMissionManager.SetDailyMissionProgressList(ServerHelper.GetHashtable("{" + string.Join(",", Enumerable.Range(0, 3).Select(i =>
                "\"" + i + "\":{\"daily_missions_id\":" + ids[i] + ",\"count\":0,\"completed\":0,\"rewarded\":0}")) + "}"));
        }

        // The day's slay mission counts the enemies killed in a run.
        [Fact]
        public void TheDaysSlayMissionCountsAnEnemyKilledInARun()
        {
            HandInDailyMissions(2, 1, 3);
            StartRun(1);
            StompAChicka();
            Assert.Equal(1, DailyMissionManager.dailyMissionHandler.completedCount);
            Assert.Empty(Exceptions());
        }

        // ---------------------------------------------------------------- quests

        // An endless run from the mascot's eyes: the endless quest's golden feathers appear ahead now and then
        // (QuestManager), and the boy jumps for them (and over what stops him; milk is put ahead when his HP runs
        // low). The quest's icon counts them, and leaving the run keeps the count.
        [Fact]
        public void QuestItemsAppearInARunAndAreCollected()
        {
            ReachMainMenu();
            Command("send " + Menu + "WorldMap/Chick ToggleLeftEyes");
            Command("send " + Menu + "WorldMap/Chick ToggleRightEyes");
            Assert.True(RunUntil(() => UIPrepareGame.instance.gameObject.activeSelf, 200), "the prepare screen never came");
            Command("send " + Menu + "PrepareGame StartGame");
            Assert.True(RunUntil(() => GameState.state == CurrentGameState.Game, 50), "the run never started");
            Assert.Equal("0", Label(Missions + "MissionProgress(Clone)/progressLabel"));

            int frame = 0;
            float lastX = 0;
            Assert.True(RunUntil(() =>
            {
                float x = MainCharacter.tf.position.x;
                bool stopped = ++frame % 10 == 0 && Mathf.Abs(x - lastX) < 1;
                if (frame % 10 == 0) lastX = x;
                if (MainCharacter.bc.hp < 50 && frame % 50 == 0)
                    ObjectsGenerator.GenerateObject(new Vector3(x + 30, 0, 0), "collectables", "LifeBottle_Loots", default(Vector3), default(Vector3), "Loots");
                if (MainCharacter.bc.controller.isGrounded && (stopped || Engine.AllObjects().Any(g => g.name == "Golden Feather"
                    && g.activeInHierarchy && g.transform.position.x > x + 20 && g.transform.position.x < x + 40)))
                    Engine.Tap();
                return QuestDatabase.endlessQuest.collectedQuestItemsAmount > 0;
            }, 6000), "no feather collected");
            Assert.Equal("1", Label(Missions + "MissionProgress(Clone)/progressLabel"));

            Command("click UIGamePlay/Camera/AnchorTopRight/PauseButton");
            Command("click " + Cards + "BackToMenuBtn");
            Command("send UIConfirm ConfirmYes");
            Command("frames 10");
            Assert.Equal("1", PlayerPrefsX.GetStringArray("QuestEndlessQuest")[11]);
            Assert.Empty(Exceptions());
        }

        // Without the server's stage quest (the quests are the server's, asked for a registered player only) the
        // shop's redeem tab is not shown: it asks for internet.
        [Fact]
        public void WithoutTheServersQuestsTheRedeemTabAsksForInternet()
        {
            ReachMainMenu();
            OpenRedeemTab();

            Assert.Equal("We demand internet!", Label("UIConfirm/titleLabel"));
            Assert.False(Shown(Redeem + "endlessQuestSlot"));
            Assert.Equal(new[] { "1", "1", "0.3", "0", "200", "2", "1", "42", "1", "Golden Feather", "golden_feather", "0" },
                PlayerPrefsX.GetStringArray("QuestEndlessQuest"));     // the built-in endless quest, kept
            Assert.Empty(Exceptions());
        }

        // The endless quest done (200 of 200 feathers): the redeem tab lists both quests, and redeeming it spends
        // the feathers and gives its 500 coins.
        [Fact]
        public void AFinishedQuestIsRedeemedInTheShopForItsReward()
        {
            ReachMainMenuWith(() => SaveQuests(200));
            int coins = CoinsGemsManager.GetCoins();
            OpenRedeemTab();
            Assert.Equal("4 / 10", Label(Redeem + "stageQuestSlot/progressLabel"));
            Assert.Equal("200 / 200", Label(Redeem + "endlessQuestSlot/progressLabel"));
            Assert.Equal("x500", Label(Redeem + "endlessQuestSlot/rewardAmountLabel"));

            Command("send " + Redeem + "endlessQuestSlot Redeem");
            Assert.Equal("Redeem coins?", Label("UIShop/confirmPanelGO/Subtitle"));
            Command("send UIShop ProcessConfirm");
            CollectReward();

            Assert.Equal(coins + 500, CoinsGemsManager.GetCoins());
            Assert.Equal("0 / 200", Label(Redeem + "endlessQuestSlot/progressLabel"));
            Assert.Equal("0", PlayerPrefsX.GetStringArray("QuestEndlessQuest")[11]);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void AnUnfinishedQuestIsNotRedeemed()
        {
            ReachMainMenuWith(() => SaveQuests(200));
            int gems = CoinsGemsManager.GetGems();
            OpenRedeemTab();

            Command("send " + Redeem + "stageQuestSlot Redeem");
            Assert.Equal("Not Yet", Label("UIConfirm/titleLabel"));
            Assert.Equal("Collect 4/10 Apple", Label("UIConfirm/subtitleLabel"));
            Assert.Equal(gems, CoinsGemsManager.GetGems());
            Assert.Equal("4", PlayerPrefsX.GetStringArray("QuestStageQuest")[11]);
            Assert.Empty(Exceptions());
        }

        // Earth's stage quest (on stage 4, the one cleared stage of its quest range) was hidden two hours ago: a
        // hidden quest comes back after an hour, so at the main menu its stage is under attack again.
        // (The hiding itself, StageManager.ResetCurrentStageIfQuestAttached, has no caller in src.)
        [Fact]
        public void AHiddenQuestComesBackAfterItsHour()
        {
            ReachMainMenuWith(() =>
            {
                PlayerPrefs.SetInt("StageLatestFinishServerID", 4);
                PlayerPrefs.SetInt("TotalGamePlayed", 1);
                SaveQuests(0);
                PlayerPrefsX.SetStringArray("QuestStageIDs", new[] { "0 1 4" });
                PlayerPrefs.SetString("QuestPlanetReloadDate", TimeRecord(ServerManager.serverTime));
                PlayerPrefs.SetString("QuestPlanetHideDate0", TimeRecord(ServerManager.serverTime.AddHours(-2)));
            });

            Assert.True(Shown(Menu + "WorldMap/Planets/Earth/StageButtons/LvlBtn4/underAttackIconGO"));
            Assert.False(PlayerPrefs.HasKey("QuestPlanetHideDate0"));
            Assert.Equal("0 1 4", PlayerPrefsX.GetStringArray("QuestStageIDs")[0]);
            Assert.Empty(Exceptions());
        }

        // ---------------------------------------------------------------- medals

        // The first clothes bought rank the medal Fashionista (bronze): the front page marks a reward, the medal
        // list shows it first with its reward, the claim gives its 5 gems, and on the next launch the mascot
        // wears its texture and rank.
        [Fact]
        public void AMedalEarnedIsListedClaimedAndWornByTheChick()
        {
            ReachMainMenu();
            BuyClothes();
            Assert.True(UIFrontpage.instance.medalBtnNewGO.activeSelf);

            Command("send " + Menu + "FrontpagePanel ShowMedals");
            Command("frames 5");
            Assert.Equal("1 / 102", Label(Menu + "Medals/medalsCountLabel"));
            Assert.Equal("Fashionista", Label(Row + "/nameLabel"));
            Assert.Equal("x5", Label(Row + "/rewardLabel"));
            int gems = CoinsGemsManager.GetGems();
            Command("click " + Row + "/rewardButtonGO");
            Command("frames 5");
            Assert.Equal(gems + 5, CoinsGemsManager.GetGems());
            Assert.False(Shown(Row + "/rewardButtonGO"));
            Assert.Equal("1 / 10", Label(Row + "/progressBarLabel"));     // on to silver
            Assert.Equal(new[] { 1, 1, 1 }, PlayerPrefsX.GetIntArray("Medal34"));

            Engine.Quit();
            LaunchAgain();
            Assert.True(RunUntil(() => GameState.state == CurrentGameState.MainMenu, 3000), "the main menu never came");
            var slot = Engine.FindPath(Menu + "WorldMap/Chick/BigChick/Slots/Medal1").GetComponent<UITexture>();
            var rank = Engine.FindPath(Menu + "WorldMap/Chick/BigChick/Slots/Medal1/Rank").GetComponent<UITexture>();
            Assert.True(slot.enabled && rank.enabled);
            Assert.Equal("medal_fashionista", slot.mainTexture.name);
            Assert.Equal("medal_rank_bronze", rank.mainTexture.name);
            Assert.False(Engine.FindPath(Menu + "WorldMap/Chick/BigChick/Slots/Medal2").GetComponent<UITexture>().enabled);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void AMedalsRewardIsClaimedOnce()
        {
            ReachMainMenu();
            BuyClothes();
            Command("send " + Menu + "FrontpagePanel ShowMedals");
            Command("frames 5");
            int gems = CoinsGemsManager.GetGems();
            Command("click " + Row + "/rewardButtonGO");
            Command("click " + Row + "/rewardButtonGO");     // tapped again while the claim runs
            Command("frames 5");
            Command("click " + Row + "/rewardButtonGO");
            Command("frames 5");

            Assert.Equal(gems + 5, CoinsGemsManager.GetGems());
            Assert.Equal(new[] { 1, 1, 1 }, PlayerPrefsX.GetIntArray("Medal34"));   // bronze, bronze claimed
            Assert.Empty(Exceptions());
        }
    }
}
