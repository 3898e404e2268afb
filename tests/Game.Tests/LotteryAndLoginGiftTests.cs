using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The lottery and the login gifts (issue 21). Both screens show only what the server gave: the prize
    // wheel (LotteryDatabase, the pre-drawn prizes) and the gift table with what was collected
    // (LoginGiftDatabase). Those answers are checked with checksums made with ServerHelper's `License` key,
    // which is not shipped, so the tables never come: each path ends at the game's "need internet" dialog,
    // its retry ending on "Please try again later." The draws, the free draw's four hours, the 10 gems and
    // the collections lie behind that end.
    public class LotteryAndLoginGiftTests : GameTest
    {
        static string Label(string path) { return Engine.FindPath(path).GetComponent<UILabel>().text; }

        // The retry: the game asks again and waits for the tables, then gives up.
        static void RetryUntilItGivesUp()
        {
            Command("send UIConfirm ConfirmYes");
            Assert.True(RunUntil(() => Engine.FindPath("UIConfirm").activeSelf && Label("UIConfirm/titleLabel") == "Failed"), "the retry never ended");
            Assert.Equal("Please try again later.", Label("UIConfirm/subtitleLabel"));
        }

        // The prize table is asked for (its checksum first, then the table), but an answer can't be
        // checked without the key: no prizes, so the wheel never opens.
        [Fact]
        public void TheLotteryWaitsForTheServersPrizesWhichNeedTheLicenseKey()
        {
            ReachMainMenu();
            Command("send UIMenu/Camera/AnchorCenter/FrontpagePanel ShowLottery");
            Command("frames 20");

            Assert.Equal("We demand internet!", Label("UIConfirm/titleLabel"));
            Assert.Contains(GameServerStandIn.requests, r => r.Contains("getlotterydatabase"));
            Assert.Equal(0, LotteryDatabase.itemsTotal);
            RetryUntilItGivesUp();
            Assert.False(UILottery.instance.gameObject.activeSelf);
            Assert.Equal(10, CoinsGemsManager.GetGems());
            Assert.Empty(Exceptions());
        }

        // The gift table and what was collected are asked for a registered player only; registering
        // (PostPlayer) stops at the key, so the player has no id and the calendar never opens.
        [Fact]
        public void TheLoginGiftsWaitForTheServersTableWhichNeedsTheLicenseKey()
        {
            ReachMainMenu();
            Command("send UIMenu/Camera/AnchorCenter/FrontpagePanel ShowLoginGift");
            Command("frames 20");

            Assert.Equal("We demand internet!", Label("UIConfirm/titleLabel"));
            Assert.Contains(Engine.Log, l => l.Contains("ServerHelper.get_licenseKey") && l.Contains("ServerManager.PostPlayer"));
            Assert.Equal(0, MyInfo.myID);
            Assert.False(LoginGiftDatabase.isReady);
            RetryUntilItGivesUp();
            Assert.False(UILoginGift.instance.gameObject.activeSelf);
            Assert.Empty(Exceptions());
        }
    }
}
