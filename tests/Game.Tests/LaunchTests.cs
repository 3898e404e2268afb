using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The app as a player starts it: the scene "Loading", then the intro on a first launch, the game's
    // main menu after the colour pick; straight to the game on the next launch.
    public class LaunchTests : GameTest
    {
        [Fact]
        public void FirstLaunchGoesThroughTheColourPickToTheMainMenuWithTheStarterPack()
        {
            ReachMainMenu();     // the first launch: Loading, the intro's colour pick, the game's logo

            Assert.Equal(CurrentGameState.MainMenu, GameState.state);
            Assert.Equal("RED", PlayerPrefs.GetString("SelectedColor"));
            Assert.Equal(200, CoinsGemsManager.GetCoins());
            Assert.Equal(10, CoinsGemsManager.GetGems());
            Assert.Equal("200", Engine.FindPath("UIMenu/Camera/AnchorCenter/StatusBar/coinsNumLabel").GetComponent<UILabel>().text);
            // The colour's card (RED: Fireball) in the deck and the collection; clothes 1-3 owned and worn.
            Assert.Equal("Fireball", CardDeck.GetItem(0).name);
            Assert.Equal(new[] { CardDatabase.GetItem("Fireball").id }, PlayerPrefsX.GetIntArray("CardCollection"));
            Assert.Equal(new[] { 1, 2, 3 }, PlayerPrefsX.GetIntArray("OwnedClothings"));
            Assert.Equal(new[] { 2, -1, -1, 3, -1, -1, 1 }, PlayerPrefsX.GetIntArray("WearedClothings"));
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void SecondLaunchGoesStraightToTheGameAndAfterARunGivesNothingAgain()
        {
            ReachMainMenu();     // the first launch: Loading, the intro's colour pick, the game's logo
            // A run played (its stage's button): the game's rule (GameManager.isNewInstall) gives the starter
            // pack on each launch until then.
            Command("click UIMenu/Camera/AnchorCenter/WorldMap/Planets/Earth/StageButtons/LvlBtn1");
            Engine.Quit();

            Launch();
            Assert.True(RunUntil(() => Application.loadedLevelName != "Loading"), "Loading never ended");
            Assert.Equal("game", Application.loadedLevelName);
            Command("frames 10");
            Assert.Null(Object.FindObjectOfType<IntroController>());
            Assert.NotNull(UIMenu.instance);
            Assert.Equal(200, CoinsGemsManager.GetCoins());
            Assert.Equal(10, CoinsGemsManager.GetGems());
            Assert.Single(PlayerPrefsX.GetIntArray("CardCollection"));
            Assert.Empty(Exceptions());
        }
    }
}
