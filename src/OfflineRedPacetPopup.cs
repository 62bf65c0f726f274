/*
 * Shows how many flowers are waiting to be harvested and pays them out as a cash pack after a
 * valid rewarded video. The IDs and timers collected in its two lists are used together: the IDs
 * go to the server, and on reply the timers restart and both lists are cleared.
 */
using System.Collections.Generic;
using UnityEngine;

public class OfflineRedPacetPopup : Popup
{
    public static OfflineRedPacetPopup Instance;
    /// <summary>
    /// Its count is shown on the label when the popup opens.
    /// </summary>
    public List<int> flowerID = new List<int>();
    public UnityEngine.UI.Text lables;
    
    /// <summary>
    /// Each timer is restarted once the cash pack arrives.
    /// </summary>
    public List<FullCashTimer> flowerTimer = new List<FullCashTimer>();

    private void Awake()
    {
        Instance = this;
    }

    public void Collect()
    {
        Hide();
        FlowerStatEvent.LogStatEvent("flower_full", "close", "200");
    }

    public override void Show() {
        lables.text = "x" + flowerID.Count; 
        base.Show();
        FlowerStatEvent.LogStatEvent("index","harvest","200");
        FlowerStatEvent.LogStatPageEvent("allharvest");
    }

    public void Collectx2()
    {
        // OnShowAD only pays out when the ad reports it as valid.
        FlowerConnect.ShowAD("video", "flower_full", OnShowAD);
        FlowerStatEvent.LogStatEvent("flower_full", "video", "200");
    }

    public void OnShowAD(GameDataInfo info)
    {
        if (info.ad_valid == 1)
        {
            Collectx2Success();
        }
    }

    public void Collectx2Success()
    {
        // Copies the list into an array for the request, so an empty list sends an empty array.
        int[] arr = new int[flowerID.Count];
        for (int i = 0; i < flowerID.Count; i++) {
            arr[i] = flowerID[i];
        }
        FlowerConnect.SendGetFlowerCashPack(OnGetCashPack, arr);
        SoundBase.PlayOneShot(SoundBase.Instance.click, 0.2f);
    }

    public void SendGetFlowerCashPack()
    {
        
    }

    /// <summary>
    /// Hides the popup and restarts the timers before clearing the lists, so every collected timer
    /// is restarted before it is dropped.
    /// </summary>
    public void OnGetCashPack(GameDataInfo info)
    {
        Hide();
        foreach (FullCashTimer cashTimer in flowerTimer) {
            cashTimer.ReCountdown();
        }
        flowerID.Clear();
        flowerTimer.Clear();
        CashPackPopup.Instance.Show(transform);
        List.Instance.CheckAll();
    }
}
