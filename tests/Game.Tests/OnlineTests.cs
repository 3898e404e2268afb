/*
 * Drives the game against the server address in the environment setting named by
 * GameServerStandIn.Setting, or against a closed local port, and checks what the game does in each
 * case. Each test launches through the shared GameTest helpers, then reads
 * GameServerStandIn.requests, the engine log, NetworkManager.isOffline and the saved prefs. The
 * environment setting is process-wide state. NoServer rewrites it, and Dispose puts back the value
 * captured in the server field, so a test that goes offline does not leave later tests offline.
 * Two tests quit and relaunch to check what survives into the next launch.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Going online against the server stand-in: the ping, registration and log-in (their checksums stop at
    // the `License` key, which is not shipped), the server status' answers, and what is kept offline.
    public class OnlineTests : GameTest
    {
        /// <summary>
        /// Path prefix of the main menu's centre anchor; tests append child paths to it for Command
        /// and FindPath.
        /// </summary>
        const string Menu = "UIMenu/Camera/AnchorCenter/";
        /// <summary>
        /// Read when the test object is built, before any test of it rewrites the setting, so
        /// ServerBack can restore the launch value; a null here makes SetEnvironmentVariable remove
        /// the variable.
        /// </summary>
        readonly string server = Environment.GetEnvironmentVariable(GameServerStandIn.Setting);

        // No server listening: GAME_SERVER points at a closed port of this machine.
        static void NoServer()
        {
            // Port 0 makes the system pick a free port. Starting and stopping the listener only
            // learns that number and leaves nothing bound to it, so connections to it are refused
            // unless another process takes it meanwhile.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Environment.SetEnvironmentVariable(GameServerStandIn.Setting, "http://127.0.0.1:" + port + "/");
            // Both NoServer and ServerBack follow the environment change with UseSetting, so
            // GameServerStandIn takes up the new address.
            GameServerStandIn.UseSetting();
        }

        // The server stand-in back.
        void ServerBack()
        {
            Environment.SetEnvironmentVariable(GameServerStandIn.Setting, server);
            GameServerStandIn.UseSetting();
        }

        public override void Dispose()
        {
            // Restores the server address before the base teardown, so a test that called NoServer
            // cannot leave the next test offline.
            ServerBack();
            base.Dispose();
        }

        /// <summary>
        /// Tint of the first widget under the front page's lottery button; the tests expect white
        /// online and grey offline.
        /// </summary>
        static Color OnlineButtonColor() { return UIFrontpage.instance.lotteryBtnGO.GetComponentInChildren<UIWidget>().color; }

        /// <summary>
        /// The offline queues are string arrays in PlayerPrefsX, read by key.
        /// </summary>
        static string[] Records(string key) { return PlayerPrefsX.GetStringArray(key); }

        [Fact]
        public void AtStartUpTheGamePingsTheServerAndIsOnline()
        {
            ReachMainMenu();

            // Requests are matched by path prefix, since each one carries a query string after the
            // '?'.
            Assert.Contains(GameServerStandIn.requests, r => r.StartsWith("/ping?"));
            Assert.False(NetworkManager.isOffline);
            Assert.Equal(Color.white, OnlineButtonColor());
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void WithNoServerListeningTheGameIsOfflineAndSaysSo()
        {
            NoServer();
            ReachMainMenu();

            Assert.True(NetworkManager.isOffline);
            Assert.Contains(Engine.Log, l => l.Contains("No internet, game is played in OFFLINE mode"));
            Assert.Equal(Color.grey, OnlineButtonColor());
            // 200 is the coin balance of a first launch, the same figure the other tests start
            // from.
            Assert.Equal(200, CoinsGemsManager.GetCoins());     // played on local data
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void RegistrationStopsAtTheLicenseKeyAndLeavesTheLocalDataAsItWas()
        {
            ReachMainMenu();
            // Clicking the first stage button and quitting leaves saved prefs, so the relaunch
            // below is not a first launch.
            Command("click " + Menu + "WorldMap/Planets/Earth/StageButtons/LvlBtn1");
            Engine.Quit();
            var keys = new[] { "Coins", "Gems", "CardCollection", "CardDeck0", "OwnedClothings", "WearedClothings", "StageCurrentServerID", "MyID" };
            // Snapshot of the chosen keys as "key = value" strings, in the order Engine.Prefs
            // yields them. It is taken before and after the relaunch, and Assert.Equal compares
            // the two arrays element by element, so a changed, added or removed key fails the
            // test.
            Func<string[]> saved = () => Engine.Prefs().Where(p => keys.Contains(p.Key)).Select(p => p.Key + " = " + p.Value).ToArray();
            var before = saved();

            LaunchAgain();
            Assert.True(RunUntil(() => GameState.state == CurrentGameState.MainMenu), "the main menu never came");

            Assert.Contains(GameServerStandIn.requests, r => r.StartsWith("/getserverstatus?"));
            Assert.Contains(GameServerStandIn.requests, r => r.StartsWith("/getservertime?"));
            // The log holds stack frames. These two show that the registration post in PostPlayer
            // ran as far as the licenseKey getter.
            Assert.Contains(Engine.Log, l => l.Contains("at ServerHelper.get_licenseKey()"));
            Assert.Contains(Engine.Log, l => l.Contains("at ServerManager.PostPlayer()"));
            Assert.Equal(before, saved());
            // The status bar still shows the 200 kept locally after the failed registration.
            Assert.Equal("200", Engine.FindPath(Menu + "StatusBar/coinsNumLabel").GetComponent<UILabel>().text);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void ServerStatusAnswersOpenTheConfirmWithTheirTexts()
        {
            ReachMainMenu();

            ServerHelper.ShowMaintenance("Back at ten");
            Assert.True(UIConfirm.instance.isShown);
            Assert.Equal("Server On Maintenance", UIConfirm.instance.titleLabel.text);
            Assert.Equal("Back at ten", UIConfirm.instance.subtitleLabel.text);

            ServerHelper.ShowUpdateVersionRequired();
            Assert.Equal("New Version Available", UIConfirm.instance.titleLabel.text);
            Assert.Equal("Please update the game in EGame Store.", UIConfirm.instance.subtitleLabel.text);

            // Asked only in server mode (the shipped build has it off).
            ServerSettings.SERVER_MODE = true;
            // SERVER_MODE is static, so the finally turns it off even if AskSyncServer throws and
            // keeps the mode from leaking into later tests.
            try { ServerHelper.AskSyncServer(); }
            finally { ServerSettings.SERVER_MODE = false; }
            Assert.Equal("Syncing", UIConfirm.instance.titleLabel.text);
            // Only the opening sentence of the subtitle is checked, because the text goes on after
            // it.
            Assert.StartsWith("We demand syncing with our master server right now.", UIConfirm.instance.subtitleLabel.text);
            Command("send UIConfirm ConfirmNo");
            Assert.False(UIConfirm.instance.isShown);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void WhatIsDoneOfflineIsQueuedAndTheSyncOnlineStopsAtTheLicenseKey()
        {
            NoServer();
            ReachMainMenu();
            // A coin pack for real money (the billing stand-in answers unpaid), a key for 100 coins, a stage
            // completed.
            Command("send " + Menu + "StatusBar ShowCoinsShop");
            Command("click UIShop/Camera/Anchor/ShopPanel/CoinsShop/Coins");
            // Fifty frames give the billing purchase time to answer before the key shop is opened.
            Command("frames 50");
            Command("send UIShop DoShowKeysShop");
            Command("frames 10");
            Command("click UIShop/Camera/Anchor/ShopPanel/KeysShop/Key");
            Command("send UIShop ProcessConfirm");
            Command("frames 10");
            Command("send UIShop DoHide");
            StartRun();
            Command("send GamePlay/SchoolBoy DoStageComplete");
            Command("frames 10");
            // One record in each queue: the unpaid coin pack, the key bought for coins and the
            // completed stage.
            Assert.Single(Records("LocalIAPTransaction"));
            Assert.Single(Records("LocalShopTransaction"));
            Assert.Single(Records("LocalStageComplete"));
            Engine.Quit();

            // Online at the next launch: the game registers, then syncs the queues.
            ServerBack();
            // The relaunch uses the restored server address, so this time the start-up ping finds
            // it.
            LaunchAgain();
            Assert.True(RunUntil(() => GameState.state == CurrentGameState.MainMenu), "the main menu never came");
            Assert.False(NetworkManager.isOffline);
            Assert.Contains(Engine.Log, l => l.Contains("at ServerManager.PostPlayer()"));
            // No /postlocal request was made, so the failed registration stopped the sync before
            // any queue was sent.
            Assert.DoesNotContain(GameServerStandIn.requests, r => r.StartsWith("/postlocal"));
            Assert.Single(Records("LocalIAPTransaction"));      // kept for a later sync
            Assert.Single(Records("LocalShopTransaction"));
            Assert.Single(Records("LocalStageComplete"));
            // Worked from 200 coins: the key took 100, and the unpaid coin pack added none,
            // leaving 100.
            Assert.Equal(100, CoinsGemsManager.GetCoins());
            Assert.Empty(Exceptions());
        }
    }
}
