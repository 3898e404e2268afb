/*
 * Runs the game to its main menu and works the options screen, the phone's back key, pause and
 * resume, the sound and the analytics hooks. Effects are read back from PlayerPrefs, UI labels,
 * FMOD_StudioSystem's event list, EtceteraAndroid.scheduled and Umeng.Analytics.calls. Screens are
 * driven by Command strings that send a message to a scene path or click it, followed by a few
 * frames so the game can react. Sound looks up an event id in AudioDatabase.csv, and Playing and
 * Parameter read the last instance of that event. MinutesPass backdates GameManager's private
 * pause time between pause and resume to stand for time away from the app.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Prime31;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The options, the phone's back button, pause and resume, the local notifications, the
    // sound (FMOD stand-in) and the analytics (Umeng stand-in), from the main menu of a first launch.
    public class OptionsAndSystemTests : GameTest
    {
        /// <summary>
        /// Scene paths under the main menu's centre anchor that the tests send messages to.
        /// </summary>
        const string Frontpage = "UIMenu/Camera/AnchorCenter/FrontpagePanel";
        const string Options = "UIMenu/Camera/AnchorCenter/Options";
        const string InputBox = "UIMenu/Camera/AnchorCenter/InputBox";

        // A player registered on an earlier launch (the registration itself stops at the License key).
        static void Registered() { PlayerPrefs.SetInt("MyID", 5); PlayerPrefs.Save(); }

        /// <summary>
        /// ShowOptions opens the options screen; the five frames let it finish opening before the
        /// next command.
        /// </summary>
        static void OpenOptions() { Command("send " + Frontpage + " ShowOptions"); Command("frames 5"); }

        // The phone's back button: down for a frame, handled in the next ones.
        static void Back() { Command("key back"); Command("frames 3"); }

        /// <summary>
        /// Null whenever the confirm is hidden, so Assert.Null(Title) checks that no confirm opened
        /// and a non-null value is the open confirm's title.
        /// </summary>
        static string Title { get { return UIConfirm.instance.isShown ? UIConfirm.instance.titleLabel.text : null; } }

        // The last instance the FMOD stand-in made of the event of AudioDatabase.csv with that name.
        static FMOD.Studio.EventInstance Sound(string name)
        {
            // The CSV lines end with "/" plus the event name, and the first comma-separated column
            // is the id. First throws if no line matches, so an unknown name fails the test rather
            // than returning null. The file is read again on every call.
            string id = File.ReadLines(Path.Combine(AppContext.BaseDirectory, "Resources", "AudioDatabase.csv"))
                .First(l => l.EndsWith("/" + name)).Split(',')[0];
            // LastOrDefault takes the newest instance with that id, because replays add more
            // instances; it returns null when the event was never started.
            return FMOD_StudioSystem.instance.events.LastOrDefault(x => x.id == id);
        }

        static bool Playing(string name)
        {
            // STOPPED is the default, so an event that was never made counts as not playing.
            // Otherwise the state comes from the last instance.
            var state = FMOD.Studio.PLAYBACK_STATE.STOPPED;
            if (Sound(name) != null) Sound(name).getPlaybackState(out state);
            return state == FMOD.Studio.PLAYBACK_STATE.PLAYING;
        }

        static float Parameter(string sound, string name)
        {
            FMOD.Studio.ParameterInstance p;
            float value;
            // Nothing is null-checked here, so the event must already have an instance or the call
            // throws.
            Sound(sound).getParameter(name, out p);
            p.getValue(out value);
            return value;
        }

        // While the app is away, minutes pass on the phone's clock (GameManager keeps when it left).
        static void MinutesPass(int minutes)
        {
            // The private field is written through reflection after "pause" and before "resume",
            // so the time resume reads is the backdated one. With 6 minutes, for example, resume
            // sees the app away for six minutes.
            typeof(GameManager).GetField("gamePausedDateTime", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(GameManager.instance, DateTime.Now.AddMinutes(-minutes));
        }

        [Fact]
        public void MusicAndSoundSwitchedOffAreSavedAndSilenceTheGame()
        {
            ReachMainMenu();
            // Music plays from the first launch's defaults, which makes the off switch below a
            // real change.
            Assert.True(Playing("music_menu"));

            OpenOptions();
            Command("send " + Options + " OnMusicClick");
            Command("send " + Options + " OnSoundClick");
            // Each click flips its option once: the sprite turns to "off" and the pref is saved as
            // 0.
            Assert.Equal("off", UIOptions.instance.musicButtonSprite.spriteName);
            Assert.Equal("off", UIOptions.instance.soundButtonSprite.spriteName);
            Assert.Equal(0, PlayerPrefs.GetInt("MusicEnabled"));
            Assert.Equal(0, PlayerPrefs.GetInt("SoundEnabled"));
            Assert.False(Playing("music_menu"));

            Back();
            // Counts the sound instances made so far; the eye squish below must add none while
            // sound is off, whereas MenuAndRunMusicAndTheEffectsPlayThroughFmod shows it plays
            // with sound on.
            int sounds = FMOD_StudioSystem.instance.events.Count;
            Command("send UIMenu/Camera/AnchorCenter/WorldMap/Chick ToggleLeftEyes");    // the mascot's eye squish
            Assert.Equal(sounds, FMOD_StudioSystem.instance.events.Count);
            Assert.Empty(Exceptions());

            Engine.Quit();
            // The relaunch reads MusicEnabled = 0 from the saved prefs, so the menu music stays
            // silent.
            LaunchAgain();              // the next launch keeps the music off
            Assert.True(RunUntil(() => GameState.state == CurrentGameState.MainMenu));
            Assert.False(Playing("music_menu"));
        }

        [Fact]
        public void NoticesSwitchedOffScheduleNoNotificationOnPause()
        {
            ReachMainMenu();
            OpenOptions();
            Command("send " + Options + " OnNoticeClick");
            Assert.Equal("off", UIOptions.instance.noticeButtonSprite.spriteName);
            Assert.Equal(0, PlayerPrefs.GetInt("NoticeEnabled"));

            // Cleared first, so only notifications scheduled by this pause are counted.
            EtceteraAndroid.scheduled.Clear();
            Command("pause");
            Assert.Empty(EtceteraAndroid.scheduled);
            Command("resume");
        }

        [Fact]
        public void FeedbackIsThankedAndGoesToTheServerUpToTheLicenseKey()
        {
            Registered();
            ReachMainMenu();
            OpenOptions();
            UIOptions.instance.feedbackInput.value = "Great game";     // typed
            // OnFeedbackChange copies the typed input into the label; the field is set directly,
            // so the message has to be sent by hand.
            Command("send " + Options + " OnFeedbackChange");
            Assert.Equal("Great game", UIOptions.instance.feedbackLabel.text);
            Command("send " + Options + " OnFeedbackSubmit");
            Command("frames 10");

            Assert.Equal("Feedback Submitted", Title);
            // The input is emptied after the submit, ready for the next message.
            Assert.Equal("", UIOptions.instance.feedbackInput.value);
            // The post needs the checksum of the License key, which is not shipped: it stops there.
            Assert.True(StopsAtLicense("PostFeedback") > 0);
        }

        [Fact]
        public void EmptyFeedbackIsRefused()
        {
            ReachMainMenu();
            OpenOptions();
            Command("send " + Options + " OnFeedbackSubmit");
            Command("frames 10");
            // With empty input no confirm opens, so the feedback is neither thanked nor sent.
            Assert.Null(Title);
        }

        [Fact]
        public void RedeemCodeOfTwelveCharactersGoesToTheServerUpToTheLicenseKey()
        {
            Registered();
            ReachMainMenu();
            OpenOptions();
            Command("send " + Options + " ShowRedeemCode");
            Assert.Equal("Redeem Gift", UIInputBox.instance.titleLabel.text);
            UIInputBox.instance.textInput.value = "ABCD1234EFGH";     // typed
            Command("send " + InputBox + " OnInputChange");
            // A twelve-character code turns on the confirm button's collider; the eight-character
            // code in the next test leaves it off.
            Assert.True(UIInputBox.instance.confirmButtonGO.collider.enabled);

            Command("send " + InputBox + " OnInputConfirm");
            Command("frames 10");
            // Confirming closes the input box before the post goes out.
            Assert.False(UIInputBox.isShown);
            Assert.True(StopsAtLicense("PostRedeemCode") > 0);
        }

        [Fact]
        public void RedeemCodeOfAnotherLengthIsRefused()
        {
            ReachMainMenu();
            OpenOptions();
            Command("send " + Options + " ShowRedeemCode");
            UIInputBox.instance.textInput.value = "abcd1234";
            Command("send " + InputBox + " OnInputChange");
            Assert.False(UIInputBox.instance.confirmButtonGO.collider.enabled);
        }

        [Fact]
        public void TutorialReplayRestartsTheGameFromLoading()
        {
            ReachMainMenu();
            OpenOptions();
            Command("send " + Options + " OnTutorialClick");
            Assert.Equal(1, PlayerPrefs.GetInt("ForceIntro"));
            // Forcing the intro reloads the "Loading" level and then "game"; RunUntil waits for
            // each in turn.
            Assert.True(RunUntil(() => Application.loadedLevelName == "Loading"));
            Assert.True(RunUntil(() => Application.loadedLevelName == "game"));
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void BackButtonClosesTheOpenScreenAnswersTheConfirmAndQuitsFromTheMainMenu()
        {
            ReachMainMenu();
            OpenOptions();
            // Each Back closes the topmost open screen: first the options, then the clothing shop,
            // then the internet confirm that the lottery opens offline.
            Back();
            Assert.Equal(CurrentGameState.MainMenu, GameState.state);
            Assert.False(UIOptions.instance.gameObject.activeSelf);

            Command("send " + Frontpage + " ShowClothingShop");
            Command("frames 5");
            Assert.Equal(CurrentGameState.Shop, GameState.state);
            Back();
            Assert.Equal(CurrentGameState.MainMenu, GameState.state);

            Command("send " + Frontpage + " ShowLottery");        // offline: the confirm asks for internet
            Assert.NotNull(Title);
            Back();
            Assert.Null(Title);

            // With nothing left open on the main menu, Back asks the engine to quit.
            Back();
            Assert.True(Engine.QuitRequested);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void PauseOnTheMenuSchedulesTheNotificationsAndResumeCancelsThem()
        {
            ReachMainMenu();
            EtceteraAndroid.scheduled.Clear();
            Command("pause");
            // A pause on the menu schedules the daily gift notice; resume cancels every scheduled
            // notification, so the list is empty again.
            Assert.Contains(EtceteraAndroid.scheduled, n => n.subtitle == "Collect your daily gift!");
            Command("resume");
            Assert.Empty(EtceteraAndroid.scheduled);
        }

        [Fact]
        public void FiveMinutesAwayFromTheMenuRestartTheGameFromLoading()
        {
            ReachMainMenu();
            Command("pause");
            // Six minutes is past the five minutes that restart the game from the menu. The
            // restart goes back through "Loading" and lands on the Logo state.
            MinutesPass(6);
            Command("resume");
            Assert.True(RunUntil(() => Application.loadedLevelName == "Loading"));
            Assert.True(RunUntil(() => Application.loadedLevelName == "game" && GameState.state == CurrentGameState.Logo));
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void TwentyMinutesAwayFromARunRestartTheGameFromLoading()
        {
            ReachMainMenu();
            StartRun();
            Command("frames 20");
            Command("pause");
            // Twenty-one minutes is over the twenty that restart a run, so the run is dropped and
            // "Loading" comes back.
            MinutesPass(21);
            Command("resume");
            Assert.True(RunUntil(() => Application.loadedLevelName == "Loading"));
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void PauseInARunOpensTheMissionPanelPausedAndSchedulesTheFullEnergyNotice()
        {
            ReachMainMenu();
            StartRun();
            Command("frames 20");
            EtceteraAndroid.scheduled.Clear();
            Command("pause");
            Assert.Equal(CurrentGameState.GamePause, GameState.state);
            // Pausing in a run stops game time (timeScale 0) and schedules the full-energy notice
            // for a moment still in the future.
            Assert.Equal(0, Time.timeScale);
            Assert.Contains(EtceteraAndroid.scheduled, n => n.subtitle == "Your energy is full! Come back and play!" && n.secondsFromNow > 0);

            var game = GameManager.instance;
            MinutesPass(6);             // under the twenty minutes that restart a run
            Command("resume");
            Command("frames 20");
            Assert.Empty(EtceteraAndroid.scheduled);
            // The GameManager object is the same one as before, so no reload happened; the game
            // stays paused after resume.
            Assert.Same(game, GameManager.instance);     // not restarted
            Assert.Equal(CurrentGameState.GamePause, GameState.state);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void MenuAndRunMusicAndTheEffectsPlayThroughFmod()
        {
            ReachMainMenu();
            Assert.True(Playing("music_menu"));
            Command("send UIMenu/Camera/AnchorCenter/WorldMap/Chick ToggleLeftEyes");
            // The mascot's eye squish starts its FMOD event right away.
            Assert.True(Playing("titlescreen_eyesquish"));

            StartRun();
            Assert.False(Playing("music_menu"));
            Assert.True(Playing("music_gameplay"));
            // The gameplay music starts with its "End" parameter at 0 and plays while the menu
            // music stops.
            Assert.Equal(0, Parameter("music_gameplay", "End"));
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void ScreenChangesAndTheRunsEventsReachTheAnalytics()
        {
            ReachMainMenu();
            Assert.Contains("Analytics.Event(Start_Color, {color=RED})", Umeng.Analytics.calls);
            Assert.Contains("Analytics.PageBegin(MainMenu)", Umeng.Analytics.calls);
            OpenOptions();
            // The options screen is the most recent analytics call, so opening it logs a page
            // start.
            Assert.Equal("Analytics.PageBegin(Options)", Umeng.Analytics.calls.Last());
            Back();

            StartRun();
            Assert.Contains("GA.StartLevel(1)", Umeng.Analytics.calls);
            // The second argument bounds how long RunUntil waits for the run to reach Ending.
            Assert.True(RunUntil(() => GameState.state == CurrentGameState.Ending, 10000), "the run never ended");
            Assert.Contains("GA.FailLevel(1)", Umeng.Analytics.calls);
            // Only the start of the Stage_Finish event's text is matched, because more fields
            // follow the stage count.
            Assert.Contains(Umeng.Analytics.calls, c => c.StartsWith("Analytics.Event(Stage_Finish, {stages=1"));
        }

        [Fact]
        public void AFlaggedClientSendsNoAnalytics()
        {
            ReachMainMenu();
            // The flag is static; the finally resets it so later tests send analytics again.
            ServerManager.isHack = true;      // the server's verdict
            try
            {
                // Cleared after the flag is set, so any call caused by opening and closing the
                // options would show up here.
                Umeng.Analytics.calls.Clear();
                OpenOptions();
                Back();
                Assert.Empty(Umeng.Analytics.calls);
            }
            finally { ServerManager.isHack = false; }
        }
    }
}
