/*
 * The sunshine x2 boost popup. It shows the boost timer and the progress toward a cash red packet
 * earned by watching videos. Collect applies the boost for free during the novice guide step or
 * while a daily free use remains; otherwise it plays a video ad. A valid ad sends the boost report
 * to the server and applies the boost locally. The answer in onGoldX2 updates the shared video
 * counts in Main, may play the red packet fly animation, and redraws through Check. Init and
 * CloseButton swap the children of collectx2 between the normal layout and the free layout.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GoldEffectPopup : Popup
{
    public int bonusMax = 5;  //短视频红包总数
    /// <summary>
    /// Slot in Main.boosters whose timer this popup shows and subscribes to.
    /// </summary>
    private int index = (int)BoosterType.SunshineX2;

    public static GoldEffectPopup Instance;
    public ProgressBar cashProgress;
    public Text timeText;
    public Text titleText;
    public Text adButtonText;
    public Text progressTitleText;
    public Text progressInfoText;
    public RectTransform cashPackSrcRect;
    public RectTransform cashPackDesRect;
    /// <summary>
    /// The packet's starting position, captured in Awake so the fly animation can return it there.
    /// </summary>
    public Vector2 anchoredPosition;
    public BoostersActivator boosters;
    public GameObject cashObject;
    GameDataInfo gameDataInfo;
    public int bonusCurr;
    //先领取再x2
    public GameObject collectx2;

    void Awake()
    {
        anchoredPosition = cashPackSrcRect.anchoredPosition;
        Instance = this;
        timeText.text = "00:00:00";
        // Subscribes to the boost timer for the popup's whole lifetime.
        Main.boosters[index].timer.OnUpdate += OnTimerUpdate;
        Main.boosters[index].timer.OnComplete += OnTimerComplete;
        bonusCurr = Main.sunshineBonusCnt;   //短视频红包数
        bonusMax = Main.sunshineBonusFrequency;
    }

    /// <summary>
    /// Init and Check run before base.Show, so the popup opens with counts already reloaded from
    /// Main.
    /// </summary>
    public override void Show()
    {
        Init();
        Check();
        base.Show();
        FlowerStatEvent.LogStatPageEvent("sun_double");
    }

    public void Init()
    {
        bonusCurr = Main.sunshineBonusCnt;   //短视频红包数
        bonusMax = Main.sunshineBonusFrequency;
        // Guide step 7 and the free-use states below both show child 2 of collectx2 in place of
        // children 0 and 1. CloseButton restores the default.
        if (PlayerPrefs.GetInt("noviceGuideProgress") == 7)
        {
            NoviceGuidePopup.Instance.changeFingers(false);

            collectx2.transform.GetChild(0).gameObject.SetActive(false);
            collectx2.transform.GetChild(1).gameObject.SetActive(false);
            collectx2.transform.GetChild(2).gameObject.SetActive(true);
        }
        if (Main.freeQuickenType == 2)
        {
            if (FreeGoldSpeedPopup.clickSunshineSpeedType == 0 || FreeGoldSpeedPopup.clickSunshineSpeedType == 1)
            {

                if (NoviceGuidePopup.Instance.clickEffct[6].activeSelf)
                {
                    // Delayed by 0.1 s so the tip is set after this popup has opened.
                    Invoke("setTip",0.1f);
                }  

                collectx2.transform.GetChild(0).gameObject.SetActive(false);
                collectx2.transform.GetChild(1).gameObject.SetActive(false);
                collectx2.transform.GetChild(2).gameObject.SetActive(true);
            }
            
        }
    }


    private void setTip()
    {
        NoviceGuidePopup.Instance.setFreeTipInterface(7);
    }

    /// <summary>
    /// goldDuration is integral, so the division truncates: 300 s gives 5 minutes, or 10 while the
    /// boost runs; 90 s gives 1 minute.
    /// </summary>
    string GetTimeText()
    {
        int minutes;

        if (Main.boosters[index].timer.isActive == true)
        {
            minutes = GamePlay.goldDuration / 60 * 2;
        }
        else
        {
            minutes = GamePlay.goldDuration / 60;
        }
        return "超级加速" + minutes + "分钟";
    }

    public void Check()
    {
        titleText.text = "阳光产出x" + GamePlay.goldBase;
        progressInfoText.text = "每观看" + bonusMax.ToString() + "个视频即可获得现金红包";
        progressTitleText.text = bonusCurr + "/" + bonusMax;

        if (Main.isCashHide)
        {
            cashObject.SetActive(false);
        }

        if (Main.boosters[index].timer.isActive == true)
        {
            adButtonText.text = GetTimeText();
        }
        else
        {
            adButtonText.text = GetTimeText();
        }
        SetCashProgress();

        if (Main.isCashHide)
        {
            collectx2.SetActive(false);
        }
    }

    public void OnTimerUpdate()
    {
        if (Main.boosters[index].timer.isActive == true)
        {
            System.TimeSpan t = Main.boosters[index].timer.GetTimeLeft();
            // TimeSpan.Hours excludes whole days, so only the hours within the current day are
            // shown.
            timeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
        }
    }

    public void OnTimerComplete()
    {
        timeText.text = "00:00:00";
        adButtonText.text = GetTimeText();
    }

    /// <summary>
    /// Guide step 7 comes first and takes the free path. Outside it, a free use is taken only in
    /// modes 1 or 2 with state 0 or 1; every other case goes to a video ad.
    /// </summary>
    public void Collect()
    {
        if (PlayerPrefs.GetInt("noviceGuideProgress") == 7)
        {
            //激活状态
            boosters.Gold2x();
            CloseButton();
            NoviceGuidePopup.Instance.beginProgressNine();
        }
        else if ( Main.freeQuickenType == 2 || Main.freeQuickenType == 1)
        {
            if (FreeGoldSpeedPopup.clickSunshineSpeedType == 0 || FreeGoldSpeedPopup.clickSunshineSpeedType == 1)
            {
                boosters.Gold2x();
                CloseButton();
                //1 时代表本次为免费加速
                if (FreeGoldSpeedPopup.clickSunshineSpeedType == 1)
                {
                    FreeGoldSpeedPopup.clickSunshineSpeedType = 3;
                }
                else if (FreeGoldSpeedPopup.clickSunshineSpeedType == 0)
                {
                    FreeGoldSpeedPopup.clickSunshineSpeedType = 2;
                }
                FreeGoldSpeedPopup.saveFourAMData();
            }
            else
            {
                FlowerConnect.ShowAD("video", "promote_sunshine", OnShowAD);
            }
        }
        else
        {
            FlowerConnect.ShowAD("video", "promote_sunshine", OnShowAD);
        }
    }

    public void OnShowAD(GameDataInfo info)
    {
        Debug.Log("加速测试" + info.ad_valid);
        // Only an ad reported as valid grants the boost.
        if (info.ad_valid == 1)
        {
            CollectSuccess(info);
        }
    }

    /// <summary>
    /// The boost is applied locally right after the report is sent, without waiting for onGoldX2.
    /// </summary>
    public void CollectSuccess(GameDataInfo info)
    {
        Debug.Log("加速测试");
        FlowerConnect.SendGoldX2(info, onGoldX2);
        boosters.Gold2x();
    }

    public void onGoldX2(GameDataInfo info)
    {
        // A frequency of 0 leaves the local counts and the saved progress as they are.
        if (info.bonus_frequency > 0)
        {
            Main.sunshineBonusCnt = bonusCurr = info.bonus_cnt;
            Main.sunshineBonusFrequency = bonusMax = info.bonus_frequency;

            Main.SaveVideoProgress();
        }
        if (info.new_bonus == 1)
        {
            SetCashRedPack();
        }
        Check();
        FlowerStatEvent.LogStatEvent(
            "sun_double", "video", "200",
           ODI.StrToObj("time:" + GamePlay.goldDuration + ",hongbao:" + bonusCurr + ",usetime:"+ Main.boosters[index].timer.GetTimeLeft().TotalSeconds), null);
    }


    public void SetCashRedPack()
    {
        // Completes an unfinished fly animation first, so its reset runs before this run starts.
        cashPackSrcRect.DOKill(true);
        cashPackSrcRect.gameObject.SetActive(true);
        Vector3 firstPoint = cashPackDesRect.transform.TransformPoint(cashPackSrcRect.localPosition);
        Vector3 firstDesPoint = cashPackSrcRect.transform.InverseTransformPoint(firstPoint);
        // The packet flies toward a point mapped through the destination's transform, then hides
        // and returns to the position captured in Awake.
        cashPackSrcRect.DOAnchorPos(firstDesPoint, 0.75f).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            cashPackSrcRect.gameObject.SetActive(false);
            cashPackSrcRect.anchoredPosition = anchoredPosition;
        });
        Debug.Log(cashPackDesRect.transform.position);
        SetCashProgress();
    }

    /// <summary>
    /// Float division: 3 of 5 gives 0.6. With bonusMax at 0 the result is infinity, or NaN when
    /// bonusCurr is also 0, rather than an exception.
    /// </summary>
    void SetCashProgress()
    {
        float curr = bonusCurr;
        float max = bonusMax;
        float per = curr / max;
        cashProgress.SetAmount(per);
    }

    public void CloseButton()
    {
        Hide();
        SoundBase.PlayOneShot(SoundBase.Instance.click);
        FlowerStatEvent.LogStatEvent("sun_double", "close", "200", null, null);
        // Restores the default layout of collectx2 that Init may have switched.
        collectx2.transform.GetChild(0).gameObject.SetActive(true);
        collectx2.transform.GetChild(1).gameObject.SetActive(true);
        collectx2.transform.GetChild(2).gameObject.SetActive(false);

        //手指状态
        if (PlayerPrefs.GetInt("noviceGuideProgress") == 7 && NoviceGuidePopup.Instance.clickEffct[7].activeSelf)
        {
            NoviceGuidePopup.Instance.changeFingers(true);
        }
    }

    /// <summary>
    /// Stored in PlayerPrefs under its own key, with 0 when nothing is saved.
    /// </summary>
    public int cashPack
    {
        get { return PlayerPrefs.GetInt("goldeffect-cashpack", 0); }
        set { PlayerPrefs.SetInt("goldeffect-cashpack", value); }
    }
}
