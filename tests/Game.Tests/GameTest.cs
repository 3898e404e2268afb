// The base of every test: a fresh GAME_DATA_DIR and a fresh engine world (the engine stand-in is one
// global world, so tests never run in parallel).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataDir;

        protected GameTest()
        {
            DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDir);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
            Engine.Echo = false;
            GameServerStandIn.UseSetting();
            Engine.Reset();
            Scenes.Register();
        }

        /// <summary>A launch of the app: a fresh world on the saved data, the game's statics cleared by its
        /// own reset (GameManager.ResetScene, as its restart does), then the scene "Loading".</summary>
        protected static void Launch()
        {
            Engine.Reset();
            GameManager.ResetScene();
            // What a new process starts without, and the game's reset leaves: its caches of saved values.
            AssetBundleManager.isCompleted = false;
            typeof(GameManager).GetField("_totalGamePlayed", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1);
            typeof(StageManager).GetField("_localStageCompleteStrArray", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // Its static lists: a run's mission handlers (a run left unfinished), the quests' stages.
            MissionManager.missionHandlerList.Clear();
            Quest.stages.Clear();
            // A run's mode, monsters and unlimited power (a run left at its ending).
            LandsGenerator.endlessMode = false;
            MonsterAI.monsters.Clear();
            Skill.thereIsNoSpoon = false;
            // The day's missions and what the server's answers of them gave (a test hands them in).
            DailyMissionManager.dailyMissionHandler = null;
            DailyMissionManager.dailyMissionProgressingList = new DailyMissionProgressing[3];
            // The server's answer of what login gifts were collected (a test hands it in).
            LoginGiftDatabase.isCollectedInfoObtained = false;
            LoginGiftDatabase.lastDailyCollectedTime = default(DateTime);
            LoginGiftDatabase.monthlyCollectedFlag = new string('0', 31);
            LoginGiftDatabase.iapCollectedFlag = new string('0', LoginGiftDatabase.IAP_REQUIRE.Length);
            Engine.LoadScene("Loading");
        }

        /// <summary>A first launch up to the main menu, as README shows: the intro's colour pick (RED), the
        /// game scene, the logo's end.</summary>
        protected static void ReachMainMenu()
        {
            Launch();
            Assert.True(RunUntil(() => Engine.FindPath("IntroCutscene/SkipButton") != null), "the intro never came");
            Command("click IntroCutscene/SkipButton");
            Command("send IntroCutscene/ColourPick/Colours/RED OnMouseDown");
            Command("click IntroCutscene/ColourPick/ConfirmSprite");
            Command("send IntroCutscene LoadGameScene");
            Assert.True(RunUntil(() => UIGamePlay.instance != null && Engine.FindPath("IntroCutscene/SkipButton").activeSelf), "the game scene never came");
            Command("click IntroCutscene/SkipButton");
            Assert.True(RunUntil(() => GameState.state == CurrentGameState.Logo && Engine.FindPath("IntroCutscene") == null), "the logo never started");
            Command("send UIGamePlay/Camera/OffInGame/AnchorCenter/G2SLogoAnim OnLogoFinish");
            Command("frames 50");
            Assert.Equal(CurrentGameState.MainMenu, GameState.state);
        }

        /// <summary>A later launch (the intro played), up to the logo's end: the start-up's steps then run on
        /// (the server's checks, the pop-ups) towards the main menu.</summary>
        protected static void LaunchAgain()
        {
            Launch();
            Assert.True(RunUntil(() => GameState.state == CurrentGameState.Logo), "the logo never started");
            Command("send UIGamePlay/Camera/OffInGame/AnchorCenter/G2SLogoAnim OnLogoFinish");
        }

        /// <summary>A player back with progress: a first launch, then the save of a run played with story stages
        /// 1..cleared cleared (as StageManager and GameManager keep them), then a later launch up to the main
        /// menu (the start-up's server checks wait out their timeouts).</summary>
        protected static void ReachMainMenuWithStagesCleared(int cleared)
        {
            ReachMainMenu();
            PlayerPrefs.SetInt("StageLatestFinishServerID", cleared);
            PlayerPrefs.SetInt("TotalGamePlayed", 1);
            Engine.Quit();
            LaunchAgain();
            Assert.True(RunUntil(() => GameState.state == CurrentGameState.MainMenu && !UILoadingDialogue.isLoading, 3000), "the main menu never came");
        }

        /// <summary>How many times that server call (ServerManager's) stopped at the missing `License` key.</summary>
        protected static int StopsAtLicense(string call)
        {
            return Engine.Log.Count(l => l.Contains("ServerHelper.get_licenseKey") && l.Contains("ServerManager." + call));
        }

        /// <summary>In a run, the HP runs out (the last point drains) and the revive prompt comes.</summary>
        protected static void RunOutOfHp()
        {
            MainCharacter.bc.hp = 1;
            Assert.True(RunUntil(() => Engine.FindPath("UIGamePlay/Camera/AnchorCenter/Revive").activeInHierarchy, 500), "no revive prompt");
        }

        /// <summary>In a run, the boy jumps and comes down on a chicka put just ahead of him, which dies of it.</summary>
        protected static void StompAChicka()
        {
            var boy = MainCharacter.bc;
            Assert.True(RunUntil(() => boy.controller.isGrounded && boy._characterState == CharacterState.Running, 200));
            Command("touch");
            Assert.True(RunUntil(() => boy.verticalSpeed < 0 && MainCharacter.tf.position.y < 15, 100), "never came down");
            var chicka = ObjectsGenerator.GenerateMonster(new Vector3(MainCharacter.tf.position.x + 5, 0, 0), "Chicka").GetComponent<MonsterAI>();
            Assert.True(RunUntil(() => chicka.hp <= 0, 100), "not stomped");
        }

        /// <summary>The text of the label at that path.</summary>
        protected static string Label(string path) { return Engine.FindPath(path).GetComponent<UILabel>().text; }

        /// <summary>A run of a story stage from the main menu, as a player starts it: the stage's button on the
        /// world map, then the prepare screen's start.</summary>
        protected static void StartRun(int stage = 1)
        {
            Command("click " + Engine.PathOf(Engine.AllObjects().First(go => go.name == "LvlBtn" + stage)));
            Assert.True(RunUntil(() => UIPrepareGame.instance.gameObject.activeSelf, 50), "the prepare screen never came");
            Command("send UIMenu/Camera/AnchorCenter/PrepareGame StartGame");
            Assert.True(RunUntil(() => GameState.state == CurrentGameState.Game, 50), "the run never started");
        }

        /// <summary>The reward pop-up's collect animation plays to its end (its events are typed): the prize is credited.</summary>
        protected static void CollectReward()
        {
            Assert.True(RunUntil(() => UIRewardAnimation.instance.gameObject.activeInHierarchy, 200), "no reward shown");
            var reward = Engine.PathOf(UIRewardAnimation.instance.gameObject);
            Command("send " + reward + " PlayCollectAnim");
            Command("send " + reward + "/animator EndOfAnimation");
            Command("frames 10");
        }

        /// <summary>Runs frames until the condition holds (at most max frames); false if it never did.</summary>
        protected static bool RunUntil(Func<bool> condition, int max = 2000)
        {
            for (int i = 0; i < max && !condition(); i++) Engine.RunFrame();
            return condition();
        }

        /// <summary>One typed command of the host (start/Program.cs): frames, click, send, ...</summary>
        protected static void Command(string line) { Program.Run(line); }

        /// <summary>The logged exceptions, but for the ends of the paths that need the `License` key, which
        /// is not shipped (see DESIGN.md).</summary>
        protected static string[] Exceptions()
        {
            return Engine.Log.Where(l => l.StartsWith("Exception: ") && !l.Contains("ServerHelper.get_licenseKey")).ToArray();
        }

        public virtual void Dispose()
        {
            Engine.Reset();
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
