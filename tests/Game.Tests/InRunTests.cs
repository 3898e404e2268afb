/*
 * Tests of what happens inside a run. Each test reaches the menu through GameTest's helpers
 * (ReachMainMenu, or ReachMainMenuWithStagesCleared for a later stage), starts a run, and runs
 * frames with RunOn until something happens. It then checks UI labels, PlayerPrefs keys and game
 * statics. RunOn wraps RunUntil and drops a life bottle ahead of the boy when his HP runs low, so
 * runs of thousands of frames can reach their goal. Most tests end by asserting that no exception
 * was logged apart from the ones at the License key.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // What happens inside a run: reaching school and its first-time reward, endless mode, the stages'
    // events, the bosses, the card skills and the card capsules.
    public class InRunTests : GameTest
    {
        /// <summary>
        /// G is the gameplay camera's root; every UI path below is built on it by concatenation.
        /// </summary>
        const string G = "UIGamePlay/Camera/";
        const string StatsShare = G + "OffInGame/AnchorCenter/StatsShare";
        const string Notice = G + "EventHolder/RandomEventDaddy/Notices/ScoreSystemNotice/label";
        /// <summary>
        /// The mana label reads "current/max"; Pp takes the part before the slash.
        /// </summary>
        const string Mana = G + "AnchorLeft/SkillManager/manaText";
        // The slot of the deck's first active card (the slots are taken from the last).
        const string Skill = G + "AnchorLeft/SkillManager/ActiveSkills/ActiveSkillsHolder/ActiveSkill3";

        /// <summary>
        /// The Time.time before which no further bottle is dropped. It starts at 0, so the first
        /// low-HP check can drop one at once. xUnit makes a new test-class instance for each test,
        /// so the value never carries over between tests.
        /// </summary>
        float nextMilk;

        // Runs on until the condition holds. The stages' milk floats where a jump takes it: whenever the boy's HP
        // runs low a bottle is put on his way, as a pattern puts it, and he drinks it.
        bool RunOn(Func<bool> condition, int max)
        {
            // RunUntil checks the condition before each frame and once more after the loop. The
            // bottle step therefore runs at most max + 1 times, and it can also run on that final
            // check.
            return RunUntil(() =>
            {
                // A bottle drops only while the boy is alive and under 70 HP, and at most once per
                // 0.5 s of game time. For example, at HP 60 and Time.time 3.0 with nextMilk 0, a
                // bottle appears and nextMilk becomes 3.5. No bottle is dropped at HP 0, so a run
                // meant to end still ends.
                if (MainCharacter.bc.hp > 0 && MainCharacter.bc.hp < 70 && Time.time > nextMilk)
                {
                    // The bottle is placed at ground height, 30 units ahead of the boy's x, so
                    // that running on brings him to it.
                    ObjectsGenerator.GenerateObject(new Vector3(MainCharacter.tf.position.x + 30, 0, 0), "collectables", "LifeBottle_Loots", default(Vector3), default(Vector3), "Loots");
                    nextMilk = Time.time + 0.5f;
                }
                return condition();
            }, max);
        }

        /// <summary>
        /// Parses the number before the slash, so a label of "45/100" gives 45. Text that is not a
        /// number throws.
        /// </summary>
        static int Pp() { return int.Parse(Label(Mana).Split('/')[0]); }

        /// <summary>
        /// Returns the first live, active monster lying between 40 and `within` units ahead of the
        /// boy, or null if there is none. With within 120 and the boy at x 1000, only monsters with
        /// x between 1040 and 1120 count.
        /// </summary>
        static MonsterLiteAI MonsterAhead(float within)
        {
            float x = MainCharacter.tf.position.x;
            return MonsterAI.monsters.FirstOrDefault(m => m != null && m.gameObject.activeInHierarchy && m.hp > 0
                && m.transform.position.x > x + 40 && m.transform.position.x < x + within);
        }

        [Fact]
        public void ReachingSchoolEndsTheStageWithItsStarsAndTheFirstTimeReward()
        {
            ReachMainMenu();
            StartRun(1);
            Assert.True(RunOn(() => UIStatsShare.isActive, 6000), "school never reached");

            Assert.Equal("Mission Completed!", Label(G + "AnchorCenter/CenteredText/Stars/BG/Board/Text"));
            Assert.Equal(3, PlayerPrefs.GetInt("StageStart1"));                 // the stage's stars
            Assert.Equal(1, PlayerPrefs.GetInt("StageLatestFinishServerID"));   // stage 2 is the next one
            // The distance label ends in "m", for example "1234m"; trimming that suffix leaves the
            // number to compare with the stage's end distance.
            Assert.True(int.Parse(Label(StatsShare + "/distanceLabel").TrimEnd('m')) > StageManager.currentStage.endDistance);   // the distance reached
            int runCoins = int.Parse(Label(StatsShare + "/coinsLabel"));
            Command("send " + StatsShare + " DoHide");
            Assert.Equal(BonusClassify.StageComplete, UIRewardAnimation.bonusFor);    // the first-time reward
            Assert.Equal("x100", UIRewardAnimation.instance.prizeAmountTextMesh.text);
            CollectReward();

            Assert.Equal(CurrentGameState.MainMenu, GameState.state);
            // Expects a balance of 200 plus the coins this run showed plus the x100 stage reward.
            // A run showing 37 coins gives 337.
            Assert.Equal(200 + runCoins + 100, CoinsGemsManager.GetCoins());
            Assert.Equal(1, PlayerPrefs.GetInt("StageRewarded1"));
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void TheSameStagesRewardIsNotGivenTwice()
        {
            ReachMainMenuWithStagesCleared(1);
            // The flag is set before the run, so hiding the stats board should skip the reward
            // pop-up.
            PlayerPrefs.SetInt("StageRewarded1", 1);     // stage 1's reward was given at its first clear
            StartRun(1);
            Assert.True(RunOn(() => UIStatsShare.isActive, 6000), "school never reached");
            int runCoins = int.Parse(Label(StatsShare + "/coinsLabel"));
            Command("send " + StatsShare + " DoHide");
            Command("frames 10");

            // Ten frames after DoHide, the game must already be back on the menu, with only the
            // run's coins added.
            Assert.Equal(CurrentGameState.MainMenu, GameState.state);      // straight back, no reward shown
            Assert.Equal(200 + runCoins, CoinsGemsManager.GetCoins());
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void EndlessModeStaysLockedUntilTheStageThatOpensIt()
        {
            ReachMainMenu();
            Command("send UIMenu/Camera/AnchorCenter/StatusBar ShowEndlessChick");

            // With no stage cleared, opening the endless chick shows the Locked confirm instead of
            // the endless menu, and no PlayMode key is written.
            Assert.True(UIConfirm.instance.isShown);
            Assert.Equal("Locked", Label("UIConfirm/titleLabel"));
            Assert.False(UIWorldMap.isOnEndlessMenu);
            Assert.False(PlayerPrefs.HasKey("PlayMode"));
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void AnEndlessRunGoesOnWithNoSchoolAndSavesANewHighscore()
        {
            ReachMainMenuWithStagesCleared(6);
            Command("send UIMenu/Camera/AnchorCenter/StatusBar ShowEndlessChick");
            Command("frames 100");
            // Toggling both of the chick's eyes is what brings up the prepare screen; the next
            // assertion waits for it.
            Command("send UIMenu/Camera/AnchorCenter/WorldMap/Chick ToggleLeftEyes");
            Command("send UIMenu/Camera/AnchorCenter/WorldMap/Chick ToggleRightEyes");
            Assert.True(RunUntil(() => UIPrepareGame.instance.gameObject.activeSelf, 200), "the prepare screen never came");
            Command("send UIMenu/Camera/AnchorCenter/PrepareGame StartGame");
            Assert.True(RunUntil(() => GameState.state == CurrentGameState.Game, 50), "the run never started");
            Assert.True(LandsGenerator.endlessMode);
            Assert.True(RunOn(() => MainCharacter.tf.position.x > 5000, 4000), "the run stopped");    // past where a school would come
            LandsGeneratorStageMode.instance.endlessDifficulty = 7;     // a long run's next portal: past the monsters' top level
            LandsGeneratorStageMode.instance.EndlessChangePattern();

            Assert.True(RunUntil(() => UIStatsShare.isActive || UIAds.isShown, 5000), "the run never ended");    // till the HP runs out
            if (UIAds.isShown) Command("send UIAds HideAds");     // an offer may come first
            // The score is read after any ad is hidden, once the stats board or the ad has come
            // up.
            int score = MainCharacter.ss.score;
            Assert.True(score > 0);
            Assert.Equal("Endless", Label(StatsShare + "/stageLabel"));
            Assert.Equal(score.ToString(), Label(StatsShare + "/highscoreLabel"));
            Assert.Equal(score, PlayerPrefs.GetInt("EpicHighScore"));
            // The endless run writes no stage-reward flag under that key.
            Assert.False(PlayerPrefs.HasKey("StageRewarded500"));
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void TheStagesEventsComeAtTheirDistances()
        {
            ReachMainMenuWithStagesCleared(1);
            StartRun(2);     // Money Rain at 300, Train at 600

            Assert.True(RunOn(() => UIGamePlay.eventTextMesh.text == "Money Artillery!", 3000), "no money rain");
            // The money rain must start within 20 distance units of its set distance of 300.
            Assert.InRange(MainCharacter.ss.distance, 300, 320);
            int coins = MainCharacter.ss.coins;
            // A condition that never holds makes RunOn run its full 500 frames, dropping milk as
            // needed, while the coins rain.
            RunOn(() => false, 500);
            Assert.True(MainCharacter.ss.coins > coins + 5, "no coins rained");

            Assert.True(RunOn(() => UIGamePlay.eventTextMesh.text == "Long Train!!!", 3000), "no train");
            Assert.True(MainCharacter.ss.distance >= 600);
            // The train event is confirmed by an active monster named "Train Head".
            Assert.Contains(MonsterAI.monsters, m => m != null && m.gameObject.activeInHierarchy && m.name == "Train Head");
            Assert.Empty(Exceptions());
        }

        // The hell world's random panda event (ObjectsGenerator's own test of it) brings the panda.
        [Fact]
        public void TheRandomPandaEventBringsThePanda()
        {
            ReachMainMenu();
            StartRun();
            Command("frames 20");
            // Called about 20 frames into the run, after the run has started.
            ObjectsGenerator.instance.TestEvents();
            Assert.True(RunOn(() => PandaAI.instance != null, 1000), "no panda");
            Assert.Empty(Exceptions());
        }

        // A kill-all (as the rainbow's end makes one) takes the monsters near the boy and spares those far ahead.
        [Fact]
        public void AKillAllTakesTheMonstersNearTheBoyAndSparesThoseFarAhead()
        {
            ReachMainMenu();
            StartRun();
            Command("frames 20");
            // Two chickas are spawned: one 300 units ahead, counted as far, and one 20 units
            // ahead, counted as near.
            var far = ObjectsGenerator.GenerateMonster(MainCharacter.tf.position + Vector3.right * 300, "Chicka");
            var near = ObjectsGenerator.GenerateMonster(MainCharacter.tf.position + Vector3.right * 20, "Chicka");
            Command("frames 2");
            // Two frames have run since spawning. One more frame after the kill lets it take
            // effect before the assertions.
            MonsterAI.KillAllMonsters();
            Command("frames 1");
            Assert.False(near.gameObject.activeInHierarchy);
            Assert.True(far.gameObject.activeInHierarchy);
        }

        [Fact]
        public void ThePandaBossFightsAtItsWeakPointShowsItsHpAndBeatenDropsCoinsAndEndsTheStage()
        {
            ReachMainMenuWithStagesCleared(3);
            StartRun(4);     // the panda comes at 300 (the scene "PandaScenes")
            Assert.True(RunOn(() => PandaAI.instance != null, 3000), "no panda");
            Assert.True(Engine.FindPath("PandaScenes/Panda").activeInHierarchy);
            Assert.Equal("Panda", Label(G + "AnchorTop/BossHP/bossNameText"));
            Assert.Equal("5000/5000", Label(G + "AnchorTop/BossHP/hpText"));

            // The fireballs hit its weak point; the tutorial's unlimited power (no PP, no cooldown) lets a short
            // test cast the many it takes.
            SkillManager.instance.ToggleThereIsNoSpoon(true, 100);
            // Casts up to 500 times, with 3 frames after each press. The loop stops as soon as the
            // panda is dead.
            for (int i = 0; i < 500 && !PandaAI.instance.isDead; i++)
            {
                Command("send " + Skill + " OnPress true");     // refused while a monster's curse silences the boy
                RunOn(() => false, 3);
                // After 21 casts, the HP label must match the panda's live hp. For example, hp
                // 3200 must show "3200/5000".
                if (i == 20) Assert.Equal(PandaAI.instance.hp + "/5000", Label(G + "AnchorTop/BossHP/hpText"));
            }
            Assert.True(PandaAI.instance.isDead);
            Assert.Equal("0/5000", Label(G + "AnchorTop/BossHP/hpText"));

            // Active coin loot is counted before Despawn, so the next assertion measures exactly
            // the 75 coins the boss drops.
            int coinsOut = Engine.AllObjects().Count(go => go.activeInHierarchy && go.name.StartsWith("Coin_Loots"));
            Command("send PandaScenes/Panda Despawn");      // the end of its dying animation
            Assert.Equal(coinsOut + 75, Engine.AllObjects().Count(go => go.activeInHierarchy && go.name.StartsWith("Coin_Loots")));
            Assert.False(Engine.FindPath(G + "AnchorTop/BossHP").activeSelf);
            // Beating the panda once sets its battle counter to 1.
            Assert.Equal(1, PlayerPrefs.GetInt("PandaBattleCounter"));
            Assert.True(RunOn(() => UIStatsShare.isActive, 3000), "school never reached");
            Assert.Equal(4, PlayerPrefs.GetInt("StageLatestFinishServerID"));
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void ACardSkillSpendsItsPpAndHurtsTheMonsterAheadWithItsPassivePartnerOnFromTheStart()
        {
            ReachMainMenuWithStagesCleared(3);
            CardDeck.Equip("Petrol");      // red spells pierce
            StartRun(3);
            Assert.True(Engine.FindPath(G + "AnchorLeft/SkillManager/PassiveSkills/PassiveSkill3").activeSelf);
            // Waits until a monster is in range and at least 20 PP are banked, the card's cost
            // that the next assertions check.
            Assert.True(RunOn(() => MonsterAhead(120) != null && Pp() >= 20, 3000), "no monster met");
            var monster = MonsterAhead(120);
            int hp = monster.hp, pp = Pp();
            Command("send " + Skill + " OnPress true");

            Assert.Equal(pp - 20, Pp());
            Assert.Equal("20pp", Label(Skill + "/UseCountHolder/UseCountText"));
            // Single also checks that exactly one fireball is active after the cast.
            var fireball = Engine.AllObjects().Single(go => go.activeInHierarchy && go.name == "Fireball");
            Assert.True(RunOn(() => monster.hp < hp, 100), "not hurt");
            Command("frames 5");
            Assert.True(fireball.activeInHierarchy);     // it flies on through (Petrol)
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void ACardSkillIsRefusedDuringItsCooldown()
        {
            ReachMainMenuWithStagesCleared(3);
            StartRun(3);
            Command("frames 100");
            // Waiting for 40 PP and no silence means the second press can only be refused by the
            // cooldown, not by a lack of PP or a curse.
            Assert.True(RunOn(() => Pp() >= 40 && !BuffManager.isSilence, 1000), "no PP");
            Command("send " + Skill + " OnPress true");
            int pp = Pp();
            Command("send " + Skill + " OnPress true");
            // The refused press leaves PP unchanged.
            Assert.Equal(pp, Pp());
            Command("frames 1");

            // One frame after the refused press, the notice shows the time left on the cooldown.
            Assert.Equal("4 seconds till cooldown", Label(Notice));
            // Exactly one fireball is active, from the first press only.
            Assert.Equal(1, Engine.AllObjects().Count(go => go.activeInHierarchy && go.name == "Fireball"));
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void ACardCapsuleMetOpensIntoACardAfterItsTimer()
        {
            ReachMainMenuWithStagesCleared(4);
            StartRun(5);     // the park's patterns hold a capsule
            Assert.True(RunOn(() => CardCapsuleManager.instance.gameObject.activeSelf, 3000), "no capsule met");
            Assert.Equal("Common card capsule!", Label(Notice));
            Command("frames 1");
            // The capsule's timer starts at one minute.
            Assert.Equal("01:00", Label(G + "AnchorTopLeft/CardCapsule/Time"));

            // Allows up to 3100 frames for the minute-long timer to run out and the capsule to
            // close.
            Assert.True(RunOn(() => !CardCapsuleManager.instance.gameObject.activeSelf, 3100), "never opened");
            var card = MainCharacter.ss.lootedCards.Single();
            Assert.Equal(card.name + " obtained!", Label(Notice));
            // The opened card is the library's only item and is saved under the key CardLibrary0.
            Assert.Equal(1, CardLibrary.itemsTotal);
            Assert.Equal(card.name, CardGameItem.CreateFromPlayerPrefs(PlayerPrefs.GetString("CardLibrary0")).name);
            Assert.Empty(Exceptions());
        }
    }
}
