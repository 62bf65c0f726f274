/*
 * Drives the cash-withdrawal popup through text commands sent with Run, then checks the screen
 * dump and the saved player JSON from Player(). Each test starts a session with server settings
 * and presses named UI objects in a set order. The tests cover paying out the first packet,
 * binding the device's WeChat user, a missing app, refused withdrawals and the history popup.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class WalletTests : GameTest {
    /// <summary>A new player who has earned the first red packet (0.3元) by planting a flower.</summary>
    void StartWithFirstPacket(params string[] serverSettings) {
        // The caller's settings come first and two fixed ones are appended, so a test can add
        // something like withdraw_list without repeating them.
        StartPlaying(serverSettings.Concat(new[] { "red_bag_alert=0", "hide_novice=1" }).ToArray());
        // Buying a plant in the shop and then opening the cash reward popup is what puts the 0.3
        // balance in place for the later assertions.
        Run("send ShopButton");
        Run("send PlantButton(Clone)#0 Buy");
        Run("send CashPacksBar ShowCashRewardPopup");
    }

    static string[] NameRows(string screen) {
        // Keeps only the scrolling-name rows, so two screens can be compared on the ticker alone.
        return screen.Split('\n').Where(l => l.Contains("messageScrollingInfo_")).ToArray();
    }

    [Fact]
    public void WithdrawPaysTheChosenAmountToTheBoundAccountAndReloadsTheWallet() {
        // withdraw_list supplies the ticker names, and the first one, 甲, is expected at
        // messageScrollingInfo_0.
        StartWithFirstPacket("withdraw_list=[\"甲\",\"乙\",\"丙\",\"丁\",\"戊\"]");
        Run("send CashWithDrawPopup Show");
        // The wait's output is kept in before as well, so a match may come from either part.
        string before = Run("wait 1") + Run("screen");
        Assert.Contains("CashWithDrawPopup/popup/moneyText: 0.3\n", before);
        Assert.Contains("Cash1/title/text: 新人专享", before);
        // The 50元 tile is listed even though the balance is only 0.3.
        Assert.Contains("Cash6/amount: 50元", before);
        Assert.Contains("messageScrollingInfo_0: 甲", before);
        Run("wait 5");
        // After five waits the ticker rows must differ, which shows the names move.
        Assert.NotEqual(NameRows(before), NameRows(Run("screen")));

        // Binding first means the refusal for Cash2 is about the balance and not about the
        // account.
        Run("send CashWithDrawPopup BindWechatButton");
        Run("send Cash2");
        Assert.Contains("noMoneyText: 余额不足", Run("screen"));
        Run("send Cash1");
        Assert.Contains("withDrawButton [button]", Run("screen"));
        Assert.Contains("[shown] 提现成功", Run("send CashWithDrawPopup WithDrawButton"));
        string after = Run("screen");
        Assert.Contains("CashWithDrawPopup/popup/moneyText: 0\n", after);
        // After one payout the newcomer tile stays selected but can no longer be clicked.
        Assert.Contains("noMoneyText: 新人专享仅限一次", after);
        Assert.Contains("Cash1 [toggle on] not clickable", after);
        Assert.Contains("messageScrollingInfo_0: 花农成功提现0.3元", after);
        Run("wait 1");
        JObject player = Player();
        Assert.Equal(0.0, (double)player["money"]);
        // Exactly one record is expected, and its amount is compared to 3 decimal places.
        JToken record = Assert.Single(player["withdraws"]);
        Assert.Equal(0.3, (double)record["money"], 3);
        // A withdrawal through the WeChat bind stores account_type 2.
        Assert.Equal(2, (int)record["account_type"]);
    }

    [Fact]
    public void BindingLogsInAsTheDevicesUserAndShowsTheBoundButton() {
        StartPlaying("hide_novice=1");
        // The binding must copy this fake user's openid, unionid and nickname onto the player.
        Run("device wxuser {\"access_token\":\"tok-9\",\"openid\":\"open-9\",\"unionid\":\"union-9\",\"nickname\":\"小花\"}");
        Run("send CashWithDrawPopup Show");
        Assert.Contains("wxBindButton [button]", Run("screen"));

        Assert.Contains("[wechat] login as", Run("send CashWithDrawPopup BindWechatButton"));
        string screen = Run("screen");
        Assert.Contains("wxBindButtonOk [button]", screen);
        Assert.DoesNotContain("wxBindButton [button]", screen);
        JObject player = Player();
        Assert.Equal(1, (int)player["bind_status"]);
        Assert.Equal("小花", (string)player["nickname"]);
        Assert.Equal("open-9", (string)player["openid"]);
        Assert.Equal("union-9", (string)player["union_id"]);
    }

    [Fact]
    public void BindingWithoutTheAppInstalledAsksToInstallIt() {
        StartPlaying("hide_novice=1");
        // The device reports no app, so binding must show the install prompt and never reach the
        // login.
        Run("device wechat no");
        Run("send CashWithDrawPopup Show");

        string shown = Run("send CashWithDrawPopup BindWechatButton");
        Assert.Contains("[shown] 手机未安装微信,请下载安装", shown);
        Assert.DoesNotContain("[wechat]", shown);
        Assert.Contains("wxBindButton [button]", Run("screen"));
        Run("wait 1");
        Assert.Equal(0, (int)Player()["bind_status"]);
    }

    [Fact]
    public void WithdrawIsRefusedForAnUnboundAccountOrAnAmountOverTheBalance() {
        StartPlaying("hide_novice=1");
        Run("send CashWithDrawPopup Show");
        Assert.Contains("noMoneyText: 微信账号未绑定", Run("screen"));
        Assert.Contains("[shown] 微信账号未绑定", Run("send CashWithDrawPopup WithDrawButton"));

        Run("send CashWithDrawPopup BindWechatButton");
        string screen = Run("screen");
        Assert.Contains("noMoneyText: 余额不足", screen);
        // At zero balance the withdraw button row is absent, yet pressing it still gives the
        // balance message.
        Assert.DoesNotContain("withDrawButton", screen);
        Assert.Contains("[shown] 余额不足", Run("send CashWithDrawPopup WithDrawButton"));

        // Switching to CashZFB checks a different account, which stays unbound after the WeChat
        // bind.
        Run("send CashZFB");
        Assert.Contains("[shown] 支付宝账号未绑定", Run("send CashWithDrawPopup WithDrawButton"));
        Run("wait 1");
        Assert.Empty(Player()["withdraws"]);
    }

    [Fact]
    public void HistoryShowsOneRowPerWithdrawalRebuiltOnEachReply() {
        StartWithFirstPacket();
        Run("send CashWithDrawPopup Show");
        Run("send CashWithDrawPopup RecordButton");
        string empty = Run("screen");
        Assert.Contains("CashWithDrawRecordPopup", Popups());
        Assert.DoesNotContain("CashWithDrawRecord(Clone)", empty);
        Run("send CashWithDrawRecordPopup CloseButton");

        Run("send CashWithDrawPopup BindWechatButton");
        Run("send CashWithDrawPopup WithDrawButton");
        Run("send CashWithDrawPopup RecordButton");
        Run("send CashWithDrawRecordPopup CloseButton");
        // Closing and reopening must still show one row, so the list is rebuilt on each open
        // rather than appended to.
        Run("send CashWithDrawPopup RecordButton");
        string screen = Run("screen");
        Assert.Single(screen.Split('\n'), l => l.Contains("CashWithDrawRecord(Clone)/moneyText: 0.3元"));
        Assert.Matches(@"CashWithDrawRecord\(Clone\)/createDataText: \d{4}-\d\d-\d\d \d\d:\d\d", screen);
        Assert.Contains("CashWithDrawRecord(Clone)/remarkText: 微信提现成功", screen);
    }
}
