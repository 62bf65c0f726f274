using DG.Tweening;
using EZ_Pooling;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main screen's lists: the flower shop (plants) with its badge, the floating messages
/// (ShowPlus), the cash packet that flies to its bar with a new bonus, the video button beside the
/// free boosters, and the tip for a video that does not load.
/// </summary>
public class List : MonoBehaviour {
    public static List Instance;

    public PlantListSection plants;
    public Button SpeedVideo;
    public PlusText plusText;
    public Transform plusParent;
    public RectTransform cashPackSrcRect;
    public RectTransform cashPackDesRect;

    ADMobGDT loadFailAd;

    void Awake() {
        Instance = this;
    }

    void Start() {
        InvokeRepeating(nameof(CheckAll), 0f, 1f);
    }

    public void ShowPlants() {
        if (!plants.isActive) {
            plants.BackFromDeep();
        }
        // The guide's shop step (3) moves on to planting; after the guide, the planting tip.
        if (NoviceGuidePopup.Instance.isNovice && PlayerPrefs.GetInt("noviceGuideProgress") == 3) {
            NoviceGuidePopup.Instance.beginProgressFive();
        }
        NoviceGuidePopup.Instance.setShopPlantTip();
    }

    public void ShowPlantBadge() {
        plants.badge.SetActive(true);
    }

    public PlusText ShowPlus(string text) {
        Transform plus = EZ_PoolManager.Spawn(plusText.transform, plusParent.position, Quaternion.identity);
        plus.SetParent(plusParent);
        PlusText result = plus.GetComponent<PlusText>();
        result.Show(text);
        return result;
    }

    /// <summary>
    /// Brings every shop row, the shop badge and the cash packet bars up to date.
    /// </summary>
    public void CheckAll() {
        foreach (CheckButton button in plants.checkButtons) {
            button.Check();
        }
        plants.CheckBuyCount(true);
        CashPacksBar.Instance.Check();
        TimrCashPackBar.Instance.Check();
    }

    /// <summary>
    /// The boosters' names and the video button follow the server's settings; once the flowers'
    /// countdowns have been read, the packets that waited show.
    /// </summary>
    public void InitAB() {
        foreach (BoostersActivator activator in FindObjectsOfType<BoostersActivator>()) {
            activator.UpateTitleText();
        }
        setRefrechVideo();
        Invoke(nameof(ShowOfflineRedPacket), 1f);
    }

    /// <summary>
    /// The full flowers whose packets waited while the player was away, all in one popup.
    /// </summary>
    void ShowOfflineRedPacket() {
        if (OfflineRedPacetPopup.Instance.flowerID.Count > 0) {
            OfflineRedPacetPopup.Instance.Show();
        }
    }

    /// <summary>
    /// A reply with new_bonus brings a cash packet, which flies to its bar.
    /// </summary>
    public void SetCashRedPack() {
        if (FlowerConnect.gameInfo.new_bonus == 1) {
            FlowerConnect.gameInfo.new_bonus = 0;
            cashPackSrcRect.DOKill();
            cashPackSrcRect.anchoredPosition = Vector2.zero;
            cashPackSrcRect.gameObject.SetActive(true);
            cashPackSrcRect.DOAnchorPos(cashPackDesRect.anchoredPosition, 0.75f).SetEase(Ease.OutQuad).OnComplete(() => {
                cashPackSrcRect.gameObject.SetActive(false);
            });
        }
        CashPacksBar.Instance.Check();
    }

    /// <summary>
    /// The video button shows while a free booster cools down.
    /// </summary>
    public void setRefrechVideo() {
        bool cooling = false;
        foreach (Booster booster in Main.boosters) {
            cooling |= booster.timer.isActive && !booster.IsBoosting();
        }
        SpeedVideo.gameObject.SetActive(cooling);
    }

    /// <summary>
    /// A video not loaded within 10 seconds is given up: the tip shows and the ad reports back
    /// unwatched, so the game goes on.
    /// </summary>
    public void gdtLoadFailVideoTip(ADMobGDT ad) {
        loadFailAd = ad;
        CancelInvoke(nameof(LoadFailVideoTip));
        Invoke(nameof(LoadFailVideoTip), 10f);
    }

    public void StopLoadFailVideoTip() {
        CancelInvoke(nameof(LoadFailVideoTip));
        loadFailAd = null;
    }

    void LoadFailVideoTip() {
        Main._Instance.ADStopToastTime();
        ShowPlus("视频加载失败，请稍后再试");
        loadFailAd.onAdBack();
        loadFailAd = null;
    }
}
