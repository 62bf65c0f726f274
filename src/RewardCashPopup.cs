/// <summary>
/// The reward popup under the name that CashPacksBar and TimrCashPackBar call after /app/bonus.
/// NewRewardCashPopup does the work; here it is opened first, since these callers skip its
/// unopened packet.
/// </summary>
public class RewardCashPopup {
    public static RewardCashPopup Instance = new RewardCashPopup();

    public void SetTextForShow(GameDataInfo info) {
        NewRewardCashPopup.Instance.Show();
        NewRewardCashPopup.Instance.SetTextForShow(info);
    }
}
