using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The friends (kept in PlayerPrefs "FriendStats" and "FriendRequests" from earlier
    // sessions, as the server left them), their ranks and minions, the friend's card in the run; the
    // tutorials.
    public class FriendsAndTutorialTests : GameTest
    {
        const string Menu = "UIMenu/Camera/AnchorCenter/";

        // Friends saved on an earlier session: "id,type,fbID,name,highscore,card,lastUsed,minionLoot".
        static void SavedFriends(params string[] rows) { PlayerPrefsX.SetStringArray("FriendStats", rows); PlayerPrefs.Save(); }

        static string Text(string path) { return Engine.FindPath(path).GetComponent<UILabel>().text; }

        // The prepare screen's player row chosen, the run started: that player's card is among the run's skills.
        static void StartWithTheCardOf(string row, string card)
        {
            Command("send " + row + " Select");
            Command("send " + Menu + "PrepareGame StartGame");
            Assert.True(RunUntil(() => GameState.state == CurrentGameState.Game, 100));
            var skills = Engine.FindPath("UIGamePlay/Camera/AnchorLeft/SkillManager/ActiveSkills/ActiveSkillsHolder").GetComponentsInChildren<Skill>();
            Assert.Contains(skills, s => s.item.baseItem.name == card);
        }

        [Fact]
        public void AMinionsReadyLootIsShownAndCollectedOnce()
        {
            // Ann scores no more than the player (0): a minion whose gem came due a minute ago. Bob is not.
            SavedFriends("7,2,,Ann,0,,,Gem/" + DateTime.Now.AddMinutes(-1).ToBinary(), "8,2,,Bob,900,,,");
            ReachMainMenu();
            Command("send UIMenu CheckMinionsCanLoot");
            var hint = Engine.FindPath(Menu + "MenuBar/Buttons/Rank/RankHintHolder/RankHint");
            Assert.True(hint.activeSelf);
            Assert.Equal("common_pball", hint.GetComponent<UISprite>().spriteName);

            Command("send UIMenu ShowMinions");
            Assert.Equal("1 / 6", Text("UIRank/minionsCountLabel"));
            Command("click UIRank/Camera/uiGrid/000 Minion (Ann)/Loot");
            Command("click UIRank/Camera/uiGrid/000 Minion (Ann)/Loot");     // taken already: the loot is gone
            Command("frames 5");
            Assert.Equal(11, CoinsGemsManager.GetGems());

            // The next loot comes 10 to 59 minutes on, and is kept.
            var ann = new PlayerStats(PlayerPrefsX.GetStringArray("FriendStats")[0]);
            double minutes = (ann.minionLoot.nextLootTime - ServerManager.serverTime).TotalMinutes;
            Assert.InRange(minutes, 9.9, 59);
            Command("send UIRank Hide");
            Command("send UIMenu CheckMinionsCanLoot");
            Assert.False(hint.activeSelf);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void TheEndlessMenuRanksThePlayerAmongFriendsRivalsAndTheWorld()
        {
            // Endless play is open (stage 6 cleared) and the tutorials are done; one friend, Ann.
            SavedFriends("7,2,,Ann,300,0:1,,");
            PlayerPrefs.SetInt("StageLatestFinishServerID", 6);
            for (int t = 1; t <= 10; t++) PlayerPrefs.SetInt(TutorialManager.KEY_TUTORIAL_DONE + t, 1);
            PlayerPrefs.Save();
            ReachMainMenu();
            Command("send " + Menu + "StatusBar ShowEndlessChick");
            Command("frames 5");

            // The rivals fill the three places a friend leaves; the player is "Milkus" until named.
            var rows = Menu + "FrontpagePanel/friendRankPanelGO/Friends/friendGrid/";
            Assert.Equal(new[] { "Milkus 10000", "Mad Daddy 5000", "Ann 300", "Milkus 0" },
                Enumerable.Range(0, 4).Select(i => Text(rows + "0" + i + "Rank/Name") + " " + Text(rows + "0" + i + "Rank/Score")));
            Assert.Equal("Homer Simpson", Text(Menu + "FrontpagePanel/friendRankPanelGO/World/worldGrid/00Rank/Name"));
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void FriendRequestsAreOfferedOnALaterLaunchAndAnAcceptedOneBecomesAFriend()
        {
            ReachMainMenu();
            PlayerPrefsX.SetStringArray("FriendRequests", new[] { "9,2,,Cid,50,19:0,," });
            PlayerPrefs.SetInt("TotalGamePlayed", 2);      // a player who has played
            PlayerPrefs.Save();
            Engine.Quit();

            LaunchAgain();
            Assert.True(RunUntil(() => GameState.state == CurrentGameState.FriendRequest, 1000), "the requests never came");
            Assert.Equal("Cid", Text(Menu + "FriendRequests/ScrollView/uiGrid/00Request/Name"));
            Command("click " + Menu + "FriendRequests/ScrollView/uiGrid/00Request/ButtonAccept");
            Command("frames 5");

            Assert.Equal(CurrentGameState.MainMenu, GameState.state);
            Assert.False(PlayerPrefs.HasKey("FriendRequests"));
            Assert.StartsWith("9,2,,Cid,50,19:0", PlayerPrefsX.GetStringArray("FriendStats").Single());
        }

        [Fact]
        public void AFriendsCardTakesTheFourthSlotOfTheRun()
        {
            // Stage 3 cleared (the tutorial stages are over); Ann lends "Trophy Attack" (card 19).
            SavedFriends("7,2,,Ann,300,19:0,,");
            PlayerPrefs.SetInt("StageLatestFinishServerID", 3);
            PlayerPrefs.Save();
            ReachMainMenu();
            Command("click " + Menu + "WorldMap/Planets/Earth/StageButtons/LvlBtn4");
            Command("frames 5");
            var rows = Menu + "PrepareGame/FriendItems/ScrollView/uiGrid/";
            Assert.Equal("Ann", Text(rows + "00FriendsRow/nameLabel"));
            Assert.Equal("Trophy Attack", Text(rows + "00FriendsRow/cardSlot/nameLabel"));
            Assert.Equal(3, Enumerable.Range(1, 3).Count(i => Engine.FindPath(rows + "0" + i + "FriendsRow") != null));   // the robots

            StartWithTheCardOf(rows + "00FriendsRow", "Trophy Attack");
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void RandomPlayersToBefriendComeFromTheServerAndStopAtTheLicenseKey()
        {
            // A registered player: the server's list of random players (the ones a run's ending offers
            // to befriend) is answered, but its check needs the License key, which is not shipped.
            PlayerPrefs.SetInt("MyID", 5);
            PlayerPrefs.Save();
            ReachMainMenu();
            Assert.True(RunUntil(() => MyInfo.randomStatsList != null, 300));
            Assert.Empty(MyInfo.randomStatsList);
            Assert.Contains(Engine.Log, l => l.Contains("ServerHelper.get_licenseKey"));
        }

        // Behind that stop: the server's random players as GetRandomStats puts them in MyInfo.randomStatsList from
        // its checked answer. The prepare screen lists them with their cards before the robots; the one chosen
        // lends its card to the run, and after the run's stats board the ending offers to befriend it: the
        // request's post stops at the key, and the game goes back to the menu.
        [Fact]
        public void ARandomPlayersCardIsBorrowedAndTheEndingOffersToBefriendThem()
        {
            PlayerPrefs.SetInt("MyID", 5);
            PlayerPrefs.SetInt("StageLatestFinishServerID", 3);
            PlayerPrefs.Save();
            ReachMainMenu();
            Assert.True(RunUntil(() => MyInfo.randomStatsList != null, 300));
            MyInfo.randomStatsList.Add(new PlayerStats(11, PlayerStatsType.Random, string.Empty, "Dee", 400, CardGameItem.CreateFromPlayerPrefs("19:0")));
            MyInfo.randomStatsList.Add(new PlayerStats(12, PlayerStatsType.Random, string.Empty, "Eve", 250, CardGameItem.CreateFromPlayerPrefs("0:1")));
            Command("click " + Menu + "WorldMap/Planets/Earth/StageButtons/LvlBtn4");
            Command("frames 5");
            var rows = Menu + "PrepareGame/FriendItems/ScrollView/uiGrid/";
            Assert.Equal(new[] { "Dee Trophy Attack", "Eve Fireball" }, new[] { "00", "01" }.Select(r => Text(rows + r + "FriendsRow/nameLabel") + " " + Text(rows + r + "FriendsRow/cardSlot/nameLabel")));
            Assert.Equal(3, Enumerable.Range(2, 3).Count(i => Engine.FindPath(rows + "0" + i + "FriendsRow") != null));   // the robots

            StartWithTheCardOf(rows + "01FriendsRow", "Fireball");
            Command("frames 100");
            RunOutOfHp();
            Command("send UIGamePlay/Camera/AnchorCenter/Revive GiveUp");
            Assert.True(RunUntil(() => UIStatsShare.isActive || UIAds.isShown, 1000), "no stats board");
            if (UIAds.isShown) Command("send UIAds HideAds");   // a gift pack may be offered first
            Assert.True(RunUntil(() => UIStatsShare.isActive, 100), "no stats board");
            Command("send UIGamePlay/Camera/OffInGame/AnchorCenter/StatsShare DoHide");
            Command("frames 5");

            var board = Engine.PathOf(UIEnding.instance.addRandomFriendConfirmBoardTF.gameObject);
            Assert.True(UIEnding.isAddFriendBoardShown);
            Assert.Equal(StringHelper.Localize("Send friend request to {0}?", "Eve"), Text(board + "/Title"));
            Command("send UIGamePlay/Camera/OffInGame/AnchorCenter/Ending OnAddFriendOK");
            Command("frames 20");
            Assert.Equal(1, StopsAtLicense("PostFriendRequest"));
            Assert.Equal(CurrentGameState.MainMenu, GameState.state);
            Assert.Empty(Exceptions());
        }

        // The guided tutorials (TutorialManager): a player back from clearing stage 1 is given coins on the main
        // menu, then led to the card shop; a tutorial done never comes again, one left unfinished starts over.
        [Fact]
        public void TheGuidedTutorialsRunInOrderOnTheMenuAndNotAgainOnceDone()
        {
            const string Dad = "UIGamePlay/Camera/EventHolder/DadSpeech/Text";
            ReachMainMenuWithStagesCleared(1);
            Command("frames 2");
            Assert.Equal("Here are some coins to start with!", Text(Dad));
            Assert.True(Engine.FindPath("TutorialHolder/TutorialMask/ColliderMask").activeInHierarchy);    // the mask
            Command("click TutorialHolder/TutorialMask/ColliderMask");
            Assert.Equal(BonusClassify.Tutorial, UIRewardAnimation.bonusFor);
            Command("send UIRewardAnimation/animator EndOfAnimation");      // the coins collected
            Command("frames 2");
            Assert.Equal(500, CoinsGemsManager.GetCoins());                 // credited once

            Assert.Equal("Let's get a new card in the shop.", Text(Dad));
            Assert.Equal(Menu + "MenuBar/Buttons/Shop/TutorialPanel", Engine.PathOf(TutorialPanel.panel));    // the hand points at it
            Command("click " + Menu + "MenuBar/Buttons/Shop");
            Command("frames 2");
            Assert.Equal(CurrentGameState.Shop, GameState.state);
            Assert.Equal("A gold card costs 10 gems.", Text(Dad));

            Engine.Quit();
            LaunchAgain();
            Assert.True(RunUntil(() => GameState.state == CurrentGameState.MainMenu && !UILoadingDialogue.isLoading, 3000));
            Command("frames 2");
            Assert.Equal(1, PlayerPrefs.GetInt(TutorialManager.KEY_TUTORIAL_DONE + 1));
            Assert.Equal("Let's get a new card in the shop.", Text(Dad));
            Assert.Empty(Exceptions());
        }

        // LandmineTutorial: a minefield's mine (as ObjectsGenerator.CreateMinefield puts one on the boy's way) carries
        // its sign until the boy has passed one.
        [Fact]
        public void TheLandmineSignShowsUntilTheBoyHasPassedOne()
        {
            ReachMainMenu();
            StartRun(1);
            var mine = ObjectsGenerator.GenerateObject(new Vector3(MainCharacter.tf.position.x + 100, 0, 0), "enemies", "Landmine_Objects");
            Assert.True(mine.transform.Find("LandmineTutorial").gameObject.activeSelf);
            Assert.True(RunUntil(() => PlayerPrefs.GetInt(LandmineTutorial.TUTORIAL_KEY) == 1, 500), "the sign was never passed");

            mine = ObjectsGenerator.GenerateObject(new Vector3(MainCharacter.tf.position.x + 100, 0, 0), "enemies", "Landmine_Objects");
            Assert.False(mine.transform.Find("LandmineTutorial").gameObject.activeSelf);
            Assert.Empty(Exceptions());
        }
    }
}
