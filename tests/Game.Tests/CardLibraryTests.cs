/*
 * Drives the card library screen through text commands (click, send, drag, frames) and checks what
 * it shows, what it saves in PlayerPrefs and what coins, gems and counters it leaves behind. Every
 * test starts from OpenDeck, acts on the UI by scene path, and lets a few frames run between steps
 * so the UI catches up before labels are read. Saved state is read back by rebuilding cards from
 * the CardDeckN and CardLibraryN keys. Most tests end by asserting that no exceptions were logged.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The card library and the deck (opened from the front page once stage 4 is cleared): putting cards in the
    // deck, sorting, selling, upgrading, extending the bag, the collection.
    public class CardLibraryTests : GameTest
    {
        /// <summary>
        /// Scene path prefixes; a slot's index is appended to them, e.g. Detail + "000" for the
        /// first detail slot, Brief + "00" for the first brief slot, Deck + "0" for the first deck
        /// slot.
        /// </summary>
        const string L = "UIMenu/Camera/AnchorCenter/Library/";
        const string Detail = L + "panelDetailGO/DetailPanel/slotsGridDetailGO/StorageSlotDetail";
        const string Brief = L + "panelBriefGO/slotsPanelBriefGO/Page1/ItemSlotsGrid/";
        const string Deck = L + "Deck/equipmentsHolderGO/EquipmentSlot";
        const string CardDetail = "UICardDetail/Camera/Anchor/CardDetailSlot";

        // A returning player who obtained these cards (each goes on top of the library), with the deck open.
        static void OpenDeck(params string[] cards)
        {
            // The cards are equipped only after the main menu is reached, so they join a library
            // that already holds the starting deck.
            ReachMainMenuWithStagesCleared(4);
            foreach (var card in cards) CardLibrary.Equip(card);
            Command("send UIMenu/Camera/AnchorCenter/FrontpagePanel ShowDeck");
            Command("frames 5");
        }

        /// <summary>
        /// Reads the saved deck slot, not its label, so the assertion checks what persists.
        /// </summary>
        static string DeckCard(int slot) { return CardGameItem.CreateFromPlayerPrefs(PlayerPrefs.GetString("CardDeck" + slot)).name; }

        [Fact]
        public void TheLibrarySortsAndPutsCardsInTheDeckByClickAndByDragAndDrop()
        {
            // Invisible Hat, equipped last, heads the library; deck slot 0 already holds Fireball.
            OpenDeck("Frying Pan", "Invisible Hat");
            Assert.Equal("Invisible Hat", Label(Detail + "000/nameLabel"));
            Assert.Equal("Fireball", Label(Deck + "0/nameLabel"));

            Command("click " + L + "SortParticles");                  // fewest particles first
            Command("frames 2");
            Assert.Equal("Frying Pan", Label(Detail + "000/nameLabel"));

            // The click path: open the card's detail, press its equip button, then pick deck slot
            // 1.
            Command("click " + Detail + "000");                        // the card's detail, its equip button, a deck slot
            Command("frames 2");
            Command("send " + CardDetail + " OnEquipButtonClick");
            Command("click " + Deck + "1");
            Command("frames 2");
            // The drag path puts the new first library card into deck slot 2.
            Command("drag " + Detail + "000 " + Deck + "2");
            Command("frames 2");

            Assert.Equal("Frying Pan", Label(Deck + "1/nameLabel"));
            Assert.Equal("Invisible Hat", Label(Deck + "2/nameLabel"));
            Assert.Equal(new[] { "Fireball", "Frying Pan", "Invisible Hat" }, new[] { DeckCard(0), DeckCard(1), DeckCard(2) });
            // Both cards left the library for the deck, so none remain.
            Assert.Equal(0, CardLibrary.itemsTotal);
            Assert.Empty(Exceptions());
        }

        // Sorting by type puts the empty slots after the last type (Nuke), so the saved library has no gap.
        [Fact]
        public void SortingByTypeSavesTheNukeCardsBeforeTheEmptySlots()
        {
            OpenDeck("Comet", "Frying Pan");
            Command("click " + L + "SortType");
            Command("frames 2");

            // Comet ends up in saved slot 1 after the sort.
            Assert.Equal("Comet", CardGameItem.CreateFromPlayerPrefs(PlayerPrefs.GetString("CardLibrary1")).name);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void SellingGivesCoinsForTheFlaggedCards()
        {
            OpenDeck("Frying Pan", "Petrol", "Invisible Hat");
            Command("send UIMenu/Camera/AnchorCenter/Library SwitchPanel");                     // the brief pages
            Command("frames 2");
            Command("click " + L + "CardSell");
            Command("click " + Brief + "00");
            Command("click " + Brief + "02");
            // Two flagged cards come to 200 coins before the sale is confirmed.
            Assert.Equal("200", Label(L + "CardSell/Coins/coinsLabel"));
            Command("click " + L + "CardSell");
            Command("frames 5");

            // 200 coins held at the start plus 200 from the sale.
            Assert.Equal(400, CoinsGemsManager.GetCoins());
            Assert.Equal("Petrol", Label(Brief + "00/nameLabel"));
            // The card left behind moves to saved slot 0 and slot 1 is deleted, so the library
            // stays packed from index 0.
            Assert.Equal("Petrol", CardGameItem.CreateFromPlayerPrefs(PlayerPrefs.GetString("CardLibrary0")).name);
            Assert.False(PlayerPrefs.HasKey("CardLibrary1"));

            // Selling Petrol alone adds 100 more, taking the total from 400 to 500.
            Command("click " + L + "CardSell");                        // a second sale in the same visit
            Command("click " + Brief + "00");
            Command("click " + L + "CardSell");
            Command("frames 5");
            Assert.Equal(500, CoinsGemsManager.GetCoins());
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void SellingNeverTakesACardOfTheDeck()
        {
            OpenDeck("Petrol");
            Command("send UIMenu/Camera/AnchorCenter/Library SwitchPanel");
            Command("frames 2");
            Command("click " + L + "CardSell");
            // In sell mode a deck card is not flagged; its detail opens and is hidden by hand
            // before the sale is confirmed.
            Command("click " + Deck + "0");                            // a deck card only shows its detail
            Command("frames 2");
            Command("send " + CardDetail + " Hide");
            Command("click " + L + "CardSell");
            Command("frames 5");

            // Coins stay at the 200 held at the start and the library keeps its one card.
            Assert.Equal(200, CoinsGemsManager.GetCoins());
            Assert.Equal("Fireball", DeckCard(0));
            Assert.Equal(1, CardLibrary.itemsTotal);
        }

        [Fact]
        public void UpgradingWithCoinsRaisesTheCardAndPlaysTheAnimation()
        {
            OpenDeck("Frying Pan");
            Command("click " + Detail + "000");
            Command("frames 3");
            // The upgrade costs 200 coins, exactly what the player holds, so it leaves 0.
            Assert.Equal("200", Label(CardDetail + "/upgradeCostCoinsLabel"));
            Command("send " + CardDetail + " OnCoinsUpgradeClick");   // level 0: always better
            Command("frames 3");
            Assert.False(UICardDetailSlot.instance.isEnabled);        // the animation plays: the detail waits
            // The detail stays disabled until this end message arrives; it is sent directly here.
            Command("send " + CardDetail + "/upgradeAnimator UpgradeSuccessAnimOnFinish");   // the animation's end

            Assert.Equal("1", Label(CardDetail + "/levelLabel"));
            Assert.Equal("1", Label(Detail + "000/levelLabel"));
            Assert.Equal(0, CoinsGemsManager.GetCoins());
            Assert.Equal(1, CardGameItem.CreateFromPlayerPrefs(PlayerPrefs.GetString("CardLibrary0")).level);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void UpgradingWithTooFewCoinsOffersTheCoinsShop()
        {
            // The cost (400) is more than the 200 coins held.
            OpenDeck("Snow Boulder");                                   // two stars: 400 coins
            Command("click " + Detail + "000");
            Command("frames 2");
            Command("send " + CardDetail + " OnCoinsUpgradeClick");
            Assert.Equal("More Coins", Label("UIConfirm/titleLabel"));
            Command("send UIConfirm ConfirmYes");

            Assert.Equal(UIShop.ShopType.Coins, UIShop.curShop);
            // Declining to pay leaves the coins and the card's level untouched.
            Assert.Equal(200, CoinsGemsManager.GetCoins());
            Assert.Equal(0, CardLibrary.GetItem(0).level);
        }

        [Fact]
        public void ExtendingTheBagBuysFiveSlotsWithGems()
        {
            OpenDeck();
            // With the 10 gems held at the start this makes exactly the 250 the extension costs,
            // so 0 remain.
            CoinsGemsManager.GainGems(240);
            Command("click " + L + "ExtendBag");
            Assert.Equal("Extend 5 bag space using 250 Higgs Bosons?", Label("UIConfirm/subtitleLabel"));
            Command("send UIConfirm ConfirmYes");
            Command("frames 2");

            Assert.Equal(0, CoinsGemsManager.GetGems());
            // The bag goes from 20 to 25 slots and is saved.
            Assert.Equal(25, PlayerPrefs.GetInt("BagSize"));
            Assert.Equal("1/3", Label(L + "pageNumberLabel"));
        }

        [Fact]
        public void ExtendingTheBagWithTooFewGemsIsRefused()
        {
            OpenDeck();
            Command("click " + L + "ExtendBag");
            Command("send UIConfirm ConfirmYes");

            Assert.Equal("More Higgs Bosons", Label("UIConfirm/titleLabel"));
            // With only 10 gems, neither the gems nor the bag size of 20 change.
            Assert.Equal(10, CoinsGemsManager.GetGems());
            Assert.Equal(20, CharacterBag.bagSize);
        }

        [Fact]
        public void TheCollectionShowsEveryCardWithTheUnknownOnesLocked()
        {
            OpenDeck("Petrol");
            var grid = L + "World/panelCards/ScrollView/Grid/CollectionSlot";

            // Two cards are known: the starting Fireball and the equipped Petrol.
            Assert.Equal("2 / " + CardDatabase.itemsTotal, Label(L + "World/numberHintLabel"));
            Assert.Equal("Lucifer's Hall", Label(grid + "018/nameLabel"));
            // Collection slots follow database order: 000 Fireball, 002 Petrol, 018 Lucifer's
            // Hall.
            Assert.False(Engine.FindPath(grid + "000").GetComponent<UICardStaticSlot>().lockSprite.enabled);   // Fireball
            Assert.False(Engine.FindPath(grid + "002").GetComponent<UICardStaticSlot>().lockSprite.enabled);   // Petrol
            Assert.True(Engine.FindPath(grid + "001").GetComponent<UICardStaticSlot>().lockSprite.enabled);
            // A card that was never obtained is both locked and shown as a mystery.
            Assert.True(Engine.FindPath(grid + "018").GetComponent<UICardStaticSlot>().isMystery);
            Assert.Empty(Exceptions());
        }
    }
}
