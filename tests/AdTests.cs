/*
 * Checks the game's ad paths end to end through GameTest: each test starts the game with server
 * settings for the ad platform, slots or fill, drives popups with typed commands, then reads the
 * open popups, the stats server's events and the player record's ad_views count. Events are
 * compared as the "path,slot_id,action" strings StatEvents builds, so "level,ad_close,200" means
 * param path level, slot_id ad_close and action 200.
 */
using Xunit;

public class AdTests : GameTest {
    /// <summary>
    /// Runs once for each platform value below; xUnit makes a new instance per case, so each run
    /// has its own game process and data folder.
    /// </summary>
    [Theory]
    [InlineData("gdt")]
    [InlineData("tt")]
    public void RewardedVideoPausesThePlayAndPaysTheSunshineBoost(string platform) {
        StartPlaying("ad_platform=" + platform, "free_speed_ab=0");
        Run("send GoldEffectPopup Show");
        Run("send GoldEffectPopup Collect");
        Run("wait 1");

        Assert.DoesNotContain("ConnectLoadingPopup", Popups());
        Assert.Contains("sun_double,video,200", StatEvents("/click"));
        Assert.Contains(StatEvents("/pv"), e => e.StartsWith("incentive_video,"));
        Assert.Equal(1, (int)Player()["ad_views"]);
    }

    [Fact]
    public void PictureAdShowsWithTheLevelUpPopupAndGoesWithIt() {
        StartPlaying("ad_platform=tt");
        Run("send LevelUpPopup Show");
        Run("wait 0.5");
        Assert.Contains("ads on screen: tt_pic", Run("screen"));
        Assert.Equal(1, (int)Player()["ad_views"]);

        // Collecting closes the popup, and the ad must leave the screen along with it.
        Run("send LevelUpPopup Collect");
        Assert.DoesNotContain("ads on screen", Run("screen"));
    }

    [Fact]
    public void FullScreenAdFollowsTheLevelFiveReward() {
        StartPlaying("ad_slots={\"level\":\"full\"}");
        // Moves the player to level 5 first, so the level-up reward collected next is the level
        // five one.
        Run("send TestDataSimulation changeLevel 5");
        Run("send LevelUpPopup Show");
        Run("send LevelUpPopup Collect");
        Run("wait 1");

        Assert.Contains("level,ad_close,200", StatEvents("/click"));
        Assert.Equal(1, (int)Player()["ad_views"]);
        Assert.Empty(Popups());

        // One that fails to load resumes the game.
        Run("server ad_fill 0");
        Run("send TestDataSimulation changeLevel 10");
        Run("send LevelUpPopup Show");
        Run("send LevelUpPopup Collect");
        Run("wait 1");
        // A failed load is recorded under the same level path with action 404, and no popup is
        // left open.
        Assert.Contains("level,ad_get_error,404", StatEvents("/click"));
        Assert.Empty(Popups());
    }

    [Fact]
    public void StartAdOfAReturningPlayerLaysItsViewOverTheGameThenClosesTheLoadingScreen() {
        StartPlaying();
        // StartGame quits the running game first and starts it again on the same data folder, now
        // with a start slot; its output and the next second's are searched together.
        string start = StartGame("ad_slots={\"start\":\"start\"}") + Run("wait 1");

        Assert.Contains("showAdView, ad views on screen: 1", start);
        Assert.Contains("removeAdView, ad views on screen: 0", start);
        Assert.Empty(Popups());
        Assert.Contains(StatEvents("/pv"), e => e.StartsWith("screen,"));
    }

    [Fact]
    public void AdEventsCarryTheSlotAndActionCodes() {
        StartPlaying();
        // The first Collectx2 should give the request, expose, download and close events; after
        // the server switches to tt with ad_fill 0, the second should give ad_get_error.
        Run("device adclick yes");
        Run("send LevelUpPopup Collectx2");
        Run("server ad_platform tt");
        Run("server ad_fill 0");
        Run("send LevelUpPopup Collectx2");
        Run("wait 1");

        string[] events = StatEvents("/click");
        Assert.Contains("levelx2,ad_request,101", events);
        Assert.Contains("levelx2,ad_expose,100", events);
        Assert.Contains("levelx2,ad_download,200", events);
        Assert.Contains("levelx2,ad_close,200", events);
        Assert.Contains("levelx2,ad_get_error,404", events);
    }

    [Fact]
    public void HiddenAdsAnswerAtOnceWithNothing() {
        // With the ad module hidden, Collectx2 must leave only the level-up popup open, send no
        // ad_ event and count no view.
        StartPlaying("hide_modules.ad=1");
        Run("send LevelUpPopup Show");
        Run("send LevelUpPopup Collectx2");

        Assert.Equal(new[] { "LevelUpPopup" }, Popups());
        Assert.DoesNotContain(StatEvents("/click"), e => e.Contains(",ad_"));
        Assert.Equal(0, (int)Player()["ad_views"]);
    }

    [Fact]
    public void VideoThatNeverLoadsTellsThePlayerAndResumesTheGame() {
        // With no fill the video never loads: the loading popup stays until the failure message
        // shows within the 9.6-second wait, and a second later only LevelUpPopup is left.
        StartPlaying("ad_fill=0");
        Run("send LevelUpPopup Show");
        Run("send LevelUpPopup Collectx2");
        Assert.Contains("ConnectLoadingPopup", Popups());

        Assert.Contains("[shown] 视频加载失败，请稍后再试", Run("wait 9.6"));
        Run("wait 1");
        Assert.Equal(new[] { "LevelUpPopup" }, Popups());
        Assert.Equal(0, (int)Player()["ad_views"]);
    }
}
