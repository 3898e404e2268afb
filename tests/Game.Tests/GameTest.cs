// The base of every test: a fresh GAME_DATA_DIR and a fresh engine world (the engine stand-in is one
// global world, so tests never run in parallel).
using System;
using System.IO;
using System.Linq;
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
            Engine.LoadScene("Loading");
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
