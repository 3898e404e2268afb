/*
 * Works the pet shop, the list of owned pets and their upgrades, the stats page and the character
 * shop from the main menu, and plays runs to check the brought pet, the experience gained and a
 * tried character. State is read back from PetDatabase, CharacterDatabase, PetManager,
 * CoinsGemsManager, UI labels and the PlayerPrefs arrays OwnedPetN and Character1. A purchase is a
 * Command that opens the confirm, then ConfirmYes and a few frames. BuyMysteriousEgg wraps that
 * and returns the newest owned pet, which Slot turns into the pet's path in the list. The coin and
 * gem sums in the assertions build on the 200 coins and 10 gems of a first launch.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Pets and characters: the pet shop's eggs, the pets kept (chosen, upgraded), the brought
    // pet in a run; the characters' stats page, their experience, a tried character, and the unowned
    // character's refusal. The pets' bodies and the pet list's slot are the scene's (start/Scenes.cs).
    public class PetsAndCharactersTests : GameTest
    {
        /// <summary>
        /// Scene path prefixes for the main menu, its pet and stats screens, and the gameplay UI
        /// shown off the run.
        /// </summary>
        const string Menu = "UIMenu/Camera/AnchorCenter/";
        const string Pets = Menu + "Pets";
        const string Stats = Menu + "Stats";
        const string OffInGame = "UIGamePlay/Camera/OffInGame/AnchorCenter/";

        /// <summary>
        /// currentPetIndex is static and lives as long as the process, so without this reset a
        /// value left by an earlier test would carry into this one.
        /// </summary>
        public PetsAndCharactersTests() { PetDatabase.currentPetIndex = 0; }   // as a fresh start of the app has it

        // The pets' screen from the main menu's pet button, on its egg shop page.
        static void OpenPetShop()
        {
            Command("send " + Menu + "FrontpagePanel ShowPetShop");
            // The first message opens the pets screen; the second turns it to the egg shop page.
            Command("send " + Pets + " ShowPetShop");
            Command("frames 5");
        }

        // A mysterious egg bought (5000 coins): the draw, the confirm's yes, the hatch a frame later.
        static PetGameItem BuyMysteriousEgg()
        {
            Command("send " + Pets + " DrawRandomMysteriousEgg");
            Command("send UIConfirm ConfirmYes");
            Command("frames 5");
            // Takes the newest entry of ownedPets, on the rule that a hatched pet is appended at
            // the end; when the buy fails, this is an older pet or throws if none is owned.
            return PetDatabase.ownedPets.Last();
        }

        // What PetManager applied of the last set buff of a mysterious egg's pet (ExpUp or CoinsUp).
        static float Applied(string buff) { return buff == "ExpUp" ? PetManager.expBuff : PetManager.coinMultiBuff; }

        // The pet's slot in the list of owned pets.
        static string Slot(PetGameItem pet) { return Pets + "/PetItems/UITable/" + pet.index.ToString("D3") + pet.name; }

        [Fact]
        public void AnEggTakesItsPriceAndGivesADrawnPetWithItsBuffs()
        {
            ReachMainMenu();
            CoinsGemsManager.GainCoins(5000);
            OpenPetShop();
            Assert.Equal("5000", Label(Pets + "/PetBuyEggs/MysteriousEgg/Cost/CostGems/Label"));
            Command("send " + Pets + " DrawRandomMysteriousEgg");
            // The draw opens the confirm first, which shows the price. BuyMysteriousEgg draws
            // again and answers yes.
            Assert.Equal("This costs 5000 coins in total.", Label("UIConfirm/subtitleLabel"));

            var pet = BuyMysteriousEgg();

            // Worked from 200 coins: 5000 gained and 5000 paid leave 200.
            Assert.Equal(200, CoinsGemsManager.GetCoins());
            var kind = PetDatabase.petDictionary[pet.name];
            Assert.True(kind.chanceCommon > 0);
            // The hatched pet carries the same set buffs in the same order as its kind in
            // petDictionary, each with a modifier above zero.
            Assert.Equal(kind.setBuffItems.Select(b => b.buffName), pet.petSetBuffs.Select(b => b.buffName));
            Assert.All(pet.petSetBuffs, b => Assert.True(b.modifier > 0));
            // Field 1 of the saved OwnedPet0 array is the pet's name.
            Assert.Equal(pet.name, PlayerPrefsX.GetStringArray("OwnedPet0")[1]);
            Assert.Equal(pet.name, UIRewardAnimation.instance.prizeTextMesh.text);
            Assert.NotNull(UIRewardAnimation.instance.newPetGO.GetComponent<PetPurchaseNotification>());
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void AnEggWithTooFewCoinsOrGemsOffersTheShopAndTakesNothing()
        {
            ReachMainMenu();
            OpenPetShop();

            Command("send " + Pets + " DrawRandomEpicEgg");
            // With the first launch's coins and gems, the epic egg asks for more gems ("Higgs
            // Bosons") and the mysterious egg asks for more coins.
            Assert.Equal("More Higgs Bosons", Label("UIConfirm/titleLabel"));
            Command("send " + Pets + " DrawRandomMysteriousEgg");
            Assert.Equal("More Coins", Label("UIConfirm/titleLabel"));
            // Yes on the "More Coins" confirm opens the coin shop, not a purchase; coins, gems and
            // owned pets stay unchanged.
            Command("send UIConfirm ConfirmYes");
            Command("frames 5");

            Assert.True(UIShop.instance.gameObject.activeSelf, "the coin shop was not offered");
            Assert.Equal(200, CoinsGemsManager.GetCoins());
            Assert.Equal(10, CoinsGemsManager.GetGems());
            Assert.Equal(0, PetDatabase.ownedPetCount);
            Assert.False(PlayerPrefs.HasKey("OwnedPet0"));
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void ThePetChosenInTheListIsSavedAndShownOnThePrepareScreen()
        {
            ReachMainMenu();
            CoinsGemsManager.GainCoins(10000);
            OpenPetShop();
            BuyMysteriousEgg();
            var second = BuyMysteriousEgg();
            Command("send " + Pets + " ShowPetEquip");
            Command("frames 5");
            // A new pet's list label reads "Lv.1 " followed by its kind's nickname and then its
            // name.
            Assert.Equal("Lv.1 " + PetDatabase.petDictionary[second.name].nickName + " " + second.name, Label(Slot(second) + "/petLabel"));

            Command("click " + Slot(second));
            Command("send " + Pets + " Hide");
            Command("click " + Menu + "WorldMap/Planets/Earth/StageButtons/LvlBtn1");
            Command("frames 5");

            // The second pet bought has index 1, so choosing it saves SELECTED_PET_INDEX = 1.
            Assert.Equal(1, PlayerPrefs.GetInt("SELECTED_PET_INDEX"));
            var shown = PetManager.instance.broughtPet;
            Assert.Same(second, shown.petGameItem);
            Assert.True(shown.gameObject.activeInHierarchy);
            // The shown pet is parented beside PetDisplayer, under the same transform, on the
            // prepare screen.
            Assert.Same(PetDisplayer.instance.transform.parent, shown.transform.parent);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void AnUpgradeRaisesThePetsLevelAtItsCostUpToFive()
        {
            ReachMainMenu();
            // 20000 coins pay for two eggs (10000) and leave room for upgrade costs; 200 gems
            // cover any upgrade priced in gems.
            CoinsGemsManager.GainCoins(20000);
            CoinsGemsManager.GainGems(200);
            OpenPetShop();
            var pet = BuyMysteriousEgg();
            var other = BuyMysteriousEgg();
            Command("send " + Pets + " ShowPetEquip");
            Command("frames 5");
            Command("send " + Slot(pet) + " UpgradeMe");

            // Four upgrades take the pet from Lv.1 to Lv.5. Each time, the cost and the balance of
            // its currency are read before the confirm, and the balance must fall by exactly
            // cost.amount.
            for (int level = 1; level < 5; level++)
            {
                Assert.Equal("Lv." + level, Label(Pets + "/PetUpgrade/Info/Level"));
                var cost = pet.upgradeCost;
                int had = cost.type == CostType.Coins ? CoinsGemsManager.GetCoins() : CoinsGemsManager.GetGems();
                Command("send " + Pets + " ConfirmPetUpgrade");
                Assert.Equal("This costs " + cost.costStr + " in total.", Label("UIConfirm/subtitleLabel"));
                Command("send UIConfirm ConfirmYes");
                Command("frames 5");
                Assert.Equal(had - cost.amount, cost.type == CostType.Coins ? CoinsGemsManager.GetCoins() : CoinsGemsManager.GetGems());
            }
            Assert.Equal("Lv.5", Label(Pets + "/PetUpgrade/Info/Level"));
            Command("send " + Pets + " ConfirmPetUpgrade");

            // At level five ConfirmPetUpgrade opens no confirm, so the level is capped there.
            Assert.False(UIConfirm.instance.isShown, "an upgrade past level five was offered");
            // Field 5 of the saved array holds the level: "5" for the upgraded pet and "1" for the
            // second pet, which was never upgraded.
            Assert.Equal("5", PlayerPrefsX.GetStringArray("OwnedPet0")[5]);
            Assert.Equal(other.name, PlayerPrefsX.GetStringArray("OwnedPet1")[1]);
            Assert.Equal("1", PlayerPrefsX.GetStringArray("OwnedPet1")[5]);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void TheBroughtPetComesAlongInARunWithItsBuffsAndPowerBar()
        {
            ReachMainMenu();
            CoinsGemsManager.GainCoins(5000);
            OpenPetShop();
            var pet = BuyMysteriousEgg();
            // Opening the equip list is enough to equip the only pet, without clicking its slot.
            Command("send " + Pets + " ShowPetEquip");     // the first pet is equipped as the list shows
            Command("send " + Pets + " Hide");

            StartRun();
            Command("frames 100");

            var brought = PetManager.instance.broughtPet;
            Assert.Same(pet, brought.petGameItem);
            Assert.True(brought.gameObject.activeInHierarchy);
            // The pet stays within 0 to 60 units ahead on x of the main character, so it keeps
            // pace with the run.
            Assert.InRange(brought.transform.position.x - MainCharacter.bc.transform.position.x, 0, 60);   // it walks along
            // The third argument compares to 3 decimal places, so the applied buff must match the
            // last set buff's modifier to that precision.
            Assert.Equal(pet.petSetBuffs.Last().modifier, Applied(pet.petSetBuffs.Last().buffName), 3);
            // The power bar reads the pet's starting power over its maximum, such as "0/10".
            Assert.Equal(pet.startingPower + "/" + pet.maxPower, Label("UIGamePlay/Camera/AnchorTopLeft/Status/PetBar/PowerText"));
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void PowerupPointsAreSpentOnTheStatsPageAndTakenBackForGems()
        {
            ReachMainMenu();
            Command("click " + Menu + "FrontpagePanel/characterSlotGO");
            Assert.Equal("Marc", Label(Stats + "/nameLabel"));
            // A fresh character has 2 points to spend.
            Assert.Equal("2", Label(Stats + "/pointsLabel"));

            Command("send " + Stats + " PowerupHP");
            Command("send " + Stats + " PowerupCandy");
            // HP and candy use the two points, so the milk powerup finds none left and its label
            // stays "0".
            Command("send " + Stats + " PowerupMilk");
            Assert.Equal("0", Label(Stats + "/pointsLabel"));
            Assert.Equal("1", Label(Stats + "/hpLabel"));
            Assert.Equal("1", Label(Stats + "/candyLabel"));
            Assert.Equal("0", Label(Stats + "/milkLabel"));
            // Spending on HP and candy sets fields 3 and 5 of Character1 from 0 to 1; fields 0 and
            // 1 keep their 1s.
            Assert.Equal(new[] { 1, 1, 0, 1, 0, 1, 0 }, PlayerPrefsX.GetIntArray("Character1"));

            // 10 gems on top of the first launch's 10 make 20. The reset takes them all back to 0
            // and returns both points.
            CoinsGemsManager.GainGems(10);
            Command("send " + Stats + " ResetPoints");
            Command("send UIConfirm ConfirmYes");
            Command("frames 5");

            Assert.Equal("2", Label(Stats + "/pointsLabel"));
            Assert.Equal("0", Label(Stats + "/hpLabel"));
            Assert.Equal(0, CoinsGemsManager.GetGems());
            Assert.Equal(new[] { 1, 1, 0, 0, 0, 0, 0 }, PlayerPrefsX.GetIntArray("Character1"));
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void ACharacterBoughtIsOwnedBesideTheFirstAndBecomesTheActiveOne()
        {
            ReachMainMenu();
            Assert.Equal(new[] { "Marc" }, CharacterDatabase.ownedCharacters.Select(c => c.name));
            // 4800 on top of 200 makes 5000; buying Koala Kim leaves 0, so that is the price.
            CoinsGemsManager.GainCoins(4800);
            Command("send " + Menu + "FrontpagePanel ShowClothingShop");
            Command("send UIShop DoShowCharacterShop");
            Command("frames 5");
            // ShowNext turns the character shop to its second character, Koala Kim.
            Command("send UIShop/Camera/Anchor/CharacterPanel ShowNext");
            Assert.Equal("Koala Kim", Label("UIShop/Camera/Anchor/CharacterPanel/nameLabel"));
            Command("send UIShop/Camera/Anchor/CharacterPanel Buy");
            Command("send UIConfirm ConfirmYes");
            Command("send UIShop DoHide");
            Command("frames 5");

            Assert.Equal(new[] { "Marc", "Koala Kim" }, CharacterDatabase.ownedCharacters.Select(c => c.name));
            Assert.Equal(0, CoinsGemsManager.GetCoins());
            // The character bought becomes active at index 1, beside Marc at index 0.
            Assert.Equal(1, PlayerPrefs.GetInt("ActiveCharacterIndex"));
            Command("click " + Menu + "FrontpagePanel/characterSlotGO");
            Assert.Equal("Koala Kim", Label(Stats + "/nameLabel"));
            Assert.Equal("Level 1", Label(Stats + "/levelLabel"));
            Assert.Equal("2", Label(Stats + "/pointsLabel"));
            Assert.Empty(Exceptions());
        }

        // A run played on to its ending board (the stage's end).
        static void PlayRunToTheEnd()
        {
            StartRun();
            // The run counts as finished once the stats share board shows; 5000 bounds the wait.
            Assert.True(RunUntil(() => UIStatsShare.isActive, 5000), "the run never ended");
        }

        [Fact]
        public void ExperienceAfterARunLevelsTheCharacterUp()
        {
            // Field 1 is the level and field 2 the experience. 95, five short of level 2, means
            // the level-up mark is 100.
            PlayerPrefsX.SetIntArray("Character1", new[] { 1, 1, 95, 0, 0, 0, 0 });   // 5 short of level 2
            PlayerPrefs.Save();
            ReachMainMenu();

            PlayRunToTheEnd();
            Assert.Equal("Level 2", Label(OffInGame + "Ending/levelLabel"));
            // "5 / 200" after the run means the experience went past 100 with 5 left over, so the
            // run earned 10 and level 3 needs 200. The saved array below shows level 2, 5
            // experience and two more points (4 in all).
            Assert.Equal("5 / 200", Label(OffInGame + "Ending/expNumberLabel"));
            Command("send " + OffInGame + "StatsShare DoHide");

            // Hiding the share board brings the stats page up to show the level-up; 200 bounds the
            // wait.
            Assert.True(RunUntil(() => UIStats.instance.gameObject.activeSelf, 200), "the stats page never showed the level-up");
            Assert.Equal("Level 2", Label(Stats + "/levelLabel"));
            Assert.Equal("4", Label(Stats + "/pointsLabel"));
            Assert.Equal(new[] { 1, 2, 5, 0, 0, 0, 0 }, PlayerPrefsX.GetIntArray("Character1"));
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void ATriedCharacterIsPlayedForOneRunOnly()
        {
            ReachMainMenu();
            CharacterManager.tryCharacterIndex = 1;     // Koala Kim, as the lottery's try prize gives it

            PlayRunToTheEnd();
            Assert.Equal("Koala Kim", CharacterManager.activeCharacterName);
            Command("send " + OffInGame + "StatsShare DoHide");
            // Fifty frames after the board is hidden the tried character is dropped:
            // tryCharacterIndex goes back to 0 and Marc is active again.
            Command("frames 50");

            Assert.Equal(0, CharacterManager.tryCharacterIndex);
            Assert.Equal("Marc", CharacterManager.activeCharacterName);
            Assert.False(CharacterDatabase.GetItem(2).owned);
            // The saved active character stays 0, so the try never changed the player's choice.
            Assert.Equal(0, PlayerPrefs.GetInt("ActiveCharacterIndex"));
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void ACharacterNotOwnedCannotStartARun()
        {
            ReachMainMenu();
            // activeIndex is set directly, without the shop, so the unowned character is the
            // active one when the stage is clicked.
            CharacterManager.activeIndex = 1;      // Koala Kim, not owned, chosen (as a shop's preview leaves it)

            Command("click " + Menu + "WorldMap/Planets/Earth/StageButtons/LvlBtn1");
            Command("frames 5");

            Assert.Equal("Locked", Label("UIConfirm/titleLabel"));
            Assert.Equal("You don't own Koala yet. Get Koala in the shop, or pick another character.", Label("UIConfirm/subtitleLabel"));
            Assert.False(UIPrepareGame.instance.gameObject.activeSelf, "the prepare screen opened");
            // No run was counted, so the refusal came before a game started.
            Assert.Equal(0, GameManager.totalGamePlayed);
            Assert.Empty(Exceptions());
        }
    }
}
