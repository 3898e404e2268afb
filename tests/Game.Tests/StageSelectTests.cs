/*
 * Drives the world map and the prepare screen through typed clicks. It checks which stage buttons
 * show as cleared, open or locked, which refusal a stage click gets, and how stamina is spent and
 * regained. Most tests reach the main menu, adjust saved prefs or static managers, then click a
 * stage button found by its LvlBtn name. Tests that need saved progress set prefs and relaunch, so
 * that the map and stamina are built from them.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The world map, choosing a stage, preparing and starting a run, and stamina.
    public class StageSelectTests : GameTest
    {
        /// <summary>
        /// Path prefix of the status bar, which holds the stamina labels.
        /// </summary>
        const string Bar = "UIMenu/Camera/AnchorCenter/StatusBar/";

        static UIStageButton Button(int stage)
        {
            // First throws when no object is named LvlBtn plus the number, so a missing stage
            // fails the test at once.
            return Engine.AllObjects().First(go => go.name == "LvlBtn" + stage).GetComponent<UIStageButton>();
        }

        // A click on the stage's button on the world map.
        static void ClickStage(int stage)
        {
            // Clicks through the button's full scene path, and five frames let the answer show.
            Command("click " + Engine.PathOf(Button(stage).gameObject));
            Command("frames 5");
        }

        // The saved data of a player who played before, then a later launch up to the main menu.
        static void Relaunch()
        {
            PlayerPrefs.SetInt("TotalGamePlayed", 1);
            // Quits and launches again, then waits up to 3000 frames for the main menu with
            // loading finished.
            Engine.Quit();
            LaunchAgain();
            Assert.True(RunUntil(() => GameState.state == CurrentGameState.MainMenu && !UILoadingDialogue.isLoading, 3000), "the main menu never came");
        }

        [Fact]
        public void TheWorldMapShowsTheStagesClearedOpenOrLockedWithTheirStarsAndBossIcons()
        {
            ReachMainMenu();
            // Stage 2 is the latest cleared, so stages 1 and 2 show as completed, 3 as open and
            // new, and 4 as locked.
            PlayerPrefs.SetInt("StageLatestFinishServerID", 2);
            PlayerPrefs.SetInt("StageStart1", 3);      // the stars won on stages 1 and 2
            PlayerPrefs.SetInt("StageStart2", 1);
            Relaunch();

            var one = Button(1); var two = Button(2); var three = Button(3); var four = Button(4);
            Assert.True(one.CompletedGO.activeSelf && one.star_03.activeSelf);
            // Stage 2's single star shows star_01 only.
            Assert.True(two.CompletedGO.activeSelf && two.star_01.activeSelf && !two.star_02.activeSelf);
            Assert.True(three.unlockedGO.activeSelf && three.newStageGO.activeSelf && three.collider.enabled);
            Assert.Equal("5", three.gemNumLable.text);      // the stage's reward
            Assert.True(four.lockedGO.activeSelf && !four.collider.enabled && !four.star_01.activeSelf);
            // Of stages 3 and 4, only stage 4 carries the boss icon.
            Assert.True(four.bossSprite.enabled && !three.bossSprite.enabled);
            Assert.True(Button(5).lockedGO.activeSelf);     // the next world's stages are on the map too
            ClickStage(4);      // a locked stage's button takes no click
            Assert.False(UIPrepareGame.instance.gameObject.activeSelf);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void AStageButtonOpensThePrepareScreenForThatStage()
        {
            ReachMainMenu();
            ClickStage(1);
            Assert.True(UIPrepareGame.instance.gameObject.activeSelf);
            Assert.Equal(CurrentGameState.PrepareGame, GameState.state);
            Assert.Equal(1, StageManager.currentStage.serverId);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void StartingARunSpendsAStaminaAndPutsTheDeckOnTheSkillButtons()
        {
            ReachMainMenuWithStagesCleared(2);     // past the tutorial's own cards
            Assert.Equal("10", Label(Bar + "staminaLabel"));
            // Stage 3 is the first open stage after two cleared, and starting it costs one of the
            // 10 points.
            StartRun(3);

            Assert.Equal(9, StaminaManager.currentStamina);
            Assert.Contains(SkillManager.instance.activeSkillGOs, go => go.activeSelf && go.GetComponent<Skill>() is Fireball);
            Assert.True(LandsGenerator.instance.enabled && ObjectsGenerator.instance.enabled);
            Assert.False(UIMenu.instance.gameObject.activeSelf);
            // After 100 frames the character has run past x = 100.
            Command("frames 100");
            Assert.True(MainCharacter.tf.position.x > 100);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void WithNoStaminaLeftTheStaminaShopIsOfferedAndNoRunStarts()
        {
            ReachMainMenu();
            // Spends all 10 points, so a stage click meets the energy offer.
            StaminaManager.SpendStamina(10);      // ten runs played in a row
            ClickStage(1);
            Assert.Equal("Running out of Energy, use some Higgs Bosons to rejuvenate?", Label("UIConfirm/subtitleLabel"));
            Assert.False(UIPrepareGame.instance.gameObject.activeSelf);

            // Accepting opens the stamina shop and switches the game state to Shop.
            Command("send UIConfirm ConfirmYes");
            Command("frames 5");
            Assert.True(UIShop.instance.staminaShopGO.activeInHierarchy);
            Assert.Equal(CurrentGameState.Shop, GameState.state);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void ANewStageLockedByStarsAnswersWithTheNewStageLock()
        {
            ReachMainMenuWithStagesCleared(14);     // stage 15 asks for 40 stars: more than won
            ClickStage(15);
            // The message puts the required 40 first and the stars won, StageManager's starSum,
            // after the slash.
            Assert.Equal("Sorry, you have to collect 40/" + StageManager.instance.starSum + " stars to enter this stage.", Label("UIConfirm/subtitleLabel"));
            Assert.False(UIPrepareGame.instance.gameObject.activeSelf);
        }

        [Fact]
        public void AStageOfAWorldNotReleasedAnswersWithItsNotice()
        {
            ReachMainMenu();
            // Stage 16 lies beyond the released worlds.
            ClickStage(16);
            Assert.Equal("New world is in working progress. Go to save the world in endless mode!", Label("UIConfirm/subtitleLabel"));
            Assert.False(UIPrepareGame.instance.gameObject.activeSelf);
        }

        [Fact]
        public void MoreCardsThanTheBagHoldsAnswersWithTheExtendBagOffer()
        {
            ReachMainMenu();
            // The loop runs bagSize + 1 times, one card more than the bag holds.
            for (int i = 0; i <= CharacterBag.bagSize; i++) CardLibrary.Equip("Fireball");     // cards won
            ClickStage(1);
            Assert.Equal("No Bag Space", Label("UIConfirm/titleLabel"));
            Assert.Equal("Extend 2 bag space using 100 Higgs Bosons?", Label("UIConfirm/subtitleLabel"));
            Assert.False(UIPrepareGame.instance.gameObject.activeSelf);
        }

        [Fact]
        public void StaminaComesBackAPointAPeriodAcrossLaunchesAndOverFrames()
        {
            ReachMainMenu();
            // A registered player quits at 8, the clock of the next point started 19 min 40 s ago (a point
            // every 10 min).
            PlayerPrefs.SetInt("MyID", 7);
            PlayerPrefs.SetInt("Stamina", 8);
            // Ticks of a moment 1180 s ago: one full 600 s period brings 8 to 9, and 580 s of the
            // next period have passed, leaving 20 s.
            PlayerPrefs.SetString("StaminaTime", DateTime.Now.AddSeconds(-1180).Ticks.ToString());
            Relaunch();
            Command("frames 60");
            // The countdown to the next point reads under a minute.
            Assert.Equal("9", Label(Bar + "staminaLabel"));
            Assert.StartsWith("00:", Label(Bar + "staminaNumLabel"));

            // Waits up to 1500 frames for the remaining seconds; at 10 the countdown reads MAX and
            // the saved value is 10.
            Assert.True(RunUntil(() => Label(Bar + "staminaLabel") == "10", 1500), "no point came back");
            Assert.Equal("MAX", Label(Bar + "staminaNumLabel"));
            Assert.Equal(10, PlayerPrefs.GetInt("Stamina"));
        }
    }
}
