/*
 * Drives the quick-upgrade button, which shows either an upgrade price or a progress bar toward
 * the cheapest upgrade, measured as Main.bubbles divided by that flower's upgrade price. Start
 * refreshes once after half a second and then every second. While the player is short of sunshine,
 * SetButtonValueState polls each second until the ratio reaches 1. The refreshes and the poller
 * share quickButton and isCanUp. On a tap, QuickUpGetSun reads them and either offers sunshine (a
 * gold popup or a video ad) or performs the upgrade. A watched ad grants sunshine through OnShowAD
 * and CollectSuccessX2.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class QuickUpgradeGetSunshine : MonoBehaviour
{
 public static QuickUpgradeGetSunshine Instance;

 public Image fill;
 public Text press;
 public Text needUpSunshine;

 public Animator UpgradeSpecialEffectsAnim;
 public GameObject[] upButtonState;

 /// <summary>
 /// Set by OnShowAD and then added by CollectSuccessX2, so CollectSuccessX2 adds whatever was last
 /// computed.
 /// </summary>
 public double earnings;

 /// <summary>
 /// False only while a known flower waits for more sunshine; true when an upgrade is affordable or
 /// when no flower can be upgraded.
 /// </summary>
 public bool isCanUp = false;

 /// <summary>
 /// Lets the poller show one guide tip per shortfall; it is reset once enough sunshine is seen.
 /// </summary>
 public bool isCanTip = true;

 PlantButton quickButton;

 private void Awake()
 {
  Instance = this;
 }

  void Start()
 {
  // Methods are invoked by name as strings, so renaming them breaks these calls without a compile
  // error.
  Invoke("SetStateButtonUp", 0.5f);
  InvokeRepeating("InvokeSetStateButtonUp", 1f, 1f);
 }

  /// <summary>
  /// Same as InvokeSetStateButtonUp, except that the shortfall branch also calls
  /// clickToAddAunshineTip; the per-second refresh does not.
  /// </summary>
  public void SetStateButtonUp()
 {
  quickButton = List.Instance.plants.QuickLevelUpGetButton();

  if (quickButton == null)//无立即升级的花
  {
   upButtonState[0].SetActive(true);
   upButtonState[1].SetActive(false);

   quickButton = List.Instance.plants.GetQuickUpMinimumPriceButton();
   if (quickButton == null)
   {
    isCanUp = true;
    // No flower to poll for: polling started for an earlier one stops.
    CancelInvoke("SetButtonValueState");
    upButtonState[0].SetActive(false);
    upButtonState[1].SetActive(true);
    needUpSunshine.text = "需种植新花";
    needUpSunshine.transform.GetChild(0).gameObject.SetActive(false);//取消阳光
   }
   else
   {
    // With 250 bubbles and a price of 1000, the ratio is 0.25: the bar is a quarter full and the
    // text shows 25%.
    double value = Main.bubbles / quickButton.GetUplevePrice();
    fill.fillAmount = (float)value;
    press.text = "下次升级进度" + System.Math.Round(value * 100,2) + "%";
    isCanUp = false;
    needUpSunshine.transform.GetChild(0).gameObject.SetActive(true);
    NoviceGuidePopup.Instance.clickToAddAunshineTip();
    // The guard keeps each refresh from stacking another repeating poll.
    if (!IsInvoking("SetButtonValueState"))
    {
     InvokeRepeating("SetButtonValueState", 1f, 1f);
    }
   }
  }
  else//有可升级的花
  {
   isCanUp = true;
   upButtonState[0].SetActive(false);
   upButtonState[1].SetActive(true);
   needUpSunshine.transform.GetChild(0).gameObject.SetActive(true);
   needUpSunshine.text = quickButton.GetUplevePrice().ToCurrency();
  }
 }

 public void InvokeSetStateButtonUp()
 {
  quickButton = List.Instance.plants.QuickLevelUpGetButton();

  if (quickButton == null)//无立即升级的花
  {
   upButtonState[0].SetActive(true);
   upButtonState[1].SetActive(false);

   quickButton = List.Instance.plants.GetQuickUpMinimumPriceButton();
   if (quickButton == null)
   {
    isCanUp = true;
    // No flower to poll for: polling started for an earlier one stops.
    CancelInvoke("SetButtonValueState");
    upButtonState[0].SetActive(false);
    upButtonState[1].SetActive(true);
    needUpSunshine.text = "需种植新花";
    needUpSunshine.transform.GetChild(0).gameObject.SetActive(false);//取消阳光
   }
   else
   {
    double value = Main.bubbles / quickButton.GetUplevePrice();
    fill.fillAmount = (float)value;
    press.text = "下次升级进度" + System.Math.Round(value * 100,2) + "%";
    isCanUp = false;
    needUpSunshine.transform.GetChild(0).gameObject.SetActive(true);
    if (!IsInvoking("SetButtonValueState"))
    {
     InvokeRepeating("SetButtonValueState", 1f, 1f);
    }
   }
  }
  else//有可升级的花
  {
   isCanUp = true;
   upButtonState[0].SetActive(false);
   upButtonState[1].SetActive(true);
   needUpSunshine.transform.GetChild(0).gameObject.SetActive(true);
   needUpSunshine.text = quickButton.GetUplevePrice().ToCurrency();
  }
 }

 void SetButtonValueState()
 {
  // This uses the flower cached by the last refresh; the no-flower branch stops this polling.
  double value = Main.bubbles / quickButton.GetUplevePrice();

  // Once sunshine covers the price, the button switches to its upgrade state and polling stops
  // until a later refresh restarts it.
  if (value >= 1)
  {
   fill.fillAmount = 1;
   press.text = "下次升级进度" + 100 + "%";
   isCanUp = true;
   isCanTip = true;
   upButtonState[0].SetActive(false);
   upButtonState[1].SetActive(true);
   needUpSunshine.text = quickButton.GetUplevePrice().ToCurrency();
   CancelInvoke("SetButtonValueState");
  }
  else
  {
   fill.fillAmount = (float)value;
   press.text = "下次升级进度" + System.Math.Round(value * 100,2) + "%";
   needUpSunshine.transform.GetChild(0).gameObject.SetActive(true);
   
   // This event is logged on every tick while sunshine is short.
   FlowerStatEvent.LogStatPageEvent("lack_sun", null);

   // Tip priority: speed_radical_ab 1 first, then freeQuickenType 2, and otherwise guide step
   // eight, which is reached only from progress 7.
   if (PlayerPrefs.GetInt("noviceGuideProgress") == 7 || Main.freeQuickenType == 2 || Main.speed_radical_ab == 1)
   {
    if (isCanTip == true)
    {
     isCanTip = false;
     if (Main.speed_radical_ab == 1)
     {
      NoviceGuidePopup.Instance.setFreeTipAB();
     }
     else if (Main.freeQuickenType == 2)
     {
      NoviceGuidePopup.Instance.setFreeTip();
     }
     else
     {
      NoviceGuidePopup.Instance.beginProgressEight();
     }    
    }
   }
  }
 }

 public void QuickUpGetSun()
 {
  if (isCanUp == false)
  {
   // Type 1 opens the gold popup and type 2 plays a video ad in slot lack_sunshine handled by
   // OnShowAD; other values offer nothing.
   if (Main.quickButtonType == 1)
   {
    RewardGoldPopup.Instance.Show();
   }
   else if (Main.quickButtonType == 2)
   {
    FlowerConnect.ShowAD("video", "lack_sunshine", OnShowAD, null);
   }
    NoviceGuidePopup.Instance.clickToAddAunshineTip();
  }
  else
  {
   // isCanUp can be up to a second old, so the upgrade attempt itself reports whether money was
   // enough.
   QuickUpgradeState state = List.Instance.plants.QuickLevelUp();

   if (state == QuickUpgradeState.CanUpgradeNoMoney)
   {
    if (Main.quickButtonType == 1)
    {
     RewardGoldPopup.Instance.Show();
    }
    else if (Main.quickButtonType == 2)
    {
     FlowerConnect.ShowAD("video", "lack_sunshine", OnShowAD, null);
    }
    SetStateButtonUp();
   }else if (state == QuickUpgradeState.NoUpgrade)
   {
    List.Instance.ShowPlus("暂无可升级的植物");
    upButtonState[0].SetActive(false);
    upButtonState[1].SetActive(true);
    needUpSunshine.text = "需种植新花";
    needUpSunshine.transform.GetChild(0).gameObject.SetActive(false);
    NoviceGuidePopup.Instance.clickShopTip();
   }
   else if (state == QuickUpgradeState.Success)
   {
    UpgradeSpecialEffectsAnim.SetBool("UpgradeSpecialEffects",true);
    List.Instance.SetCashRedPack();
    SetStateButtonUp();
   }
  }
  // Refreshes after every tap so the button reflects the new sunshine and levels.
  InvokeSetStateButtonUp();
  // The guide's quick upgrade step (0) moves on to the red packet.
  if (NoviceGuidePopup.Instance.isNovice == true && PlayerPrefs.GetInt("noviceGuideProgress") == 0)
  {
   NoviceGuidePopup.Instance.beginProgressTwo();
  }
 }

 public void OnShowAD(GameDataInfo info)
 {
  // Sunshine is granted only when the ad result is valid.
  if (info.ad_valid == 1)
  {
   Main.GetSunshineCount();

   double maxPrice = List.Instance.plants.GetQuickUpMaxPriceButton();//当前最大花的升级费用最大值

   // A maxPrice of 0 means the time-based amount alone is used. With oneSecondBubbles 50 and
   // shinelack 60 that amount is 3000: a maxPrice of 2000 keeps 3000, while a maxPrice of 5000
   // gives about 11000 (5000 × 2 × 1.1).
   if (maxPrice != 0)
   {
    if(Main.oneSecondBubbles * GamePlay.shinelack > maxPrice)
    {
     earnings = Main.oneSecondBubbles * GamePlay.shinelack;
    }
    else
    {
     earnings = maxPrice * 2 * 1.1f;
    }
   }
   else
   {
    earnings = Main.oneSecondBubbles * GamePlay.shinelack;
   }
   
   CollectSuccessX2();

  }
 }

 public void CollectSuccessX2()
 {
  // The same amount is added to the stored bubbles and passed to the bubble bar.
  Main.bubbles += earnings;
  BubbleBar.Instance.AddImmediately(earnings);

  SoundBase.PlayOneShot(SoundBase.Instance.collect);
  FlowerStatEvent.LogStatEvent("deficit", "geysun", "200", null, null);

 }

}
