/*
 * Exercises consumables, the clothing shop, the wardrobe and the inventory by driving the game
 * with Command strings (click, send, frames) against UI paths built from the constants below. Each
 * test then checks coins, gems, PlayerPrefs arrays and labels. OpenPrepare and OpenShop set up the
 * screen a test starts from, and both build on the GameTest helpers that reach the main menu.
 * Values such as 200 coins and 10 gems come from that starting state.
 */
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Consumables (the prepare screen and the run), the clothing shop, the wardrobe and the inventory.
    public class ItemsAndClothingTests : GameTest
    {
        const string Prepare = "UIMenu/Camera/AnchorCenter/PrepareGame";
        /// <summary>
        /// Rows is only a prefix: tests append the row index, so Rows + "0" is the milk row and
        /// Rows + "1" the drink row.
        /// </summary>
        const string Rows = Prepare + "/ConsumableItems/Row";
        const string Shop = "UIShop/Camera/Anchor/ClothingPanel";
        const string Items = "UIShop/Camera/Anchor/Items";
        const string Wardrobe = Items + "/ClothingItems";

        // The prepare screen of stage 3 (consumables show once stage 2 is cleared): Row0 Milk Bottle and
        // Row1 Power Drink (50 coins each, offered to every player), Row2 Magnet.
        static void OpenPrepare(int cleared = 2)
        {
            // The default of 2 cleared stages is the fewest at which the prepare screen offers
            // consumables.
            ReachMainMenuWithStagesCleared(cleared);
            Command("click UIMenu/Camera/AnchorCenter/WorldMap/Planets/Earth/StageButtons/LvlBtn3");
            // RunUntil polls the condition with a limit of 50 and returns false if it runs out,
            // which fails with the message.
            Assert.True(RunUntil(() => UIPrepareGame.instance.gameObject.activeSelf, 50), "the prepare screen never came");
        }

        static void OpenShop()
        {
            Command("send UIMenu/Camera/AnchorCenter/FrontpagePanel ShowClothingShop");
            // The shop gets a few frames after ShowClothingShop before any test clicks or reads in
            // it.
            Command("frames 5");
        }

        [Fact]
        public void ConsumablesAreBoughtAndSoldWithCoinsAndTwoTickedForTheNextRun()
        {
            OpenPrepare();
            Command("click " + Rows + "0");           // tick the milk
            // At 50 coins each, the 200 starting coins buy 200 / 50 = 4, leaving 0.
            Command("click " + Rows + "0");           // buy: 200 coins pay for 4 of the 10
            Command("click " + Rows + "1");           // tick the drink too
            Command("frames 2");

            Assert.Equal(0, CoinsGemsManager.GetCoins());
            Assert.Equal("x4", Label(Rows + "0/countLabel"));
            // From these assertions, element 0 of each saved array holds the count and element 1
            // the tick. The drink is ticked with a count of 0.
            Assert.Equal(new[] { "4", "1" }, PlayerPrefsX.GetStringArray("ConsumableItem1"));
            Assert.Equal(new[] { "0", "1" }, PlayerPrefsX.GetStringArray("ConsumableItem2"));

            // Selling returns the full 4 × 50 = 200 coins, and the saved count drops to "0".
            Command("send " + Rows + "0 SellOnClick");
            Command("frames 2");
            Assert.Equal(200, CoinsGemsManager.GetCoins());
            Assert.Equal("0", PlayerPrefsX.GetStringArray("ConsumableItem1")[0]);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void BuyingConsumablesWithTooFewCoinsIsRefused()
        {
            OpenPrepare();
            Command("click " + Rows + "0");
            Command("click " + Rows + "0");           // all the coins go on milk
            Command("click " + Rows + "1");
            // This second click on the drink row is the purchase attempt, refused because the milk
            // took every coin.
            Command("click " + Rows + "1");           // no coins left for a drink
            Command("frames 2");

            Assert.Equal(0, CoinsGemsManager.GetCoins());
            Assert.Equal("0", PlayerPrefsX.GetStringArray("ConsumableItem2")[0]);
            // A row with a count of zero hides its count label, so the refused purchase leaves it
            // hidden.
            Assert.False(Engine.FindPath(Rows + "1/countLabel").activeSelf);
        }

        [Fact]
        public void TickedConsumablesAreUsedInTheRunWithTheirCooldown()
        {
            OpenPrepare();
            Command("click " + Rows + "0");
            Command("click " + Rows + "0");
            Command("send " + Prepare + " StartGame");
            Assert.True(RunUntil(() => GameState.state == CurrentGameState.Game, 50), "the run never started");
            var milk = "UIGamePlay/Camera/AnchorBottomRight/RightHolder/ConsumableItemPanel/ItemHolder01";
            // Lets the run settle for 100 frames before the consumable panel is clicked.
            Command("frames 100");

            Command("click " + milk);
            // This second click lands during the cooldown, so only one unit is used: x4 becomes
            // x3, not x2.
            Command("click " + milk);                  // cooling down: refused
            Assert.Equal("x3", Label(milk + "/countLabel"));
            Assert.Equal("10", Label(milk + "/Cooldown/CoolDownLabel"));
            // At the 0.02 s frame time, 550 frames are 11 s, just past the 10 s cooldown.
            Command("frames 550");                      // the 10 s cooldown ends
            Command("click " + milk);

            Assert.Equal("x2", Label(milk + "/countLabel"));
            // The stored count already reads 2 during the run, so each use is saved at once.
            Assert.Equal("2", PlayerPrefsX.GetStringArray("ConsumableItem1")[0]);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void TheClothingShopSellsTodaysItemsAndALockedOneCostsGems()
        {
            ReachMainMenu();                            // 200 coins, 10 gems; level 1
            OpenShop();
            Command("send " + Shop + " ShowClothes");
            var today = PlayerPrefsX.GetIntArray("ClothingBuyableClothes");
            Assert.InRange(today.Length, 1, 6);
            // The slot numbers are one-based and the array zero-based, so today[1] fills
            // ClothingShopSlot02.
            Assert.Equal(ClothingDatabase.GetItem(today[1]).name, Label(Shop + "/clothesHolderGO/ClothingShopSlot02/nameLabel"));
            Assert.Equal("Tracksuit", Label(Shop + "/clothesHolderGO/ClothingShopSlot02/nameLabel"));
            // At level 1, a piece above the player's level is priced in gems, here 7.
            Assert.Equal("7", Label(Shop + "/clothesHolderGO/ClothingShopSlot02/costGemsLabel"));   // above level 1: gems

            Command("click " + Shop + "/clothesHolderGO/ClothingShopSlot02");   // try it on: in the cart
            Assert.Equal("7", Label(Shop + "/totalGemsLabel"));
            Assert.Equal("0", Label(Shop + "/totalCoinsLabel"));
            Command("send " + Shop + " ConfirmBuy");
            Command("send UIConfirm ConfirmYes");
            Command("frames 5");

            // 10 starting gems − 7 for the tracksuit = 3.
            Assert.Equal(3, CoinsGemsManager.GetGems());
            Assert.Contains(ClothingDatabase.GetItem("Tracksuit").id, PlayerPrefsX.GetIntArray("OwnedClothings"));
            // Index 5 of the worn array holds the tracksuit once it is bought.
            Assert.Equal(ClothingDatabase.GetItem("Tracksuit").id, PlayerPrefsX.GetIntArray("WearedClothings")[5]);
            Assert.Equal("0", Label(Shop + "/totalGemsLabel"));
            Assert.Empty(Exceptions());
        }

        // Taking a piece off in the shop takes off the cart only what it put on: a locked piece its gems.
        [Fact]
        public void TakingALockedPieceOffInTheShopTakesItsGemsOffTheCart()
        {
            ReachMainMenu();                            // level 1
            OpenShop();
            Command("send " + Shop + " ShowClothes");
            UIClothingShop.instance.Wear(ClothingDatabase.GetItem("Sunglasses"));       // 300 coins
            UIClothingShop.instance.Wear(ClothingDatabase.GetItem("Tracksuit"));        // above level 1: 7 gems
            // Empties the clothes slot, which removes the tracksuit's 7 gems from the cart. The
            // sunglasses' 300 coins stay, so the totals are 300 and 0.
            UIClothingShop.instance.ResetWear((int)ClothingItem.Type.Clothes, false);   // the clothes' empty slot
            Assert.Equal(300, UIClothingShop.coinsTotal);
            Assert.Equal(0, UIClothingShop.gemsTotal);
        }

        // A prize of a random hat for a new player, whose unowned hats are all above level 1, still gives one.
        [Fact]
        public void ARandomHatPrizeForANewPlayerGivesAHatThoughAllAreLocked()
        {
            ReachMainMenu();
            // The prize is picked on another task so that Wait(10000) can time out; a pick that
            // never ended would otherwise hang the test instead of failing it.
            var prize = Task.Run(() => CoinsGemsManager.GainShopItem(ShopItemType.Clothing, 1, -1, "Headwear"));
            Assert.True(prize.Wait(10000), "the prize was never picked");
            // Three starter pieces plus the prize hat make 4 owned.
            Assert.Equal(4, PlayerPrefsX.GetIntArray("OwnedClothings").Length);
        }

        [Fact]
        public void TheRandomClothingOfferComesBackAfterFourHours()
        {
            // Four cleared stages; the orange sprite means the random clothing offer is available
            // and grey means it is used.
            OpenPrepare(4);
            var button = Engine.FindPath(Prepare + "/randomClothesButtonSprite").GetComponent<UISprite>();
            Assert.Equal("friend_booster_btn_orange", button.spriteName);
            Command("send " + Prepare + " ShowRandomClothingConfirm");
            Command("send " + Prepare + " ConfirmRandomClothing");
            Assert.Equal("friend_booster_btn_grey", button.spriteName);
            Command("send " + Prepare + " DoHide");

            float scale = Time.timeScale;               // four hours go by (the game's own time stands)
            // With timeScale at 0, one frame of 4 × 3600 = 14400 s advances the clock the offer
            // checks while the game's own simulation stands.
            Time.timeScale = 0f;
            Engine.FrameTime = 4 * 3600f;
            Engine.RunFrame();
            // Restores the normal frame time, and then the time scale, before the prepare screen
            // is used again.
            Engine.FrameTime = 0.02f;
            Time.timeScale = scale;
            // Reopening stage 3's prepare screen refreshes the button, which should be orange
            // again.
            Command("click UIMenu/Camera/AnchorCenter/WorldMap/Planets/Earth/StageButtons/LvlBtn3");
            Command("frames 2");
            Assert.Equal("friend_booster_btn_orange", button.spriteName);
        }

        [Fact]
        public void TheWardrobeTakesOffAndWearsClothesAndTheirDefenceReachesTheRun()
        {
            ReachMainMenu();                            // wears the cap, the sneakers and the bag (1 defence each)
            OpenShop();
            Command("send " + Wardrobe + " ShowHeadwears");
            Assert.Equal("School Cap", Label(Wardrobe + "/clothesHolderGO/ClothesItemsSlot01/nameLabel"));
            // Slot02 in the headwear list is the "None" entry, and -1 in worn index 0 means no
            // headwear.
            Command("click " + Wardrobe + "/clothesHolderGO/ClothesItemsSlot02");   // "None": takes it off
            Assert.Equal(-1, PlayerPrefsX.GetIntArray("WearedClothings")[0]);
            Command("click " + Wardrobe + "/clothesHolderGO/ClothesItemsSlot01");   // wears it again
            Assert.Equal(ClothingDatabase.GetItem("School Cap").id, PlayerPrefsX.GetIntArray("WearedClothings")[0]);
            // The cap comes off again before the run, leaving the sneakers and the bag: 2 defence
            // instead of 3.
            Command("click " + Wardrobe + "/clothesHolderGO/ClothesItemsSlot02");

            StartRun();
            Assert.Equal(2, BuffManager.defBuff);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void TheInventorySellsClothesAndTicketsAndOpensATreasureWithAKey()
        {
            ReachMainMenu();
            // What runs and shops give: clothes, a ticket, a treasure box and a key.
            ClothingDatabase.ObtainClothing(ClothingDatabase.GetItem("Baby Bibs"));
            TicketDatabase.AddTicket("city");
            TreasureDatabase.AddTreasure(TreasureType.TreasureBox1);
            TreasureDatabase.numKeys = 1;
            OpenShop();

            Command("send " + Wardrobe + " ShowClothes");
            Command("click " + Wardrobe + "/clothesHolderGO/ClothesItemsSlot01/Sell");
            Assert.Equal("Sell  for 100 coins?", Label(Items + "/SellConfirm/Subtitle"));
            Command("send " + Items + " ProcessConfirm");
            Command("frames 10");
            // 200 starting coins + 100 for the bibs = 300.
            Assert.Equal(300, CoinsGemsManager.GetCoins());
            Assert.DoesNotContain(ClothingDatabase.GetItem("Baby Bibs").id, PlayerPrefsX.GetIntArray("OwnedClothings"));

            Command("send " + Items + " ShowTicketsItems");
            Command("click " + Items + "/TicketsItems/UIGrid/00city/Sell");
            Command("send " + Items + " ProcessConfirm");
            Command("frames 10");
            // The ticket sells for 550 − 300 = 250 coins, and its saved count drops to 0.
            Assert.Equal(550, CoinsGemsManager.GetCoins());
            Assert.Equal(0, PlayerPrefs.GetInt("Ticketcity"));

            Command("send " + Items + " ShowTreasureBoxesItems");
            Command("send " + Items + "/TreasuresItems/UIPanel/UIGrid/00TreasureBox1 Open");
            Command("send " + Items + " ProcessConfirm");
            Command("frames 10");
            // Opening the box spends the single key and adds 500 coins: 550 + 500 = 1050.
            Assert.Equal(1050, CoinsGemsManager.GetCoins());   // the wooden box holds 500 coins
            Assert.Equal("0", Label(Items + "/TreasuresItems/Owned/KeysOwned/Value"));
            Assert.Empty(TreasureDatabase.obtainedTreasures);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void ATreasureWithNoKeyOffersTheKeysShop()
        {
            ReachMainMenu();
            TreasureDatabase.AddTreasure(TreasureType.TreasureBox1);
            OpenShop();
            Command("send " + Items + " ShowTreasureBoxesItems");
            Command("send " + Items + "/TreasuresItems/UIPanel/UIGrid/00TreasureBox1 Open");
            // With no keys, opening asks to buy some instead of opening the box.
            Assert.Equal("Not enough keys, buy some?", Label("UIConfirm/subtitleLabel"));
            Command("send UIConfirm ConfirmYes");

            Assert.Equal(UIShop.ShopType.Keys, UIShop.curShop);
            // Accepting moves to the keys shop; the box stays owned and the 200 coins stay
            // unspent.
            Assert.Single(TreasureDatabase.obtainedTreasures);
            Assert.Equal(200, CoinsGemsManager.GetCoins());
        }
    }
}
