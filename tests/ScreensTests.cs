/*
 * Tests the screens around play: the consent popups, the step-by-step guide, page-view and click
 * stats, the exit popup, camera fitting and the device fields sent to the server. Each test starts
 * the game through the GameTest helpers and reads the screen text, open popups, stats lines or the
 * player record. Guide() picks out the one guide line; Stats() reads the events the stats server
 * received, one JSON object per line.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class ScreensTests : GameTest {
    /// <summary>
    /// First throws if the screen has no guide line, so a missing guide fails the test.
    /// </summary>
    string Guide() => Run("screen").Split('\n').First(l => l.StartsWith("guide: "));

    JObject[] Stats() => Run("server stats").Split('\n', System.StringSplitOptions.RemoveEmptyEntries).Select(JObject.Parse).ToArray();

    [Fact]
    public void RefusedConsentLogsTheRefusalAndAsksAgainUntilAllIsGranted() {
        StartGame();
        // Only imei and gps are granted, so storage is logged as refused when the player agrees.
        Run("device permissions imei,gps");
        Run("send AuthorizePopupIndex PrivacyButton");
        Assert.Contains("PrivacyPopup", Popups());
        Run("send PrivacyPopup CloseButton");
        Run("send AuthorizePopupIndex ServicetButton");
        Assert.Contains("ServicetPopup", Popups());
        Run("send ServicetPopup CloseButton");
        Run("send AuthorizePopupIndex AuthorizeButton");
        Run("wait 1.5");

        // Agreeing closes the popup even with a permission refused; reopening it shows the
        // authorize button again.
        Assert.Empty(Popups());
        string[] clicks = StatEvents("/click");
        Assert.Contains("storage,refuse,200", clicks);
        Assert.Contains("gps,ok,200", clicks);
        Assert.Contains("private,back,200", clicks);
        Assert.Contains("agreement,back,200", clicks);
        Run("send AuthorizePopup Show");
        Assert.Contains("authorizeButton [button]", Run("screen"));

        // Once every permission is granted, the reopened popup shows the OK button in place of the
        // authorize button.
        Run("device permissions all");
        Run("send authorizeButton");
        Run("wait 1.5");
        Run("send AuthorizePopup Show");
        string screen = Run("screen");
        Assert.Contains("authorizeButtonOK [button]", screen);
        Assert.DoesNotContain("authorizeButton [button]", screen);
    }

    [Fact]
    public void GuideMovesFromStepToStepAsThePlayerDoesWhatEachAsks() {
        StartPlaying("free_speed_ab=1");
        Run("send TestDataSimulation changebubbles 100000");
        Run("send ShopButton");
        Run("send PlantButton(Clone)#0 Buy");
        // Each assert below follows one action the current step asks for, and the hand effect
        // index moves with it.
        Assert.Equal("guide: step 0, hands: clickEffct_0", Guide());

        Run("send QuickUpgradeGetSunshine QuickUpGetSun");
        Assert.Equal("guide: step 1, hands: clickEffct_1", Guide());
        Run("send CashPacksBar ShowCashRewardPopup");
        Assert.Equal("guide: step 2, hands: clickEffct_2", Guide());
        Run("send TopBar LevelUp");
        Run("send LevelUpPopup CloseWindow");
        // The waits give the level-up and planting animations time to finish before the guide
        // moves on.
        Run("wait 3.5");
        Assert.Equal("guide: step 3, hands: clickEffct_3", Guide());
        Run("send ShopButton");
        Assert.Equal("guide: step 4, hands: clickEffct_4", Guide());
        Run("send PlantButton(Clone)#1 Buy");
        Assert.Equal("guide: step 5, hands: clickEffct_5", Guide());
        Run("send Place0_1 OnMouseDown");
        Run("send Place0_1 OnMouseUp");
        Assert.StartsWith("guide: step 6", Guide());
        Run("wait 3.5");
        // Setting sunshine to zero leads to step 7, after which the guide shows as not novice.
        Run("send TestDataSimulation changebubbles 0");
        Run("wait 1.5");
        Assert.Equal("guide: step 7 (not novice), hands: clickEffct_6", Guide());
        Run("send GoldEffectPopup Show");
        Run("send GoldEffectPopup Collect");
        Assert.Equal("guide: step 8 (not novice), hands: clickEffct_8", Guide());
        Run("send FreeBoostersActivator2 clickGetSpeedGold");
        // The last step shows no hand.
        Assert.Equal("guide: step 9 (not novice), hands: ", Guide());

        string[] views = StatEvents("/pv");
        // Every step the player passed logs its page view.
        foreach (string page in new[] { "click_hongbao", "click_level", "click_shop", "click_plant", "click_land", "unlock_allfunction", "click_sundouble", "get_speeddouble" })
            Assert.Contains(page + ",,", views);
    }

    [Fact]
    public void GuideEndedAtTheFlowerStepStaysEndedAfterARestart() {
        StartPlaying("free_speed_ab=1", "flower_full_lv_ab=2");
        Run("send TestDataSimulation changebubbles 100000");
        Run("send ShopButton");
        Run("send PlantButton(Clone)#0 Buy");
        Run("send QuickUpgradeGetSunshine QuickUpGetSun");
        Run("send CashPacksBar ShowCashRewardPopup");
        Run("send TopBar LevelUp");
        Run("send LevelUpPopup CloseWindow");
        Run("wait 3.5");
        Run("send ShopButton");
        Run("send PlantButton(Clone)#1 Buy");
        Run("send Place0_1 OnMouseDown");
        Run("send Place0_1 OnMouseUp");
        // This sequence ends at the flower step; the restart must not bring back an earlier step.
        Run("wait 3.5");
        StartGame("free_speed_ab=1", "flower_full_lv_ab=2");
        Assert.Equal("guide: step 9 (not novice), hands: ", Guide());
    }

    [Fact]
    public void GuideStepSurvivesARestart() {
        StartPlaying();
        Run("send QuickUpgradeGetSunshine QuickUpGetSun");
        StartGame();
        Assert.Equal("guide: step 1, hands: clickEffct_1", Guide());
    }

    [Fact]
    public void HiddenGuideEndsAtOnceAndOpeningTheShopBringsThePlantingTip() {
        // hide_novice=1 ends the guide at once at its last step.
        StartPlaying("hide_novice=1");
        Assert.Equal("guide: step 9 (not novice), hands: ", Guide());

        Run("send TestDataSimulation changebubbles 1000");
        Run("send ShopButton");
        Run("wait 1");
        // Opening the shop with enough sunshine still brings the planting hint and logs its page
        // view.
        Assert.Contains("clickEffct_12", Guide());
        Assert.Contains("guide_plant,,", StatEvents("/pv"));
    }

    [Fact]
    public void PageViewAndClickReachTheStatsServerSignedWithTheirFields() {
        StartPlaying();
        Run("send MapPopup Show");
        Run("send MapPopup CloseButton");

        JObject[] stats = Stats();
        Assert.Contains(stats, e => (string)e["path"] == "/ping/flower/pv" && (string)e["param"]["path"] == "map");
        // Single throws unless exactly one map event has slot_id close; that event is the click.
        JObject close = stats.Single(e => (string)e["param"]["path"] == "map" && (string)e["param"]["slot_id"] == "close");
        Assert.Equal("/ping/flower/click", (string)close["path"]);
        // A fresh player reports level 1 and no flowers, and the click carries the player's uid.
        Assert.Equal("1", (string)close["param"]["level"]);
        Assert.Equal("0", (string)close["param"]["flower"]);
        Assert.Equal((string)Player()["uid"], (string)close["param"]["uid"]);
        // The signature is 32 lowercase hex characters.
        Assert.Matches("^[0-9a-f]{32}$", (string)close["param"]["sig"]);
    }

    [Fact]
    public void BackKeyOpensAndClosesTheExitPopupAndExitSavesAndQuits() {
        StartPlaying();
        // The back key toggles the exit popup: the first press opens it and the second closes it.
        Run("back");
        Assert.Equal(new[] { "ExitPopup" }, Popups());
        Run("back");
        Assert.Empty(Popups());

        Run("send TestDataSimulation changeLevel 7");
        Run("back");
        // Exit saves before quitting, so level 7 is read back at the next start.
        Run("send ExitPopup Exit");
        StartGame();
        Assert.Contains("TopBar/levelLabel: 7", Run("screen"));
    }

    [Fact]
    public void NarrowScreenWidensTheCameraAndFeedbackOpensItsPage() {
        // A 1080x2340 screen is narrower for its height, and the camera size is widened to 9.75 to
        // fit.
        Device.Add("screen=1080x2340");
        StartPlaying();

        Assert.Contains("camera: size 9.75, top bar at -60", Run("screen"));
        Run("send FeedBackPopup Show");
        Assert.Contains("[page] https://support.qq.com/product/137971?nickname=" + Player()["uid"], Run("send FeedBackPopup FeedBackButton"));
    }

    [Fact]
    public void DebugFieldSetsTheLevelAndANonNumberLeavesTheGameGoing() {
        StartPlaying();
        // A level that is not a number leaves the level at 1 and the game running.
        Run("send TestDataSimulation changeLevel 十");
        Assert.Contains("TopBar/levelLabel: 1", Run("screen"));

        Run("send TestDataSimulation changeLevel 6");
        Assert.Contains("TopBar/levelLabel: 6", Run("screen"));
    }

    [Fact]
    public void DeviceAnswersGoWithEveryRequestWithUuidFallbacksAndNoPlus() {
        // imei and oaid are empty strings, and the rom and channel contain plus signs.
        Device.AddRange(new[] { "imei=\"\"", "oaid=\"\"", "rom=EMUI+10.1", "channel=hw+store" });
        StartGame();

        JObject p = (JObject)Stats()[0]["param"];
        // Empty imei and oaid fall back to the uuid in every event, and plus signs are dropped
        // from rom_version and sc.
        Assert.Equal((string)p["uuid"], (string)p["imei"]);
        Assert.Equal((string)p["uuid"], (string)p["oaid"]);
        Assert.Equal("860000000000002", (string)p["imei_sub"]);
        Assert.Equal("EMUI10.1", (string)p["rom_version"]);
        Assert.Equal("hwstore", (string)p["sc"]);
        Assert.Equal("39.9042", (string)p["latitude"]);
    }
}
