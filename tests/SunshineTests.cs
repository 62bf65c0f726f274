/*
 * Tests sunshine play: buying and moving flowers, the quick upgrade, levelling up, the sunshine x2
 * effect and the free booster's timing. Each test starts play through GameTest. Sunshine set with
 * changebubbles puts the game in a known state, and each test then checks the screen text, the
 * player record kept by the server and the stats clicks. Tests that restart with StartGame or
 * QuitAndSetSavedStrings check which timers and placements are saved.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class SunshineTests : GameTest {
    // Plays with the shop's first flower (向日葵, 30 sunshine) planted on Place0_0.
    void PlantFirstFlower(params string[] serverSettings) {
        StartPlaying(serverSettings);
        Plant(0);
    }

    void Plant(int row) {
        Run("send ShopButton");
        Run("send PlantButton(Clone)#" + row + " Buy");
        // HideDeep slides the shop away so the next command acts on the playing field.
        Run("send PlantListSection HideDeep");
    }

    // Plays a level up with the second flower (雏菊) planted.
    void LevelUpWithSecondFlower() {
        StartPlaying();
        Run("send TestDataSimulation changebubbles 1000");
        Plant(1);
        // The extra sunshine pays for the second flower, and that planting makes LevelUp
        // available.
        Run("send TopBar LevelUp");
    }

    JToken Record(string field) => Player()[field];

    [Fact]
    public void ShopBuysAFlowerOntoAFreePlaceAndItsFirstPlantingBringsACashPack() {
        StartPlaying();
        Assert.Contains("badges: ShopButton/badge", Run("screen"));
        Run("send ShopButton");
        Assert.Contains("PlantButton(Clone)#0/buyButton/label: 30", Run("screen"));
        Run("send PlantButton(Clone)#0 Buy");
        string screen = Run("screen");

        Assert.Contains("flowers: Place0_0 向日葵 Lv.1", screen);
        // The label reads seventy-something after the 30-sunshine flower is paid for.
        Assert.Matches(@"BubbleBar/label: 7\d\n", screen);
        Assert.DoesNotContain("ShopButton/badge", screen);
        Assert.Contains("CashPacksBar/cashNumberLabel: x1", screen);
        // The record holds the index of each planted flower; shop row 0 is index 0.
        Assert.Equal(new[] { 0 }, Record("flowers").Select(f => (int)f));
        Assert.Equal(1, (int)Record("cash_number"));
        Assert.Contains("shop,,", StatEvents("/pv"));

        Run("send TestDataSimulation changebubbles 1000000000000");
        // 10^12 sunshine is shown in short form as 1.00T.
        Assert.Contains("BubbleBar/label: 1.00T", Run("screen"));
    }

    [Fact]
    public void ShopReopenedWhileSlidingAwayStaysOpenAndHighlightScrollsItsRowToTheTop() {
        StartPlaying();
        Run("send ShopButton");
        Run("send PlantListSection HideDeep");
        // Reopening the shop while it slides away keeps it open, and the close click is still
        // logged.
        Run("send ShopButton");
        Run("wait 1");
        Assert.Contains("PlantButton(Clone)#0/nameLabel: 向日葵", Run("screen"));
        Assert.Contains("shop,close,200", StatEvents("/click"));

        Run("send PlantListSection Highlight 4");
        string screen = Run("screen");
        // Highlighting row 4 scrolls it to the top, so row 3 is off screen.
        Assert.DoesNotContain("PlantButton(Clone)#3/", screen);
        Assert.Contains("PlantButton(Clone)#4/nameLabel: 百合", screen);
    }

    [Fact]
    public void QuickUpgradeUpgradesTheFlowerWithTheBestPricePerValueAndTellsTheServer() {
        StartPlaying();
        Run("send TestDataSimulation changebubbles 1000");
        Run("send ShopButton");
        Run("send PlantButton(Clone)#0 Buy");
        Run("send PlantButton(Clone)#1 Buy");
        Run("send PlantListSection HideDeep");
        Run("wait 1");
        Run("send QuickUpgradeGetSunshine QuickUpGetSun");
        string screen = Run("screen");

        // Of the two flowers, the first one gets the upgrade, and the next quick-upgrade price
        // becomes 36.
        Assert.Contains("flowers: Place0_0 向日葵 Lv.2, Place0_1 雏菊 Lv.1", screen);
        Assert.Contains("QuickUpgradeGetSunshine/needUpSunshine: 36", screen);
        Assert.DoesNotContain("RewardGoldPopup", Popups());
        Assert.Equal(1, (int)Record("quick_cnt"));
        Assert.Contains("index,quickup,200", StatEvents("/click"));
    }

    [Fact]
    public void QuickUpgradeWithNoFlowerPointsToTheShopAndShortOfSunshineOffersTheRewardPopup() {
        StartPlaying("hide_novice=1", "free_speed_ab=1");
        // With no flower to upgrade, a message is shown; the 3.2 s wait gives it time to arrive.
        Assert.Contains("[shown] 暂无可升级的植物", Run("send QuickUpgradeGetSunshine QuickUpGetSun") + Run("wait 3.2"));
        Assert.Empty(Popups());

        Plant(0);
        // Ten sunshine is too little for the upgrade, so pressing opens the reward popup and the
        // flower stays at Lv.1.
        Run("send TestDataSimulation changebubbles 10");
        Run("wait 1.2");
        Assert.Matches(@"QuickUpgradeGetSunshine/press: 下次升级进度[34]\d", Run("screen"));
        Run("send QuickUpgradeGetSunshine QuickUpGetSun");

        string screen = Run("screen");
        Assert.Contains("popups: RewardGoldPopup\n", screen);
        Assert.Contains("恭喜获得300阳光奖励", screen);
        Assert.Contains("flowers: Place0_0 向日葵 Lv.1\n", screen);
    }

    [Fact]
    public void QuickUpgradeVideoPaysTwicePlusATenthTheAveragePriceWhenItBeatsTheSunshineTime() {
        // quick_level_button=2 and sun.shine_lack=1 make the press play a video that pays
        // sunshine, with no popup.
        PlantFirstFlower("quick_level_button=2", "sun.shine_lack=1");
        Run("send TestDataSimulation changebubbles 10");
        Run("wait 1.2");
        string shown = Run("send QuickUpgradeGetSunshine QuickUpGetSun");

        Assert.Contains("[shown] +73", shown);
        Assert.Empty(Popups());
        Assert.Equal(1, (int)Record("ad_views"));
    }

    [Fact]
    public void FullLevelProgressRaisesTheLevelAndCollectingTellsTheServer() {
        LevelUpWithSecondFlower();
        string screen = Run("screen");
        Assert.Contains("LevelUpPopup", Popups());
        Assert.Contains("LevelUpPopup/popup/labels: 恭喜获得奖励600阳光", screen);
        Assert.Contains("TopBar/levelLabel: 2", screen);

        // Collect pays the 600 shown and keeps the record at level 2.
        Assert.Contains("[shown] +600", Run("send LevelUpPopup Collect"));
        Assert.Empty(Popups());
        Assert.Equal(2, (int)Record("level"));
    }

    [Fact]
    public void LevelFiveCollectPlaysTheAdTheServerAsksFor() {
        // At level 5 the server's ad slot for levels makes Collect play a video; the ad_views
        // record confirms it.
        StartPlaying("ad_slots={\"level\":\"video\"}");
        Run("send TestDataSimulation changeLevel 4");
        Run("send TestDataSimulation changebubbles 100000");
        Plant(2);
        Run("send TopBar LevelUp");
        Assert.Contains("[toast] OnAdShown", Run("send LevelUpPopup Collect") + Run("wait 0.5"));

        Assert.Equal(5, (int)Record("level"));
        Assert.Equal(1, (int)Record("ad_views"));
    }

    [Fact]
    public void LevelUpX2PlaysAVideoAndPaysThreeTimes() {
        LevelUpWithSecondFlower();

        // The x2 collect plays a video and pays three times the 600.
        Assert.Contains("[shown] +1800", Run("send LevelUpPopup Collectx2") + Run("wait 0.3"));
        Assert.Empty(Popups());
        Assert.Equal(1, (int)Record("ad_views"));
    }

    [Fact]
    public void SunshineX2IsFreeOnceThenAVideoThatMovesTheBonusProgressToACashPack() {
        // sun.duration=60 sets each x2 period to a minute; sun.bonus_frequency=2 makes every
        // second paid x2 add a cash pack.
        StartPlaying("sun.duration=60", "sun.bonus_frequency=2");
        Run("send GoldEffectPopup Show");
        Assert.Contains("GoldEffectPopup/popup/progressTitleText: 0/2", Run("screen"));
        // The first collect is free and starts a countdown just under a minute without counting
        // toward the bonus.
        Run("send GoldEffectPopup Collect");
        Assert.Matches(@"FreeBoostersActivator1/lableBG/label: 00:00:5\d", Run("screen"));
        Assert.Equal(0, (int)Record("sun_bonus_cnt"));

        Run("send GoldEffectPopup Show");
        Assert.Contains("[toast] OnAdShown", Run("send GoldEffectPopup Collect"));
        string screen = Run("screen");
        // The video collect adds a minute to the running countdown and moves progress to 1/2.
        Assert.Matches(@"GoldEffectPopup/popup/timeText: 00:01:5\d", screen);
        Assert.Contains("GoldEffectPopup/popup/progressTitleText: 1/2", screen);
        Assert.Equal(1, (int)Record("sun_bonus_cnt"));

        Run("send GoldEffectPopup CloseButton");
        Run("send GoldEffectPopup Show");
        Assert.Contains("GoldEffectPopup/popup/progressTitleText: 1/2", Run("screen"));
        // Reaching 2/2 resets progress to 0/2 and adds a cash pack.
        Run("send GoldEffectPopup Collect");
        Assert.Contains("GoldEffectPopup/popup/progressTitleText: 0/2", Run("screen"));
        Assert.Equal(1, (int)Record("cash_number"));
        Assert.Contains("sun_double,video,200", StatEvents("/click"));
    }

    [Fact]
    public void FreeBoosterRunsThenCoolsAcrossARestartThenIsReady() {
        // A one-second boost followed by a six-second cooling.
        string conf = "speed_conf={\"speed_time\":1,\"colling_time\":6}";
        StartPlaying(conf);
        Run("send FreeBoostersActivator2 clickGetSpeedGold");
        Assert.DoesNotContain("FreeBoostersActivator2/lableBG/label", Run("screen"));
        Run("wait 1");
        Assert.Matches(@"FreeBoostersActivator2/lableBG/label: 00:00:0[3-5]", Run("screen"));
        // Pressing during the cooling only shows a message.
        Assert.Contains("[shown] 倒计时结束后可以继续免费加速", Run("send FreeBoostersActivator2 clickGetSpeedGold"));

        StartGame(conf);
        Assert.Matches(@"FreeBoostersActivator2/lableBG/label: 00:00:0[1-4]", Run("screen"));
        Run("wait 4");
        Assert.Contains("FreeBoostersActivator2/lableBG/label: 免费加速", Run("screen"));

        // The boost ended 70 s before this start: 30 s of a 100 s cooling are left.
        QuitAndSetSavedStrings(("2SpeedGoldStates", "stateOfAccelerate"), ("2BoosterExpiry", DateTime.UtcNow.AddSeconds(-70).ToBinary().ToString()));
        StartGame("speed_conf={\"speed_time\":1,\"colling_time\":100}");
        // The boost ended 70 s before this start, so about 30 s of the 100 s cooling is left; the
        // pattern allows either side of 30.
        Assert.Matches(@"FreeBoostersActivator2/lableBG/label: 00:00:[23]\d", Run("screen"));
    }

    [Fact]
    public void FreeSunshineX2ComesBackAtTheDaysResetTime() {
        StartPlaying();
        Run("send GoldEffectPopup Collect");
        Run("send GoldEffectPopup Collect");
        Assert.Equal(1, (int)Record("sun_bonus_cnt"));
        Run("wait 1");

        // Setting the reset time to the current second of the day makes the free x2 come back at
        // this start.
        StartGame("free_speed_get_time=" + (int)DateTime.Now.TimeOfDay.TotalSeconds);
        Run("send GoldEffectPopup Collect");
        // The first collect after the reset is free and not counted; the second is counted.
        Assert.Equal(1, (int)Record("sun_bonus_cnt"));
        Run("send GoldEffectPopup Collect");
        Assert.Equal(2, (int)Record("sun_bonus_cnt"));
    }

    [Fact]
    public void HoldingAFlowerASecondPicksItUpAndLettingGoOverAnotherPlaceMovesIt() {
        PlantFirstFlower();
        Run("send Place0_0 OnMouseDown");
        // Holding for a second picks the flower up; entering Place0_2 and releasing moves it
        // there.
        Run("wait 1");
        Run("send Place0_2 OnMouseEnter");
        Run("send Place0_0 OnMouseUp");
        Assert.Contains("flowers: Place0_2 向日葵 Lv.1\n", Run("screen"));

        StartGame();
        // The move is saved and survives a restart.
        Assert.Contains("flowers: Place0_2 向日葵 Lv.1\n", Run("screen"));
    }

    [Fact]
    public void LettingGoEarlyCollectsAndALockedFloorTakesNoFlower() {
        PlantFirstFlower();
        Run("send Place0_0 OnMouseDown");
        // Releasing before the hold time collects instead of moving.
        Assert.Contains("[shown] +1", Run("send Place0_0 OnMouseUp"));
        Assert.Contains("flowers: Place0_0 向日葵 Lv.1\n", Run("screen"));

        Run("send Place0_0 OnMouseDown");
        Run("wait 1");
        // Place1_0 is locked, so releasing over it leaves the flower where it was.
        Run("send Place1_0 OnMouseEnter");
        Run("send Place0_0 OnMouseUp");
        Assert.Contains("flowers: Place0_0 向日葵 Lv.1\n", Run("screen"));
    }

    [Fact]
    public void FloatingTextFadesAwayLevelUpCrossFadesAndAPickedUpFlowerIsDimmed() {
        PlantFirstFlower();
        Assert.Contains("[shown] +1", Run("send Place0_0 OnMouseDown") + Run("send Place0_0 OnMouseUp"));
        Run("wait 1");
        // The floating text is gone a second after the tap.
        Assert.DoesNotContain("PlusText", Run("screen"));

        // Lv.11 takes the second look.
        Run("send TestDataSimulation changebubbles 1000000");
        Run("send ShopButton");
        for (int i = 0; i < 10; i++) Run("send PlantButton(Clone)#0 Buy");
        // Right after reaching Lv.11 the second look cross-fades from the first; a second later
        // only the new look is left.
        Assert.Contains("looks: Place0_0 0_2 from 0_1\n", Run("screen"));
        Run("wait 1");
        Assert.Contains("looks: Place0_0 0_2\n", Run("screen"));

        Run("send Place0_0 OnMouseDown");
        Run("wait 1");
        // A flower being held is dimmed, and releasing it restores its look.
        Assert.Contains("looks: Place0_0 0_2 dimmed\n", Run("screen"));
        Run("send Place0_0 OnMouseUp");
        Assert.Contains("looks: Place0_0 0_2\n", Run("screen"));
    }
}
