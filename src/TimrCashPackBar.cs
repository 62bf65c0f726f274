using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TimrCashPackBar : MonoBehaviour
{
    /// <summary>
    /// Awake points this at the newest bar, so other code can reach it without holding a reference.
    /// </summary>
    public static TimrCashPackBar Instance;

    public Text timeCashNumberLabel;

    public GameObject effectLight;

    public GameObject badge;

    [HideInInspector]
    public CashTimer timeCashTimer;

    /// <summary>
    /// Stays false until beginTimeCash creates the timer. Until then UpdateLabels returns early and
    /// never reads the unset timeCashTimer.
    /// </summary>
    public bool isCanUpdate = false;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        if (Main.isCashHide)
        {
            base.gameObject.SetActive(false);
            effectLight.SetActive(false);
        }
    }

    public void beginTimeCash()
    {
        if (Main.isCashHide)
        {
            base.gameObject.SetActive(false);
            effectLight.SetActive(false);
        }
        // Each call builds a new timer, so calling it again restarts the countdown.
        timeCashTimer = new CashTimer();
        timeCashTimer.SetCashTimer();
        isCanUpdate = true;
        UpdateLabels();
    }

    private void Update()
    {
        UpdateLabels();
    }

    public void UpdateLabels()
    {
        // While Main.isCashHide is set, every frame turns the bar and light off, whatever the
        // timer state.
        if (Main.isCashHide)
        {
            base.gameObject.SetActive(false);
            effectLight.SetActive(false);
        }
        else {
            if (!isCanUpdate)
            {
                return;
            }
            // Unity's object truth test skips the text work when the label is unassigned or
            // destroyed.
            if (timeCashNumberLabel)
            {
                if (timeCashTimer.isActive)
                {
                    timeCashTimer.Update();
                    TimeSpan timeLeft = timeCashTimer.GetTimeLeft();
                    // TimeSpan.Minutes holds only the part below one hour, so 1h 2m 5s left shows
                    // "02:05".
                    timeCashNumberLabel.text = string.Format("{0:D2}:{1:D2}", timeLeft.Minutes, timeLeft.Seconds);
                    effectLight.SetActive(false);
                    badge.SetActive(false);
                }
                else
                {
                    // The countdown has ended, so the label gets fixed text and the light and
                    // badge turn on.
                    timeCashNumberLabel.text = "可领取";
                    effectLight.SetActive(true);
                    badge.SetActive(true);
                }
            }
        }
    }
    
    public void Check()
    {
        UpdateLabels();
    }

    public void ShowCashRewardPopup()
    {
        // A reward is asked for only after the countdown ends and outside the novice guide. The
        // stat event and click sound run on every call.
        if (!timeCashTimer.isActive && !NoviceGuidePopup.Instance.isNovice)
        {
            Main.redType = 1;
            if (Main.redBagAlert == 2 || Main.redBagAlert == 1)
            {
                NewRewardCashPopup.Instance.Show();
            }
            else
            {
                FlowerConnect.SendGetCashPack(OnGetCashPack, 1);
            }
        }
        FlowerStatEvent.LogStatEvent("index", "timehongbao", "200", null, null);
        SoundBase.PlayOneShot(SoundBase.Instance.click, 0.2f);
    }

    public void OnGetCashPack(GameDataInfo info)
    {
        // If the reply requests an ad in this slot, the reward popup opens only from the ad's
        // callback. Otherwise it opens at once.
        if (info.ad_show == 1 && info.ad_slot == "get_bonus_countdown")
        {
            FlowerConnect.ShowAD("video", "get_bonus_countdown",delegate (GameDataInfo a)
            {
                Main.incentiveVideoType = 1;
                Debug.Log("强制看红包广告");
                RewardCashPopup.Instance.SetTextForShow(info);
            }, null);
        }
        else
        {
            RewardCashPopup.Instance.SetTextForShow(info);
        }
        // The countdown restarts as soon as the reply arrives, without waiting for the ad.
        timeCashTimer.ReCountdown();
        List.Instance.CheckAll();
    }
}
