// The base of every test: a fresh GAME_DATA_DIR and a fresh engine world (the engine stand-in is one
// global world, so tests never run in parallel).
using System;
using System.IO;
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
            Engine.Reset();
            Scenes.Register();
        }

        public virtual void Dispose()
        {
            Engine.Reset();
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
