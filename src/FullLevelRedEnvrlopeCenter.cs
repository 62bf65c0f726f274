/*
 * Shows a countdown for one full-level cash timer and lets the player collect the reward once it
 * runs out. Update calls UpdateLabels every frame, which advances fullCashTimer and writes the
 * remaining time into the timer button's label. When the timer is no longer active, the harvest
 * button appears and the timer is added once to OfflineRedPacetPopup's lists. Collection goes
 * ShowADgetredCash, then OnShowAD, then SendGetFlowerCashPack, then OnGetCashPack. OnGetCashPack
 * restarts the countdown, removes the timer from those lists and shows the timer button for three
 * seconds.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
public class FullLevelRedEnvrlopeCenter : MonoBehaviour
{
    public static FullLevelRedEnvrlopeCenter Instance;
    public GameObject TimerButton;
    public GameObject HarvestButton;
    [HideInInspector]
    public FullCashTimer fullCashTimer = new FullCashTimer();
    /// <summary>
    /// UpdateLabels does nothing until beginTimeCash or OnGetCashPack sets this.
    /// </summary>
    public bool isCanUpdate;

    private void Awake()
    {
        Instance = this; 
    }
    /// <summary>
    /// While true, the running timer shows its button; OnGetCashPack sets it and setShowButton
    /// clears it three seconds later.
    /// </summary>
    public bool showButton;
    public void beginTimeCash()
    {
        if (Main.isCashHide)
        {
            gameObject.SetActive(false);
        }
        fullCashTimer.SetFullCashTimer();
        isCanUpdate = true;
        UpdateLabels();

    }
    void Update()
    {
        UpdateLabels();
    }
    /// <summary>
    /// Main.isCashHide deactivates the object, which also stops Update from calling back in.
    /// </summary>
    public void UpdateLabels()
    {
        if (Main.isCashHide)
        {
            gameObject.SetActive(false);
            return ;
        }
        if (!isCanUpdate)
        {
            return;
        }
       
        if (gameObject)
        {
            if (fullCashTimer.isActive)
            {
                fullCashTimer.Update();
                var t = fullCashTimer.GetTimeLeft();

                // Under one hour the label is minutes and seconds: 45m 10s shows "45:10".
                // Otherwise hours are rounded up when minutes exceed 30: 1h 40m shows 2, while 1h
                // 30m and 1h 20m show 1.
                if (t.Hours < 1)
                {
                    TimerButton.transform.GetChild(0).GetChild(1).GetComponent<TextMeshPro>().text = string.Format("{0:D2}:{1:D2}", t.Minutes,t.Seconds);
                }
                else
                {
                    if (t.Minutes > 30)
                    {
                        TimerButton.transform.GetChild(0).GetChild(1).GetComponent<TextMeshPro>().text = (t.Hours + 1) + "小时";
                    }else
                    {
                        TimerButton.transform.GetChild(0).GetChild(1).GetComponent<TextMeshPro>().text = t.Hours + "小时";
                    }
                    
                }
                if (showButton)
                {
                    TimerButton.SetActive(true);
                    HarvestButton.SetActive(false);
                }
                else
                {
                    TimerButton.SetActive(false);
                    HarvestButton.SetActive(false);
                }
                
            }
            else
            {
                TimerButton.SetActive(false);
                HarvestButton.SetActive(true);
                // Runs every frame while the timer is inactive; the Contains check keeps the index
                // and timer from being added more than once.
                if (!OfflineRedPacetPopup.Instance.flowerID.Contains(fullCashTimer.index))
                {
                    OfflineRedPacetPopup.Instance.flowerID.Add(fullCashTimer.index);
                    OfflineRedPacetPopup.Instance.flowerTimer.Add(fullCashTimer);
                }
                
            }
        }
        
        
    }
    public void ShowADgetredCash()
    {
        FlowerConnect.ShowAD("video", "flower_full", OnShowAD);
    }
    public void OnShowAD(GameDataInfo info)
    {
        // Only a watch that the ad code reports as valid (ad_valid 1) requests the cash; any other
        // result does nothing.
        if (info.ad_valid == 1)
        {
            SendGetFlowerCashPack();
        }
    }
    public void SendGetFlowerCashPack()
    {
        int[] flowerIDs = new int[1] { fullCashTimer.index };
        FlowerConnect.SendGetFlowerCashPack(OnGetCashPack, flowerIDs);
        SoundBase.PlayOneShot(SoundBase.Instance.click);
    }
    public void OnGetCashPack(GameDataInfo info)
    {
        if (Main.isCashHide)
        {
            gameObject.SetActive(false);
        }
        TimerButton.SetActive(true);
        HarvestButton.SetActive(false);
        CashPackPopup.Instance.Show(transform);
        List.Instance.CheckAll();
        fullCashTimer.ReCountdown();
        OfflineRedPacetPopup.Instance.flowerID.Remove(fullCashTimer.index);
        OfflineRedPacetPopup.Instance.flowerTimer.Remove(fullCashTimer);
        isCanUpdate = true;

        showButton = true;
        // Called by name, so renaming setShowButton without changing this string stops the button
        // from hiding.
        Invoke("setShowButton", 3);
    }
    void setShowButton()
    {
        showButton = false;
    }
}
