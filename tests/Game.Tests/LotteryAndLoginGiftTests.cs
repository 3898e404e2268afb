using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The lottery and the login gifts. Both screens show only what the server gave: the prize
    // wheel (LotteryDatabase, the pre-drawn prizes) and the gift table with what was collected
    // (LoginGiftDatabase). Those answers are checked with checksums made with ServerHelper's `License` key,
    // which is not shipped, so from the start the tables never come: each path ends at the game's "need
    // internet" dialog, its retry ending on "Please try again later." Behind that stop, a test hands the game
    // what the checked answers would give, through the game's own methods that take them, and plays the
    // screens from the menu; the draws' and collections' posts still stop at the key.
    public class LotteryAndLoginGiftTests : GameTest
    {
        const string Menu = "UIMenu/Camera/AnchorCenter/";
        const string Lottery = Menu + "Lottery/";
        const string DrawButton = Lottery + "LotteryWheel/MidBallHolder/MidBall";
        const string Calendar = Menu + "LoginGift/Monthly/ScrollView/Grid/";

        // The retry: the game asks again and waits for the tables, then gives up.
        static void RetryUntilItGivesUp()
        {
            Command("send UIConfirm ConfirmYes");
            Assert.True(RunUntil(() => Engine.FindPath("UIConfirm").activeSelf && Label("UIConfirm/titleLabel") == "Failed"), "the retry never ended");
            Assert.Equal("Please try again later.", Label("UIConfirm/subtitleLabel"));
        }

        // A player registered in an earlier session (the id kept): the draws and collections are posted for it.
        static void ReachMainMenuRegistered()
        {
            PlayerPrefs.SetInt("MyID", 7);
            PlayerPrefs.Save();
            ReachMainMenu();
        }

        // A table as the server's JSON gives it: rows "0", "1", ... of [id, shop_items_id, amount, target_id].
        static Hashtable Table(params (ShopItemType type, int amount)[] rows)
        {
            return ServerHelper.GetHashtable("{" + string.Join(",", rows.Select((r, i) =>
                "\"" + i + "\":{\"id\":" + (i + 1) + ",\"shop_items_id\":" + (int)r.type + ",\"amount\":" + r.amount + ",\"target_id\":0}")) + "}");
        }

        static bool Shown(string path) { return Engine.FindPath(path).activeInHierarchy; }

        // A draw: the button spins the wheel, a second tap stops it on the drawn prize's slot (under the arrow,
        // at the top), and the prize's pop-up is collected.
        static void Draw(int slot, string prize)
        {
            Command("click " + DrawButton);
            Command("frames 5");
            Assert.Equal(StringHelper.Localize("STOP"), Label(DrawButton + "/Text"));
            Command("click " + DrawButton);
            Assert.True(RunUntil(() => UIRewardAnimation.instance.prizeAmountTextMesh.text == prize, 200), "the wheel never stopped");
            var top = Engine.FindPath(Lottery + "LotteryWheel/WheelHolder/IconHolders/Prize" + slot).transform.position
                - Engine.FindPath(Lottery + "LotteryWheel/WheelHolder").transform.position;
            Assert.True(Mathf.Abs(top.x) < 1 && top.y > 0, "slot " + slot + " is not under the arrow: " + top);
            CollectReward();
        }

        // The prize table is asked for (its checksum first, then the table), but an answer can't be
        // checked without the key: no prizes, so the wheel never opens.
        [Fact]
        public void TheLotteryWaitsForTheServersPrizesWhichNeedTheLicenseKey()
        {
            ReachMainMenu();
            Command("send " + Menu + "FrontpagePanel ShowLottery");
            Command("frames 20");

            Assert.Equal("We demand internet!", Label("UIConfirm/titleLabel"));
            Assert.Contains(GameServerStandIn.requests, r => r.Contains("getlotterydatabase"));
            Assert.Equal(0, LotteryDatabase.itemsTotal);
            RetryUntilItGivesUp();
            Assert.False(UILottery.instance.gameObject.activeSelf);
            Assert.Equal(10, CoinsGemsManager.GetGems());
            Assert.Empty(Exceptions());
        }

        // The wheel's ten prizes and five drawn ones, as the server's checked answers give them. The free draw
        // spins, stops with the first drawn prize under the arrow, and the player keeps it; the next draw costs
        // 10 gems (no second free draw within four hours) and gives the next drawn prize; with fewer than 10
        // gems the gem shop is offered and nothing is taken. Each draw's post stops at the key.
        [Fact]
        public void TheWheelGivesTheDrawnPrizesFreeEveryFourHoursElseFor10Gems()
        {
            ReachMainMenuRegistered();
            LotteryDatabase.Read(Table((ShopItemType.Coin, 100), (ShopItemType.Coin, 500), (ShopItemType.Gem, 5), (ShopItemType.Card, 1),
                (ShopItemType.Energy, 1), (ShopItemType.Coin, 1000), (ShopItemType.Gem, 20), (ShopItemType.Coin, 200), (ShopItemType.Coin, 50), (ShopItemType.None, 0)));
            UILottery.SetDrawnLotteryItems(ServerHelper.GetHashtable("{\"lottery_prizes\":\"2,4,7,1,3\"}"));
            Command("send " + Menu + "FrontpagePanel ShowLottery");
            Command("frames 2");
            Assert.Equal("x500", Label(Lottery + "LotteryWheel/WheelHolder/IconHolders/Prize1/itemCountLabel"));
            Assert.Equal(StringHelper.Localize("FREE"), Label(DrawButton + "/Text"));
            int coins = CoinsGemsManager.GetCoins(), cards = CardLibrary.itemsTotal;

            Draw(1, "x500");                                            // prize 2: 500 coins
            Assert.Equal(coins + 500, CoinsGemsManager.GetCoins());
            Assert.False(Shown(DrawButton + "/Text"));                  // the price, and the time to the next free draw
            Assert.Equal("10", Label(DrawButton + "/Icon/Amount"));
            Assert.StartsWith(StringHelper.Localize("Next Free Draw:") + "3:59", Label(Lottery + "hoursText"));
            Assert.Equal(10, CoinsGemsManager.GetGems());

            Draw(3, "x1");                                              // prize 4: a card, for 10 gems
            Assert.Equal(0, CoinsGemsManager.GetGems());
            Assert.Equal(cards + 1, CardLibrary.itemsTotal);
            Assert.Equal(2, StopsAtLicense("PostLotteryDraw"));

            Command("click " + DrawButton);                             // no gems: the gem shop is offered
            Command("frames 5");
            Assert.Equal(StringHelper.Localize("More Higgs Bosons"), Label("UIConfirm/titleLabel"));
            Command("frames 600");                                      // it waits for the answer: no countdown closes it
            Assert.True(UIConfirm.instance.isShown);
            Command("send UIConfirm ConfirmYes");
            Command("frames 5");
            Assert.False(UILottery.instance.gameObject.activeSelf);
            Assert.Equal(UIShop.ShopType.Gems, UIShop.curShop);
            Assert.Equal(0, CoinsGemsManager.GetGems());
            Assert.Equal(2, StopsAtLicense("PostLotteryDraw"));
            Assert.Empty(Exceptions());
        }

        // The gift table and what was collected are asked for a registered player only; registering
        // (PostPlayer) stops at the key, so the player has no id and the calendar never opens.
        [Fact]
        public void TheLoginGiftsWaitForTheServersTableWhichNeedsTheLicenseKey()
        {
            ReachMainMenu();
            Command("send " + Menu + "FrontpagePanel ShowLoginGift");
            Command("frames 20");

            Assert.Equal("We demand internet!", Label("UIConfirm/titleLabel"));
            Assert.True(StopsAtLicense("PostPlayer") > 0);
            Assert.Equal(0, MyInfo.myID);
            Assert.False(LoginGiftDatabase.isReady);
            RetryUntilItGivesUp();
            Assert.False(UILoginGift.instance.gameObject.activeSelf);
            Assert.Empty(Exceptions());
        }

        // The gift table (the daily gift, a gift a day of the month, the in-a-row and recharge gifts) and what
        // was collected (every other day before today, the daily gift today), as the server's checked answers
        // give them. The calendar shows a slot a day: the gifts collected ticked, today's gift to collect, the
        // rest greyed. Collecting asks the server, whose confirmation stops at the key: nothing is granted.
        [Fact]
        public void TheCalendarShowsTheMonthsGiftsAndCollectingWaitsForTheServersConfirmation()
        {
            ReachMainMenuRegistered();
            var today = ServerManager.serverTime;
            // The rows: the daily gift, the 31 days' (day d: 10 d coins), the 7, 15, 30 days in a row and the 6 recharge tiers.
            LoginGiftDatabase.Read(Table(new[] { (ShopItemType.Gem, 5) }.Concat(Enumerable.Range(1, 31).Select(d => (ShopItemType.Coin, 10 * d)))
                .Concat(Enumerable.Repeat((ShopItemType.Gem, 20), 9)).ToArray()));
            string flags = string.Concat(Enumerable.Range(1, 31).Select(d => d < today.Day && d % 2 == 1 ? '1' : '0'));
            LoginGiftDatabase.SetLoginGiftCollected(ServerHelper.GetHashtable("{\"date_last_daily_collected\":\"" + today.ToString("yyyy-MM-dd HH:mm:ss")
                + "\",\"monthly_collected\":\"" + flags + "\",\"iap_total\":0,\"iap_collected\":\"000000\"}"));
            Command("send " + Menu + "FrontpagePanel ShowLoginGift");
            Command("frames 5");

            Assert.True(Shown(Menu + "LoginGift/Monthly"));             // the daily gift taken: the calendar's page
            int days = DateTime.DaysInMonth(today.Year, today.Month), collected = today.Day / 2;
            Assert.Equal(days + 3, Engine.FindPath(Calendar).transform.childCount);     // and three spacers
            for (int d = 1; d <= days; d++)
            {
                string slot = Calendar + "Day " + d.ToString("D2") + "/";
                Assert.Equal("x" + 10 * d, Label(slot + "amountLabel"));
                Assert.Equal(d <= collected, Shown(slot + "tickGO"));
                Assert.Equal(d == collected + 1, Shown(slot + "btnCollectGO"));
                Assert.Equal(d > collected + 1, Shown(slot + "btnGreyGO"));
                Assert.Equal(d == collected + 1 ? StringHelper.Localize("Today") : StringHelper.Localize("Day {0}", "" + d), Label(slot + "dayLabel"));
            }

            int coins = CoinsGemsManager.GetCoins();
            string todaySlot = Calendar + "Day " + (collected + 1).ToString("D2") + "/";
            Command("click " + todaySlot + "btnCollectGO");
            Command("frames 20");
            Assert.Equal(1, StopsAtLicense("PostLoginGiftReward"));     // unconfirmed: the game reports it taken
            Assert.Equal(StringHelper.Localize("The reward has already been collected."), Label("UIConfirm/subtitleLabel"));
            Assert.Equal(coins, CoinsGemsManager.GetCoins());
            Assert.Equal('0', LoginGiftDatabase.monthlyCollectedFlag[today.Day - 1]);
            Assert.True(Shown(todaySlot + "btnCollectGO"));
            Assert.False(Shown(todaySlot + "tickGO"));
            Assert.Empty(Exceptions());
        }
    }
}
