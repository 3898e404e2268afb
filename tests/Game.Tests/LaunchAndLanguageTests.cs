using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // What a launch sets up: the language and the loading texts, the content, the promotions at start-up,
    // the player's title.
    public class LaunchAndLanguageTests : GameTest
    {
        // A first launch to the main menu, a run played (its stage's button), quit: the next launch is a
        // returning player's.
        static void PlayOnceAndQuit()
        {
            ReachMainMenu();
            Command("click UIMenu/Camera/AnchorCenter/WorldMap/Planets/Earth/StageButtons/LvlBtn1");
            Engine.Quit();
        }

        [Fact]
        public void TheGameIsInSimplifiedChineseAndTheLoadingTextsShow()
        {
            PlayOnceAndQuit();
            Launch();
            Assert.True(RunUntil(() => AssetBundleManager.isCompleted), "the content never came");
            Assert.Equal("简体中文", I2.Loc.LocalizationManager.CurrentLanguage);
            // A term with no entry in the language gives itself.
            Assert.Equal("Creating blackholes...", Label("UIRoot/Camera/LoadingPanel/ProgressLabel"));

            Assert.True(RunUntil(() => GameState.state == CurrentGameState.Logo), "the logo never started");
            Command("send UIGamePlay/Camera/OffInGame/AnchorCenter/G2SLogoAnim OnLogoFinish");
            Assert.True(RunUntil(() => UILoadingDialogue.isLoading), "the loading dialogue never showed");
            Assert.Contains(Label("UILoadingDialogue/loadingMessageLabel"), Resources.Load<TextAsset>("LoadingMessage").text.Split('\n').Select(l => l.Trim()));

            Assert.True(RunUntil(() => GameState.state == CurrentGameState.MainMenu), "the main menu never came");
            Command("send UIMenu/Camera/AnchorCenter/FrontpagePanel ShowOptions");
            Assert.Equal("版本 : " + TrackedBundleVersion.Current.version, Label("UIMenu/Camera/AnchorCenter/Options/versionLabel"));
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void TheContentListComesFromTheServerAndTheDatabasesTakeTheirRows()
        {
            ReachMainMenu();

            Assert.Contains(GameServerStandIn.requests, r => r.StartsWith("/getbundles?"));
            Assert.False(AssetBundleManager.ContainsBundle("cards"));       // the stand-in lists none
            Assert.NotNull(AssetBundleManager.LoadPatternTextAsset("flatMode"));   // from Resources/Vanilla
            Assert.Equal(31, CardDatabase.itemsTotal);
            Assert.Equal(17, ClothingDatabase.GetItems().Count);
            Assert.Equal(6, CharacterDatabase.itemsTotal);
            Assert.Equal("2", Label("UIMenu/Camera/AnchorCenter/WorldMap/Planets/Earth/StageButtons/LvlBtn2/serverIDText_01"));
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void StartUpShowsTheCachedPromotionsAndNoneWhenThereAreNone()
        {
            PlayOnceAndQuit();
            LaunchAgain();
            // None cached: the flyer goes, the main menu comes.
            Assert.True(RunUntil(() => Engine.FindPath("UIMenu/Camera/AnchorCenter/PromotionPanel") == null), "the flyer never went");
            Assert.Equal(CurrentGameState.MainMenu, GameState.state);

            // A promotion cached by an earlier session, its picture in the data folder.
            PlayerPrefsX.SetStringArray("PromotionCached", "1|Summer Sale|promo1.png|2|2|");
            PlayerPrefs.Save();
            File.WriteAllBytes(Path.Combine(DataDir, "promo1.png"), new byte[] { 1 });
            Engine.Quit();
            LaunchAgain();
            Assert.True(RunUntil(() => GameState.state == CurrentGameState.Promotion), "the promotion never showed");
            Assert.Equal("Summer Sale", Label("UIMenu/Camera/AnchorCenter/PromotionPanel/titleLabel"));
            Command("send UIMenu/Camera/AnchorCenter/PromotionPanel OnConfirmClick");
            Assert.True(RunUntil(() => GameState.state == CurrentGameState.MainMenu), "the main menu never came");
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void ThePlayersTitleComesFromTheTitleDatabases()
        {
            ReachMainMenu();
            TitleManager.UpdateClothesSetName();

            // No stage passed yet: the second adjective of the level's (1-5), an emotion's or the worn
            // set's (clothes 1-3: Student), before the player's name.
            var adjectives = new[] { "Clueless", "Sad", "Scared", "Grumpy", "Embarrassed", "Truant" };
            for (int i = 0; i < 20; i++)
                Assert.Contains(TitleManager.GetRandomTitle(), adjectives.Select(a => a + "Milkus"));

            // With no adjective offered, a medal's noun (none obtained: a default one) after "Loyal".
            TitleManager.instance.allowEmotionAdjective = TitleManager.instance.allowLevelAdjective = TitleManager.instance.allowClothingAdjective = false;
            Assert.Contains(TitleManager.GetRandomTitle(), new[] { "Loyal Boy", "Loyal Student", "Loyal Runner", "Loyal Hero" });
            Assert.Empty(Exceptions());
        }
    }
}
