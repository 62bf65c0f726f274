/*
 * Shows how many cash packs are held in Main.cashPack, lights an effect when there are any, and
 * hides itself whenever Main.isCashHide is set. Other code reaches it through the static Instance,
 * and Check just re-runs UpdateLabels. A tap runs ShowCashRewardPopup, which uses Main.redBagAlert
 * to choose between a server request (answered in OnGetCashPack) and a popup, then advances the
 * novice guide and logs a stat event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CashPacksBar : MonoBehaviour
{
 public static CashPacksBar Instance;
 public Text cashNumberLabel;
 public GameObject effectLight;
 private void Awake()
 {
  // Each Awake overwrites Instance, so callers reach the last bar that woke.
  Instance = this;
 }
 // Start is called before the first frame update
 void Start()
 {
  if (Main.isCashHide)
  {
   gameObject.SetActive(false);
   effectLight.SetActive(false);
  }
  UpdateLabels();
 }

 public void Hide()
 {
 }
 public void Show()
 {
 }

 public void Check()
 {
  UpdateLabels();
 }

 public void UpdateLabels()
 {
  if (Main.isCashHide)
  {
   gameObject.SetActive(false);
   effectLight.SetActive(false);
   return;
  }
  
  // Without a label, effectLight is left as it was too.
  if (cashNumberLabel)
  {
   if (Main.cashPack > 0)
   {
    // With 3 packs the label reads "x3".
    cashNumberLabel.text = "x" + Main.cashPack;
    effectLight.SetActive(true);
   }
   else
   {
    cashNumberLabel.text = "种新花\n领红包";
    effectLight.SetActive(false);
   }
  }
 }

 public void ShowCashRewardPopup()
 {
  if (Main.cashPack > 0)
  {
   Main.redType = 0;
   
   // Value 0 asks the server, 1 always opens the popup, and 2 opens it only outside the novice
   // guide; any other value opens nothing.
   if (Main.redBagAlert == 0)
   {
    FlowerConnect.SendGetCashPack(OnGetCashPack, 0);
   }
   else if (Main.redBagAlert == 1)
   {
    NewRewardCashPopup.Instance.Show();
   }
   else if (Main.redBagAlert == 2 && !NoviceGuidePopup.Instance.isNovice)
   {
    NewRewardCashPopup.Instance.Show();
   }

   // At guide progress 1, the level bar is filled to its maximum before step three begins.
   if (NoviceGuidePopup.Instance.isNovice == true && PlayerPrefs.GetInt("noviceGuideProgress") == 1)
   {
    Main.levelValue = Main.levelValueMax;
    NoviceGuidePopup.Instance.beginProgressThree();
   }
  }
  // The stat event and click sound run even when no packs are held.
  FlowerStatEvent.LogStatEvent("index", "hongbao", "200", ODI.StrToObj("number:" + Main.cashPack), null);
  SoundBase.PlayOneShot(SoundBase.Instance.click, 0.2f);
 }

 public void OnGetCashPack(GameDataInfo info)
 {
  // If the server asks for a video ad in slot get_bonus, the reward text appears only in the ad
  // callback; CheckAll still runs at once, without waiting for the ad.
  if (info.ad_show == 1 && info.ad_slot == "get_bonus")
  {
   FlowerConnect.ShowAD("video", "get_bonus", (GameDataInfo data) =>
   {
    Debug.Log("强制看红包广告");
    Main.incentiveVideoType = 1;
    RewardCashPopup.Instance.SetTextForShow(info);
   }, null);
  }
  else
  {
   RewardCashPopup.Instance.SetTextForShow(info);
  }
  List.Instance.CheckAll();
 }
}
