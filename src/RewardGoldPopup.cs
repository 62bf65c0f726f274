using UnityEngine.UI;

/// <summary>
/// Offered when sunshine runs short and the server's quick_level_button asks for it: a video on
/// the lack_sunshine slot pays the sunshine shown, the same as QuickUpgradeGetSunshine's video.
/// </summary>
public class RewardGoldPopup : Popup {
    public static RewardGoldPopup Instance;
    public Text labels;
    private double earnings;

    void Awake() {
        Instance = this;
    }

    public override void Show() {
        Main.GetSunshineCount();
        double maxPrice = List.Instance.plants.GetQuickUpMaxPriceButton();
        earnings = Main.oneSecondBubbles * GamePlay.shinelack;
        if (maxPrice != 0 && earnings <= maxPrice) {
            earnings = maxPrice * 2 * 1.1f;
        }
        labels.text = "恭喜获得" + earnings.ToCurrency() + "阳光奖励";
        base.Show();
        FlowerStatEvent.LogStatPageEvent("deficit");
    }

    public void Collect() {
        FlowerConnect.ShowAD("video", "lack_sunshine", OnShowAD);
    }

    public void OnShowAD(GameDataInfo info) {
        if (info.ad_valid == 1) {
            Hide();
            Main.bubbles += earnings;
            BubbleBar.Instance.AddImmediately(earnings);
            SoundBase.PlayOneShot(SoundBase.Instance.collect);
            FlowerStatEvent.LogStatEvent("deficit", "geysun", "200");
        }
    }

    public void CloseButton() {
        Hide();
        SoundBase.PlayOneShot(SoundBase.Instance.click);
        FlowerStatEvent.LogStatEvent("deficit", "close", "200");
    }
}
