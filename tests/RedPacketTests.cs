/*
 * Tests the cash-pack features: the counted pack bar, the timed pack, and the packs paid for a
 * flower that reached its full level. Each test starts play with server settings, then drives the
 * game with send, wait and back commands. It checks the screen text, open popups, stats clicks and
 * the player record the server holds. Server refuse and no_answer commands simulate errors and
 * lost replies; setting them to {} or [] restores normal answers.
 */
using System;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

public class RedPacketTests : GameTest {
    /// <summary>
    /// Screen-line prefixes of the counted pack label and the timed pack label; tests append the
    /// value they expect.
    /// </summary>
    const string Bar = "CashPacksBar/cashNumberLabel: ";
    const string Timed = "TimrCashPackBar/timeCashNumberLabel: ";

    /// <summary>The first flower of a kind brings one cash pack.</summary>
    void Plant() {
        Run("send ShopButton");
        Run("send PlantButton(Clone)#0 Buy");
        // The one-second wait gives the planting time to reach the pack bar before the next check.
        Run("wait 1");
    }

    /// <summary>The first flower bought and upgraded to its full level (50).</summary>
    void FullFlower() {
        // A very large sunshine grant makes sure no purchase in the loop fails for lack of
        // sunshine.
        Run("send TestDataSimulation changebubbles 1000000000000");
        Run("send ShopButton");
        // The first Buy plants the flower and each of the other 49 raises its level, giving Lv.50.
        for (int i = 0; i < 50; i++) Run("send PlantButton(Clone)#0 Buy");
    }

    /// <summary>
    /// Only the leading digit run after the label is parsed, which suits the small amounts these
    /// tests read.
    /// </summary>
    double Sunshine() => double.Parse(Regex.Match(Run("screen"), @"BubbleBar/label: (\d+)").Groups[1].Value);

    [Fact]
    public void CashPackBarClaimsAPackAfterTheVideoAndWithoutPacksOnlyLogs() {
        // The ad_slots setting makes claiming a pack play a video, which is why ad_views is 1 at
        // the end.
        StartPlaying("hide_novice=1", "red_bag_alert=0", "ad_slots={\"get_bonus\":\"video\"}");
        Assert.Contains(Bar + "种新花\\n领红包", Run("screen"));
        // With no pack to claim, the button opens nothing; it only logs a click and leaves
        // bonus_id at 0.
        Run("send CashPacksBar ShowCashRewardPopup");
        Assert.Empty(Popups());
        Assert.Contains("index,hongbao,200", StatEvents("/click"));
        Assert.Equal(0, (int)Player()["bonus_id"]);

        Plant();
        Assert.Contains(Bar + "x1", Run("screen"));
        Run("send CashPacksBar ShowCashRewardPopup");
        Run("wait 1");
        string screen = Run("screen");
        // With red_bag_alert=0 the popup opens already paid, showing a balance of 0.3 and the bar
        // back at its empty label.
        Assert.Equal(new[] { "NewRewardCashPopup" }, Popups());
        Assert.Contains("totalCashLabels: 余额：0.3元", screen);
        Assert.Contains(Bar + "种新花\\n领红包", screen);
        JObject p = Player();
        Assert.Equal(0.3, (double)p["money"]);
        Assert.Equal(0, (int)p["cash_number"]);
        Assert.Equal(1, (int)p["ad_views"]);
    }

    [Fact]
    public void NewRewardPopupOpensThePacketAndDoublesCashThroughTheVideo() {
        // With red_bag_alert=1 the popup first shows the closed packet, so no balance line is on
        // screen until it is opened.
        StartPlaying("hide_novice=1", "red_bag_alert=1");
        Plant();
        Run("send CashPacksBar ShowCashRewardPopup");
        Assert.Equal(new[] { "NewRewardCashPopup" }, Popups());
        Assert.DoesNotContain("余额", Run("screen"));

        // Opening pays 0.3 and uses up the one pack.
        Run("send NewRewardCashPopup OpenRedCash");
        Assert.Contains("totalCashLabels: 余额：0.3元", Run("screen"));
        Assert.Equal(0, (int)Player()["cash_number"]);

        // The x2 video pays another 0.3, which brings money to 0.6; the wait lets the shown
        // message arrive.
        Assert.Contains("[shown] +0.3元", Run("send NewRewardCashPopup CollectX2") + Run("wait 1"));
        Run("wait 1");
        Assert.Empty(Popups());
        Assert.Contains("BubbleBar/cashLabel: 0.6元", Run("screen"));
        Assert.Equal(0.6, (double)Player()["money"]);
    }

    [Fact]
    public void UnopenedPacketClosesByTheBackKeyAndASunshineRewardShowsNoCash() {
        // sunshine_every=2 with red_bag_alert=2 makes the second packet opened pay sunshine; the
        // timed pack is opened first so that the counted pack below is that second one.
        StartPlaying("hide_novice=1", "red_bag_alert=2", "sunshine_every=2", "countdown_bonus={\"init\":[1,60],\"normal\":90}");
        Run("send TimrCashPackBar ShowCashRewardPopup");
        Run("send NewRewardCashPopup OpenRedCash");
        Run("send NewRewardCashPopup CloseButton");
        Plant();
        Run("send CashPacksBar ShowCashRewardPopup");
        // The back key closes the unopened packet without paying, logs a close click and keeps
        // cash_number at 1.
        Assert.DoesNotContain("[shown]", Run("back"));
        Assert.Empty(Popups());
        Assert.Contains("hongbao,close,200", StatEvents("/click"));
        Assert.Equal(1, (int)Player()["cash_number"]);

        Run("send CashPacksBar ShowCashRewardPopup");
        Run("send NewRewardCashPopup OpenRedCash");
        string screen = Run("screen");
        // This second packet pays 300 sunshine instead of cash, so no balance line appears.
        Assert.Contains("labels: 恭喜获得300阳光奖励", screen);
        Assert.DoesNotContain("余额", screen);
        double before = Sunshine();
        Assert.Contains("[shown] +300", Run("send NewRewardCashPopup CloseButton"));
        // The range leaves room for a few units gained between the two reads, beyond the 300 paid
        // on close.
        Assert.InRange(Sunshine() - before, 300, 305);
        Assert.Empty(Popups());
    }

    [Fact]
    public void TimedPacketCountsDownPaysAndStartsTheNextCountdown() {
        // The init pair in countdown_bonus makes the timed pack ready at the first start.
        StartPlaying("hide_novice=1", "red_bag_alert=0", "countdown_bonus={\"init\":[1,60],\"normal\":90}");
        Assert.Contains(Timed + "可领取", Run("screen"));

        Run("send TimrCashPackBar ShowCashRewardPopup");
        string screen = Run("screen");
        Assert.Contains("totalCashLabels: 余额：0.3元", screen);
        // After the claim the next countdown is shown in the fifty-second range.
        Assert.Matches(Timed + @"00:5\d", screen);
        Assert.Equal(0.3, (double)Player()["money"]);
    }

    [Fact]
    public void TimedCountdownSurvivesARestartAndStartsOverOnANewDay() {
        string[] settings = { "hide_novice=1", "red_bag_alert=0", "countdown_bonus={\"init\":[1,60],\"normal\":90}" };
        StartPlaying(settings);
        Run("send TimrCashPackBar ShowCashRewardPopup");
        // The second StartGame restarts with the same settings, and the countdown must still be
        // running.
        StartGame(settings);
        Assert.Matches(Timed + @"00:5\d", Run("screen"));

        // The phone's clock has passed midnight since that countdown was set.
        QuitAndSetSavedStrings(("saveTime", DateTime.Now.AddDays(-1).ToBinary().ToString()));
        StartGame(settings);
        Run("wait 1");
        Assert.Contains(Timed + "可领取", Run("screen"));
    }

    [Fact]
    public void FullFlowerCountsDownAndItsVideoHarvestPaysAndCountsAgain() {
        // flower_full_time_range=[0,1] lets the full flower's countdown end within the 1.5 s wait.
        StartPlaying("hide_novice=1", "flower_full_time_range=[0,1]");
        FullFlower();
        Run("wait 1.5");
        Assert.Contains("flowers: Place0_0 向日葵 Lv.50 HarvestButton\n", Run("screen"));
        // While the full-flower request is refused, the message is shown and the flower keeps its
        // harvest button with nothing recorded.
        Run("server refuse {\"/member/flower/full\":\"系统繁忙\"}");
        Assert.Contains("[shown] 系统繁忙", Run("send Place0_0/redEnvelope ShowADgetredCash") + Run("wait 1"));
        Assert.Equal(0, (int)Player()["full_flowers"]);
        Assert.Contains("Lv.50 HarvestButton\n", Run("screen"));

        Run("server refuse {}");
        Run("send Place0_0/redEnvelope ShowADgetredCash");
        string screen = Run("screen");
        // A paid harvest starts the next countdown, shown just under an hour, and adds a pack to
        // the one from planting, giving x2.
        Assert.Contains("Lv.50 TimerButton\n", screen);
        Assert.Contains("redEnvelope/TimerButton/bubble/time: 59:5", screen);
        Assert.Contains(Bar + "x2", screen);
        JObject p = Player();
        Assert.Equal(1, (int)p["full_flowers"]);
        Assert.Equal(2, (int)p["cash_number"]);
    }

    [Fact]
    public void ReturningPlayerCollectsTheWaitingFullFlowersThroughTheVideo() {
        string[] settings = { "hide_novice=1", "flower_full_time_range=[0,1]" };
        StartPlaying(settings);
        FullFlower();
        Run("wait 1.5");
        // Restarting after the countdown ended shows the waiting full flower in the offline popup.
        StartGame(settings);
        Run("wait 1");
        Assert.Equal(new[] { "OfflineRedPacetPopup" }, Popups());
        Assert.Contains("OfflineRedPacetPopup/popup/lables: x1", Run("screen"));

        Run("send OfflineRedPacetPopup Collectx2");
        Run("wait 1");
        Assert.Empty(Popups());
        Assert.Equal(1, (int)Player()["full_flowers"]);
        // The flower's next countdown (an hour) runs, so nothing waits at the next start.
        StartGame(settings);
        Run("wait 1");
        Assert.Empty(Popups());
    }

    [Fact]
    public void RefusedOrUnansweredBonusLeavesThePack() {
        StartPlaying("hide_novice=1", "red_bag_alert=0");
        Plant();
        Run("server refuse {\"/app/bonus\":\"系统繁忙\"}");
        // A refused bonus shows the server's message and opens no popup.
        Assert.Contains("[shown] 系统繁忙", Run("send CashPacksBar ShowCashRewardPopup"));
        Assert.Empty(Popups());

        Run("server refuse {}");
        // With no answer from /app/bonus the pack must stay on the bar and no money is paid.
        Run("server no_answer [\"/app/bonus\"]");
        Run("send CashPacksBar ShowCashRewardPopup");
        Run("wait 0.5");
        Assert.Empty(Popups());
        Assert.Contains(Bar + "x1", Run("screen"));
        JObject p = Player();
        Assert.Equal(1, (int)p["cash_number"]);
        Assert.Equal(0.0, (double)p["money"]);
    }

    [Fact]
    public void UnansweredAdAfterAPaidPackLeavesTheNextPackANewNonce() {
        StartPlaying("hide_novice=1", "red_bag_alert=0", "ad_slots={\"get_bonus\":\"video\"}");
        // The extra sunshine pays for the second flower, whose first planting adds a second pack.
        Run("send TestDataSimulation changebubbles 1000");
        Plant();
        Run("send PlantButton(Clone)#1 Buy");
        // The first claim's /app/ad call gets no answer; the second claim is answered normally.
        Run("server no_answer [\"/app/ad\"]");
        Run("send CashPacksBar ShowCashRewardPopup");
        Run("wait 1");
        Run("server no_answer []");
        Run("send CashPacksBar ShowCashRewardPopup");
        Run("wait 1");
        JObject p = Player();
        // Both claims reached the server, and the second got a new nonce rather than reusing the
        // first.
        Assert.Equal(2, (int)p["bonus_id"]);
        Assert.Equal(2, (int)p["bonus_nonce"]);
    }

    [Fact]
    public void HiddenCashShowsTheCollectButtonsOfAnX2Packet() {
        // hide_modules.cash=1 replaces the x2 collect option of an opened packet with plain
        // collect buttons.
        StartPlaying("hide_novice=1", "red_bag_alert=1", "hide_modules.cash=1");
        Plant();
        Run("send CashPacksBar ShowCashRewardPopup");
        Run("send NewRewardCashPopup OpenRedCash");
        string screen = Run("screen");
        Assert.Contains("NewRewardCashPopup/popup/collect_0 [button]", screen);
        Assert.DoesNotContain("collectx2", screen);
    }

    [Fact]
    public void RefusedOpeningOrUnansweredX2LeavesThePopupAsItWas() {
        StartPlaying("hide_novice=1", "red_bag_alert=1");
        Plant();
        Run("send CashPacksBar ShowCashRewardPopup");
        Run("server refuse {\"/app/bonus_ad\":\"系统繁忙\"}");
        // A refused opening keeps the popup open and, after the wait, the pack still counted.
        Assert.Contains("[shown] 系统繁忙", Run("send NewRewardCashPopup OpenRedCash"));
        Assert.Equal(new[] { "NewRewardCashPopup" }, Popups());
        Run("wait 1.5");
        Assert.Equal(1, (int)Player()["cash_number"]);

        Run("server refuse {}");
        Run("send NewRewardCashPopup OpenRedCash");
        // An unanswered x2 request keeps the popup open with the first 0.3 paid and nothing
        // doubled.
        Run("server no_answer [\"/app/x2bonus\"]");
        Run("send NewRewardCashPopup CollectX2");
        Run("wait 1");
        Assert.Equal(new[] { "NewRewardCashPopup" }, Popups());
        Assert.Contains("totalCashLabels: 余额：0.3元", Run("screen"));
        Assert.Equal(0.3, (double)Player()["money"]);
    }
}
