/*
 * Plays whole runs through GameTest's helpers: each test reaches the main menu, starts a run,
 * advances frames with Command and then checks the boy's position, HP, state, HUD labels and saved
 * values. Ahead and GenerateMonster drop things just in front of the boy, so the run meets them
 * within a few frames. Dying goes through RunOutOfHp and the revive dialog, whose buttons are
 * reached by sending messages along the paths in the constants. Most tests end by requiring that
 * no exceptions were logged.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A run as a player plays it: the runner over the stage's lands, taps that jump, what is met on
    // the way, dying and reviving, the ending, pause.
    public class RunTests : GameTest
    {
        /// <summary>
        /// Path of the revive dialog shown once the HP runs out; GiveUp and Revive are sent to it
        /// by this path, and its price label is read under it.
        /// </summary>
        const string Revive = "UIGamePlay/Camera/AnchorCenter/Revive";
        /// <summary>
        /// Ends in a slash so that button names such as ContinueBtn and BackToMenuBtn are appended
        /// directly.
        /// </summary>
        const string Panel = "UIGamePlay/Camera/AnchorCenter/MissionDescPanel/";

        static BoyController Boy { get { return MainCharacter.bc; } }

        // A prefab of the run put on the ground dx ahead of the boy, in its pool, as a pattern puts it.
        static GameObject Ahead(string name, string pool, float dx)
        {
            // Placed at ground height with y and z zero, so the running boy reaches it after
            // covering dx; the two default vectors are passed as they stand.
            return ObjectsGenerator.GenerateObject(new Vector3(MainCharacter.tf.position.x + dx, 0, 0), "collectables", name, default(Vector3), default(Vector3), pool);
        }

        [Fact]
        public void TheBoyRunsOverTheLandsAndTapsJumpUpToTheAllowedCount()
        {
            ReachMainMenu();
            StartRun();
            // Lets the run settle first, so the next 50 frames measure steady running.
            Command("frames 100");
            float x = MainCharacter.tf.position.x;
            Command("frames 50");
            // More than 80 units in 50 frames while grounded means he runs on the lands rather
            // than falling through them.
            Assert.True(MainCharacter.tf.position.x > x + 80 && Boy.controller.isGrounded, "not running on the lands");

            Command("touch");
            Command("frames 10");
            // Height ten frames into the first jump; the second touch must lift him at least ten
            // above it.
            float first = MainCharacter.tf.position.y;
            Command("touch");      // in the air: jumps again
            Command("frames 10");
            Assert.True(MainCharacter.tf.position.y > first + 10, "no second jump");
            float second = MainCharacter.tf.position.y;
            Command("touch");      // past the allowed count: falls on
            Command("frames 10");
            // The third touch is ignored, so ten frames later he has fallen below the second
            // height.
            Assert.True(MainCharacter.tf.position.y < second, "a third jump");
            // RunUntil returns false after 200 frames without landing, which fails the test.
            Assert.True(RunUntil(() => Boy.controller.isGrounded, 200), "never landed");
            Assert.Empty(Exceptions());
        }

        // A slow curse (a cursed monster's touch) holds the boy to half his pace while it lasts.
        [Fact]
        public void ASlowCurseHalvesTheBoysPace()
        {
            ReachMainMenu();
            StartRun();
            Command("frames 100");
            float x = MainCharacter.tf.position.x;
            Command("frames 25");
            // Distance covered in 25 frames at normal pace, the yardstick for the cursed stretch.
            float normal = MainCharacter.tf.position.x - x;
            // Lasts 2 s, longer than the 25 frames measured next, so the whole stretch is slowed.
            BuffManager.instance.ApplyCurse(CurseType.Slow, 2f);
            x = MainCharacter.tf.position.x;
            Command("frames 25");

            // Half pace is expected; the band allows slack for frame timing, e.g. a normal 50
            // gives a window of 20 to 30.
            Assert.InRange(MainCharacter.tf.position.x - x, normal * 0.4f, normal * 0.6f);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void TheHpDrainsOverTime()
        {
            ReachMainMenu();
            StartRun();
            Assert.Equal("100/100", Label("UIGamePlay/Camera/AnchorTopLeft/Status/HP_Bar/hpText"));
            Command("frames 600");      // 12 s: the drain starts after 9 s, a point every 0.35 s
            // Three seconds of drain at 0.35 s a point come to 8 or 9 points, so 91 or 92; the
            // range leaves a point of slack on each side.
            Assert.InRange(Boy.hp, 90, 93);
            // The HUD label must follow the field, written as current/max.
            Assert.Equal(Boy.hp + "/100", Label("UIGamePlay/Camera/AnchorTopLeft/Status/HP_Bar/hpText"));
        }

        [Fact]
        public void CoinsCandyAndMilkMetOnTheWayAreCollected()
        {
            ReachMainMenu();
            StartRun();
            // By now the HP is well below full, so the milk's gain of more than 10 has room to
            // show.
            Command("frames 800");      // the HP has drained a while
            int coins = MainCharacter.ss.coins, hp = Boy.hp;
            // Spaced 30 apart, so each is met in turn within the 60 frames that follow.
            var coin = Ahead("Coin_Loots", "Loots", 30);
            Ahead("Candy1_Loots", "Loots", 60);
            Ahead("LifeBottle_Loots", "Loots", 90);
            Command("frames 60");

            Assert.True(MainCharacter.ss.coins > coins);
            Assert.False(coin.activeInHierarchy);                        // taken: it goes back to its pool
            Assert.True(UIGamePlay.rainbowBarSprite.fillAmount > 0);     // the candy fills the rainbow bar
            Assert.True(Boy.hp > hp + 10, "no milk drunk");
            Assert.Equal(Boy.hp + "/100", Label("UIGamePlay/Camera/AnchorTopLeft/Status/HP_Bar/hpText"));
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void AnEnemyMetHurtsAndAStompKillsItAndDropsItsLoot()
        {
            ReachMainMenu();
            StartRun();
            Command("frames 100");
            // Placed 30 ahead at the boy's own height, so he runs into it rather than landing on
            // it.
            ObjectsGenerator.GenerateMonster(MainCharacter.tf.position + Vector3.right * 30, "Chicka");
            Command("frames 30");
            Assert.True(Boy.hp < 100, "not hurt");
            Assert.Equal(Boy.hp + "/100", Label("UIGamePlay/Camera/AnchorTopLeft/Status/HP_Bar/hpText"));

            // Waits for him to be running on the ground, so the touch starts a fresh jump.
            Assert.True(RunUntil(() => Boy.controller.isGrounded && Boy._characterState == CharacterState.Running, 200));
            Command("touch");
            // Falling and below 15: low enough that a monster placed now lies under his landing.
            Assert.True(RunUntil(() => Boy.verticalSpeed < 0 && MainCharacter.tf.position.y < 15, 100), "never came down");
            int score = MainCharacter.ss.score;
            // Put 5 ahead on the ground, where the falling boy lands on it, unlike the first
            // monster, which was met head on.
            var monster = ObjectsGenerator.GenerateMonster(new Vector3(MainCharacter.tf.position.x + 5, 0, 0), "Chicka").GetComponent<MonsterAI>();
            Assert.True(RunUntil(() => monster.hp <= 0, 100), "not stomped");

            Assert.True(MainCharacter.ss.score > score);
            // An active loot generator left behind shows the kill dropped its loot.
            Assert.Contains(Object.FindObjectsOfType(typeof(LootGenerator)), l => ((LootGenerator)l).gameObject.activeInHierarchy);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void WhenTheHpRunsOutTheReviveIsAskedAndGivingUpEndsTheRun()
        {
            ReachMainMenu();
            StartRun();
            Command("frames 100");
            RunOutOfHp();
            Assert.Equal("$2", Label(Revive + "/revivePriceLabel"));
            Command("send " + Revive + " GiveUp");
            Assert.True(RunUntil(() => GameState.state == CurrentGameState.Ending, 500), "no ending");
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void AnUnpaidReviveAnswersPurchaseFailedAndTheRunEnds()
        {
            ReachMainMenu();
            StartRun();
            Command("frames 100");
            RunOutOfHp();
            // No paid answer is set here, so paying fails: the confirm dialog says so, and the boy
            // stays dying until the ending.
            Command("send " + Revive + " Revive");
            Command("frames 40");
            Assert.Equal("Fail on paying. Try again later.", Label("UIConfirm/subtitleLabel"));
            Assert.Equal(CharacterState.Dying, Boy._characterState);
            Assert.True(RunUntil(() => GameState.state == CurrentGameState.Ending, 1000), "the run never ended");
        }

        [Fact]
        public void APaidReviveContinuesTheRun()
        {
            ReachMainMenu();
            StartRun();
            Command("frames 100");
            RunOutOfHp();
            // Makes the pay call answer paid; the finally resets it so later tests see the failing
            // answer again.
            JavaStandIns.MainActivity.PayAnswersPaid = true;
            try
            {
                Command("send " + Revive + " Revive");
                Command("frames 40");
            }
            finally { JavaStandIns.MainActivity.PayAnswersPaid = false; }
            float x = MainCharacter.tf.position.x;
            Command("frames 100");
            // Revived: the dialog is closed, the boy runs more than 50 units in 100 frames and the
            // state is back to Game.
            Assert.False(Engine.FindPath(Revive).activeInHierarchy);
            Assert.Equal(CharacterState.Running, Boy._characterState);
            Assert.True(MainCharacter.tf.position.x > x + 50);
            Assert.Equal(CurrentGameState.Game, GameState.state);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void TheEndingShowsTheRunAndKeepsItsCoinsThenGoesBackToTheMenu()
        {
            ReachMainMenu();
            StartRun();
            Command("frames 100");
            Ahead("Coin_Loots", "Loots", 30);
            Command("frames 30");
            RunOutOfHp();
            // Read before giving up, to match the distance label on the stats board.
            int distance = MainCharacter.ss.distance;
            Command("send " + Revive + " GiveUp");
            Assert.True(RunUntil(() => UIStatsShare.isActive, 1000), "no stats board");
            Assert.Equal(distance + "m", Label("UIGamePlay/Camera/OffInGame/AnchorCenter/StatsShare/distanceLabel"));

            var ending = "UIGamePlay/Camera/OffInGame/AnchorCenter/Ending/";
            int coins = MainCharacter.ss.coins;
            Assert.True(coins > 0 && MainCharacter.ss.score > 0);
            Assert.Equal(MainCharacter.ss.score.ToString(), Label(ending + "scoreLabel"));
            Assert.Equal(coins.ToString(), Label(ending + "coinsLabel"));
            Assert.Equal("Level 1", Label(ending + "levelLabel"));
            // The run's coins are added to the saved total, which the assertion expects to hold
            // 200 before the run: e.g. 3 coins make 203.
            Assert.Equal(200 + coins, CoinsGemsManager.GetCoins());
            // The first finished run counts as one game played.
            Assert.Equal(1, PlayerPrefs.GetInt("TotalGamePlayed"));

            // Hiding the stats board returns to the main menu, whose status bar must then show the
            // new total.
            Command("send UIGamePlay/Camera/OffInGame/AnchorCenter/StatsShare DoHide");
            Command("frames 10");
            Assert.Equal(CurrentGameState.MainMenu, GameState.state);
            Assert.Equal((200 + coins).ToString(), Label("UIMenu/Camera/AnchorCenter/StatusBar/coinsNumLabel"));
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void PlayAgainFromTheEndingOpensThePrepareScreen()
        {
            // The run is on stage 2, so a serverId of 2 afterwards shows PlayAgain kept the stage
            // rather than going back to the first.
            ReachMainMenuWithStagesCleared(1);
            StartRun(2);
            Command("frames 100");
            RunOutOfHp();
            Command("send " + Revive + " GiveUp");
            Assert.True(RunUntil(() => UIStatsShare.isActive, 1000), "no stats board");
            Command("send UIGamePlay/Camera/OffInGame/AnchorCenter/StatsShare PlayAgain");
            Command("frames 10");
            Assert.Equal(CurrentGameState.PrepareGame, GameState.state);
            Assert.Equal(2, StageManager.currentStage.serverId);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void PauseStopsTheRunAndContinueGoesOn()
        {
            ReachMainMenu();
            StartRun();
            Command("frames 100");
            Command("click UIGamePlay/Camera/AnchorTopRight/PauseButton");
            float x = MainCharacter.tf.position.x;
            Command("frames 50");
            Assert.Equal(CurrentGameState.GamePause, GameState.state);
            // While paused, the boy's x must not change at all over 50 frames.
            Assert.Equal(x, MainCharacter.tf.position.x);
            Assert.True(Engine.FindPath(Panel + "ContinueBtn").activeSelf);

            Command("click " + Panel + "ContinueBtn");
            Command("frames 50");
            Assert.Equal(CurrentGameState.Game, GameState.state);
            Assert.True(MainCharacter.tf.position.x > x + 50);

            // Coming back from the background leaves the game paused, so the player has to press
            // Continue.
            Command("pause");       // the phone sends the game to the background: it pauses too
            Command("resume");
            Assert.Equal(CurrentGameState.GamePause, GameState.state);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void BackToMenuQuitsTheRun()
        {
            ReachMainMenu();
            StartRun();
            Command("frames 100");
            Command("click UIGamePlay/Camera/AnchorTopRight/PauseButton");
            Command("click " + Panel + "BackToMenuBtn");
            Assert.Equal("All progress of this stage will be lost.", Label("UIConfirm/subtitleLabel"));
            Command("send UIConfirm ConfirmYes");
            Command("frames 10");
            Assert.Equal(CurrentGameState.MainMenu, GameState.state);
            // Quitting from pause must leave time running at normal speed for the menu.
            Assert.Equal(1f, Time.timeScale);
            Assert.False(MainCharacter.gamePlayGO.activeSelf);
            Assert.Empty(Exceptions());
        }
    }
}
