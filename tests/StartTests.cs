/*
 * Checks the first and later starts: a new player sees the consent and loading popups with the
 * guide and timed pack, a returning player keeps level and sunshine, and server settings can force
 * an update popup or hide the cash bars.
 */
using System.Linq;
using Xunit;

public class StartTests : GameTest {
    [Fact]
    public void FirstStartMakesAPlayerAndShowsConsentGuideAndTimedPacket() {
        StartGame();
        string screen = Run("screen");

        // Both popups are open before any consent is given.
        Assert.Contains("popups: LoadingPopup, AuthorizePopupIndex", screen);
        Assert.Contains("guide: step 0", screen);
        Assert.Matches(@"timeCashNumberLabel: \d\d:\d\d", screen);
        Assert.NotEqual(0, (int)Player()["uid"]);
        string[] views = StatEvents("/pv");
        Assert.Contains(views, v => v.Contains("origin"));
        Assert.Contains(views, v => v.Contains("authorize"));
    }

    [Fact]
    public void ConsentLogsThreeOksAndClosesTheLoadingScreen() {
        StartPlaying();

        // Consent logs three clicks containing ",ok,", and the loading screen closes with it.
        Assert.Equal(3, StatEvents("/click").Count(e => e.Contains(",ok,")));
        Assert.Empty(Popups());
    }

    [Fact]
    public void ReturningPlayerKeepsLevelAndSunshineAndSeesNoConsent() {
        StartPlaying();
        Run("send TestDataSimulation changeLevel 4");
        Run("send TestDataSimulation changebubbles 12345");
        StartGame();

        Assert.Empty(Popups());
        string screen = Run("screen");
        Assert.Contains("TopBar/levelLabel: 4", screen);
        // 12345 sunshine is shown starting with 12, so only that prefix is checked.
        Assert.Contains("BubbleBar/label: 12", screen);
    }

    [Fact]
    public void ServerForcingAnUpdateShowsItsAlert() {
        StartGame("force_update=1", "alert=请更新到新版本", "download=http://127.0.0.1/flower.apk");
        string screen = Run("screen");

        Assert.Contains("UpdatePopup", Popups());
        // The update alert shows the server's text and the download address on separate lines.
        Assert.Contains("请更新到新版本\\nhttp://127.0.0.1/flower.apk", screen);
    }

    [Fact]
    public void ServerHidingCashHidesTheCashBars() {
        StartPlaying("hide_modules.cash=1");
        string screen = Run("screen");

        Assert.DoesNotContain("CashPacksBar/", screen);
        Assert.DoesNotContain("TimrCashPackBar/", screen);
        Assert.DoesNotContain("cashLabel", screen);
    }
}
