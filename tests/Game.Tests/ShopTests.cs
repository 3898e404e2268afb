/*
 * Drives the shop screens through typed commands, then checks coins, gems, saved prefs, labels and
 * server requests. Each test reaches the main menu, opens a shop tab by sending a message to its
 * panel, clicks a slot, answers the confirm dialogue, then reads the balances back. Real-money
 * packs go through MainActivity's Pay, which answers paid only while the static PayAnswersPaid is
 * set. The helpers and Dispose clear that flag, so it does not carry into the next test. Card
 * purchases end at the card machine, which TurnTheMachineAndHatch turns before the results are
 * read.
 */
using System;
using System.Linq;
using JavaStandIns;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The shop: packs for real money through the billing stand-in, goods for coins or gems,
    // the card machine, the gift packs. The slots are the scene's (start/Scenes.cs). The server's records
    // (the unpaid IAP record, the shop transactions) need a checksum: they stop at ServerHelper's `License`
    // key, which is not shipped (Exceptions() leaves those out).
    public class ShopTests : GameTest
    {
        /// <summary>
        /// Path prefix of the shop panel; slot paths are appended to it, e.g. Shop +
        /// "KeysShop/Key".
        /// </summary>
        const string Shop = "UIShop/Camera/Anchor/ShopPanel/";

        /// <summary>
        /// True only when the object exists and is active along with all its parents, so a child
        /// left active under a hidden panel counts as not shown.
        /// </summary>
        static bool Shown(string path) { var go = Engine.FindPath(path); return go != null && go.activeInHierarchy; }


        // The player turns the machine's dial clockwise (a finger held on it, moved round the screen's
        // centre a step a frame, by typed touches) until the egg hatches, then the hatch animation's event
        // shows the cards.
        static void TurnTheMachineAndHatch()
        {
            // Waits up to 200 frames for the machine to appear after the purchase is confirmed.
            Assert.True(RunUntil(() => Shown("UIShop/Camera/Anchor/CardMachine/Machine"), 200), "the card machine never showed");
            // The first touch sits at (840, 400), 200 pixels right of the centre (640, 400), which
            // is angle 0 on the circle the loop follows; the press on the machine then holds it.
            Command("touch 840 400");
            Command("send UIShop/Camera/Anchor/CardMachine/Machine OnPress true");
            // Stops as soon as the egg hatches; 200 steps of 10 degrees allow at most about five
            // and a half turns.
            for (int step = 1; step <= 200 && !Shown("UIAnimations/Camera/EggHatchHolder"); step++)
            {
                // A negative angle moves each step 10 degrees clockwise when screen y grows
                // upward: step 1 gives (837, 365) after rounding, and step 36 is back at (840,
                // 400).
                float angle = -10 * step * Mathf.Deg2Rad;
                // Invariant formatting keeps the culture's decimal separator out of the command,
                // and the :0 format rounds each coordinate to a whole pixel.
                Command(FormattableString.Invariant($"touch {640 + 200 * Mathf.Cos(angle):0} {400 + 200 * Mathf.Sin(angle):0}"));
            }
            Assert.True(Shown("UIAnimations/Camera/EggHatchHolder"), "the egg never hatched");
            // The hatch animation's event is sent by hand, and five frames let the cards build.
            Command("send UIAnimations/Camera/EggHatchHolder ShowShopCard");
            Command("frames 5");
        }

        // A paid pack of 10000 coins (the test's own call makes the billing stand-in answer paid).
        static void BuyCoinsPaid()
        {
            // Opens the coins shop from the status bar; its Coins slot costs $6 and grants 10000
            // coins.
            Command("send UIMenu/Camera/AnchorCenter/StatusBar ShowCoinsShop");
            // Set before the click so that Pay answers paid; the finally clears the static flag
            // even when the wait below fails.
            MainActivity.PayAnswersPaid = true;
            try
            {
                Command("click " + Shop + "CoinsShop/Coins");
                // Waits up to 200 frames for the success pop-up's title.
                Assert.True(RunUntil(() => Label("UIConfirm/titleLabel") == "Purchase Succeed", 200), "the coins were never granted");
            }
            finally { MainActivity.PayAnswersPaid = false; }
        }

        /// <summary>
        /// xUnit calls Dispose after each test, so a test that fails while PayAnswersPaid is set
        /// still leaves it false for the next test.
        /// </summary>
        public override void Dispose()
        {
            MainActivity.PayAnswersPaid = false;
            base.Dispose();
        }

        [Fact]
        public void ARealMoneyPackAnsweredUnpaidShowsTheFailureAndGrantsNothing()
        {
            ReachMainMenu();
            Command("send UIMenu/Camera/AnchorCenter/StatusBar ShowCoinsShop");
            // No flag is set here, so the billing answer is unpaid.
            Command("click " + Shop + "CoinsShop/Coins");
            Assert.True(RunUntil(() => Shown("UIConfirm"), 200), "no answer was shown");

            Assert.Equal("$6", Label(Shop + "CoinsShop/Coins/costLabel"));

            // The last recorded call is the Pay request for this pack.
            Assert.Equal("Pay(TOOL1, ManagerScripts)", MainActivity.calls.Last());
            Assert.Equal("Fail on paying. Try again later.", Label("UIConfirm/subtitleLabel"));
            // The starting 200 coins and the zero recharge total are left untouched.
            Assert.Equal(200, CoinsGemsManager.GetCoins());
            Assert.Equal(0f, LoginGiftDatabase.iapTotal);
            Assert.True(StopsAtLicense("PostIAPTransactionUnpaid") > 0, "the unpaid record was not asked for");
            Assert.Empty(Exceptions());
        }

        // Paid: the coins and the recharge total (login gifts) grow. The IAP's server record stops at the
        // `License` key (the unpaid record), so the paid record waits for a transaction id that never comes.
        [Fact]
        public void ARealMoneyPackAnsweredPaidGrantsItsCoinsAndGrowsTheRechargeTotal()
        {
            ReachMainMenu();
            BuyCoinsPaid();

            // 200 starting coins plus the pack's 10000; the status bar label shows the same
            // number.
            Assert.Equal(10200, CoinsGemsManager.GetCoins());
            Assert.Equal("10200", Label("UIMenu/Camera/AnchorCenter/StatusBar/coinsNumLabel"));
            // The $6 price is added to the saved recharge total.
            Assert.Equal(6f, PlayerPrefs.GetFloat(LoginGiftDatabase.KEY_IAP_TOTAL));
            Assert.True(StopsAtLicense("PostIAPTransactionUnpaid") > 0);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void GoodsBoughtWithCoinsOrGemsTakeThePriceAndAreKept()
        {
            ReachMainMenu();
            Command("send UIMenu/Camera/AnchorCenter/MenuBar ShowCardsShop");
            // Switches the shop panel to its keys tab.
            Command("send UIShop DoShowKeysShop");

            Command("click " + Shop + "KeysShop/Key");
            Assert.Equal("Purchase 1 Key using 100 coins?", Label("UIShop/confirmPanelGO/Subtitle"));
            // ProcessConfirm answers the shop's own confirm panel, and five frames let the
            // purchase finish.
            Command("send UIShop ProcessConfirm");
            Command("frames 5");
            // The golden key is paid in gems: the balance goes from 10 to 5.
            Command("click " + Shop + "KeysShop/GoldenKey");
            Command("send UIShop ProcessConfirm");
            Command("frames 5");

            Assert.StartsWith("[4c4c4c]You now have 1 golden key.", Label("UIConfirm/subtitleLabel"));
            // 200 - 100 coins for the key and 10 - 5 gems for the golden key; each key count is
            // saved in its own pref.
            Assert.Equal(100, CoinsGemsManager.GetCoins());
            Assert.Equal(5, CoinsGemsManager.GetGems());
            Assert.Equal(1, PlayerPrefs.GetInt("TreasureKeys"));
            Assert.Equal(1, PlayerPrefs.GetInt("TreasureGoldenKeys"));
            Assert.True(StopsAtLicense("PostShopTransaction") > 0);
            Assert.Empty(Exceptions());
        }

        // The ticket shop's slots (copies of its ticketShopSlot) sell one ticket each, for coins or gems.
        [Fact]
        public void TicketsBoughtWithCoinsOrGemsTakeThePriceAndAreKeptInTheInventory()
        {
            ReachMainMenu();
            // Brings the balance to 500 coins and 20 gems, the city and sea tickets' exact prices,
            // so both end at zero.
            CoinsGemsManager.GainCoins(300);
            CoinsGemsManager.GainGems(10);
            LandsGenerator.maxLevel = 4;        // the worlds reached: city to sea
            Command("send UIMenu/Camera/AnchorCenter/MenuBar ShowCardsShop");
            Command("send UIShop DoShowTicketsShop");

            // City costs 500 coins, and the sea slot below takes all 20 gems.
            Command("click " + Shop + "TicketsShop/UIGrid/00city");
            Assert.Equal("Purchase 1 City using 500 coins?", Label("UIShop/confirmPanelGO/Subtitle"));
            Command("send UIShop ProcessConfirm");
            Command("frames 5");
            Command("click " + Shop + "TicketsShop/UIGrid/03sea");
            Command("send UIShop ProcessConfirm");
            Command("frames 5");

            Assert.StartsWith("[4c4c4c]You now have 1 Sea ticket.", Label("UIConfirm/subtitleLabel"));
            Assert.Equal(0, CoinsGemsManager.GetCoins());
            Assert.Equal(0, CoinsGemsManager.GetGems());
            // Each ticket is saved under "Ticket" plus the world's name.
            Assert.Equal(1, PlayerPrefs.GetInt("Ticketcity"));
            Assert.Equal(1, PlayerPrefs.GetInt("Ticketsea"));
            // The items panel's tickets tab shows a slot for each ticket owned.
            Command("send UIShop/Camera/Anchor/Items ShowTicketsItems");
            Assert.True(Shown("UIShop/Camera/Anchor/Items/TicketsItems/UIGrid/00city"));
            Assert.True(Shown("UIShop/Camera/Anchor/Items/TicketsItems/UIGrid/03sea"));
            Assert.True(StopsAtLicense("PostShopTransaction") > 0);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void WithTooFewCoinsTheCoinShopIsOfferedAndNothingIsTaken()
        {
            ReachMainMenu();
            Command("send UIMenu/Camera/AnchorCenter/MenuBar ShowCardsShop");
            Command("send UIShop DoShowTicketsShop");
            // The price shown is 500 while the player holds 200.
            Assert.Equal("500", Label(Shop + "TicketsShop/UIGrid/00city/CostCoins/Value"));

            Command("click " + Shop + "TicketsShop/UIGrid/00city");
            Assert.Equal("More Coins", Label("UIConfirm/titleLabel"));
            // The shop's own confirm panel stays hidden, and only the More Coins offer appears.
            Assert.False(Shown("UIShop/confirmPanelGO"));
            // Accepting the offer switches to the coins shop without buying anything.
            Command("send UIConfirm ConfirmYes");

            Assert.True(Shown(Shop + "CoinsShop"));
            Assert.Equal(200, CoinsGemsManager.GetCoins());
            Assert.Equal(0, TicketDatabase.numTickets["city"]);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void WithTooFewGemsTheGemShopIsOfferedAndNothingIsTaken()
        {
            ReachMainMenu();
            Command("send UIMenu/Camera/AnchorCenter/MenuBar ShowCardsShop");

            // The GoldCards pack costs more than the 10 gems held.
            Command("click " + Shop + "CardsShop/GoldCards");
            Assert.Equal("More Higgs Bosons", Label("UIConfirm/titleLabel"));
            Command("send UIConfirm ConfirmYes");

            Assert.True(Shown(Shop + "GemsShop"));
            Assert.Equal(10, CoinsGemsManager.GetGems());
            Assert.Equal(0, CardLibrary.itemsTotal);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void ACardBoughtTurnsTheMachineAndHatchesIntoItsDetail()
        {
            ReachMainMenu();
            Command("send UIMenu/Camera/AnchorCenter/MenuBar ShowCardsShop");
            // A single gold card costs all 10 starting gems.
            Command("click " + Shop + "CardsShop/GoldCard");
            Command("send UIShop ProcessConfirm");
            TurnTheMachineAndHatch();

            Assert.True(Shown("UICardDetail"));
            // The card shown in detail is the same object the shop slot bought.
            Assert.Same(UIShopSlot.shopItem, UICardSlot.detailItem);
            Assert.Equal(UIShopSlot.shopItem.baseItem.type.ToString(), Label("UICardDetail/Camera/Anchor/CardDetailSlot/typeLabel"));
            Assert.Equal(0, CoinsGemsManager.GetGems());
            Assert.Equal(1, CardLibrary.itemsTotal);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void TenCardsBoughtHatchIntoTheTenCardsView()
        {
            ReachMainMenu();
            // The ten-card pack costs 2700 coins, more than the 200 a new player holds, so coins
            // are bought first.
            BuyCoinsPaid();
            // Closes the success pop-up, then hides the shop before the cards shop is opened from
            // the menu bar.
            Command("send UIConfirm ConfirmYes");
            Command("send UIShop DoHide");
            Command("send UIMenu/Camera/AnchorCenter/MenuBar ShowCardsShop");
            Command("click " + Shop + "CardsShop/Cards");
            Command("send UIShop ProcessConfirm");
            TurnTheMachineAndHatch();

            Assert.True(Shown("UIShopTenCards"));
            // The grid holds one child per card.
            Assert.Equal(10, Engine.FindPath("UIShopTenCards/cardsGridTrans").transform.childCount);
            // 10200 coins after the paid pack, less 2700 for ten cards, leaves 7500.
            Assert.Equal(10200 - 2700, CoinsGemsManager.GetCoins());
            Assert.Equal(10, CardLibrary.itemsTotal);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void TheGiftPackShopListsThePacksWithTheirItemsAndPrices()
        {
            ReachMainMenu();
            Command("send UIMenu/Camera/AnchorCenter/FrontpagePanel ShowGiftPackShop");
            // Twenty frames let the shop fill its grid.
            Command("frames 20");

            // GiftPack02 is the coin pack checked below.
            var pack = "UIMenu/Camera/AnchorCenter/GiftPackShop/gridGO/GiftPack02/";
            Assert.Equal(4, Engine.FindPath("UIMenu/Camera/AnchorCenter/GiftPackShop/gridGO").transform.childCount);
            Assert.Equal("Coin Pack", Label(pack + "packNameLabel"));
            Assert.Equal("Was: $18", Label(pack + "fullPriceLabel"));
            Assert.Equal("Now: $12", Label(pack + "newPriceLabel"));
            // The item labels in child order, each item's name followed by its amount.
            var items = Engine.FindPath(pack + "gridGO").GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
            Assert.Equal(new[] { "coins", "x10000", "Milk Bottle", "x10" }, items);
            Assert.Empty(Exceptions());
        }

        // Paid: the pack's items come one by one in the reward pop-up (its collect tap, then its
        // animation's end, typed).
        [Fact]
        public void AGiftPackAnsweredPaidGrantsItsItems()
        {
            ReachMainMenu();
            Command("send UIMenu/Camera/AnchorCenter/FrontpagePanel ShowGiftPackShop");
            MainActivity.PayAnswersPaid = true;
            // DoBuy is sent to the pack directly, and the wait allows up to 200 frames for the
            // reward pop-up to hold the pack.
            Command("send UIMenu/Camera/AnchorCenter/GiftPackShop/gridGO/GiftPack02 DoBuy");
            Assert.True(RunUntil(() => UIRewardAnimation.giftPack != null, 200), "the pack was never obtained");
            // Cleared straight away so that later calls answer unpaid; Dispose covers a failed
            // wait.
            MainActivity.PayAnswersPaid = false;
            // Two rounds, one for each of the pack's items: the coins and the Milk Bottle.
            for (int i = 0; i < 2; i++)
            {
                Command("send UIRewardAnimation PlayCollectAnim");
                Command("send UIRewardAnimation/animator EndOfAnimation");
            }

            // 200 + 10000 coins; consumable 1 holds the ten bottles, and the purchase flag and the
            // $12 price are saved.
            Assert.Equal(10200, CoinsGemsManager.GetCoins());
            Assert.Equal(10, ConsumableItemDatabase.GetItem(1).amount);
            Assert.Equal(1, PlayerPrefs.GetInt("GiftPackPurchased2"));
            Assert.Equal(12f, LoginGiftDatabase.iapTotal);
            Assert.Empty(Exceptions());
        }
    }
}
