/*
 * Runs a step-by-step new-player guide whose position is stored in PlayerPrefs under
 * "noviceGuideProgress" (values 0 to 9), so the guide can resume after a restart. NoviceStart
 * reads the stored step and calls the matching beginProgress method. Each step method writes its
 * own step number, logs a stat event, hides every entry in uiList, clickEffct and occlusionUI, and
 * then shows the finger and masks picked by that step number. Two coroutines fly cash icons to
 * their targets under a fading shadow. Once isNovicEnd is set, delayed hints take over, tracked
 * through myTipState and updateLocation, and cancelled by stopMianUI or stopWaitAunshineTip.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NoviceGuidePopup : Popup
{
    /// <summary>
    /// Set in Awake, so the last instance to wake replaces it; NoviceSetTip reaches the guide
    /// through this field.
    /// </summary>
    public static NoviceGuidePopup Instance;

    /// <summary>
    /// Cleared once the guide reaches step 7 or later, or when it is skipped.
    /// </summary>
    public bool isNovice = true;
    public bool isStayHome = true;
    public GameObject storeIcon;
    public ScrollRect shopScrollrect;

    /// <summary>
    /// Set when progress reaches 9; shop, plant and sunshine hints return early until it is true.
    /// </summary>
    public bool isNovicEnd;
    /// <summary>
    /// AunshineTip blocks the shop and level hints, and LevelShopTip blocks the sunshine hint, so
    /// only one kind of timed hint runs at a time.
    /// </summary>
    public GuideTipState myTipState;
    /// <summary>
    /// Set false for one second while the flower finger is placed, and true every other time this
    /// class touches it.
    /// </summary>
    public bool updateLocation = true;
    /// <summary>
    /// The step methods index these arrays by step number: clickEffct mostly by the step itself,
    /// and occlusionUI by the step plus an offset of 0 to 4.
    /// </summary>
    public GameObject[] uiList;
    public GameObject[] clickEffct;
    public GameObject[] occlusionUI;
    public GameObject[] lightUI;
    /// <summary>
    /// Paired by index with cashIconDesRect; index 0 is used at the shop step and indices 1 to 3 at
    /// the final step.
    /// </summary>
    public RectTransform[] cashIconSrcRect;
    public RectTransform[] cashIconDesRect;
    public GameObject shopIcon;
    public GameObject levelIcon;
    public GameObject plants;
    
    /// <summary>
    /// Re-arms the delayed hint for each visible icon, unless the sunshine hint currently owns the
    /// fingers.
    /// </summary>
    public void novicIconSet(){
        if (myTipState == GuideTipState.AunshineTip){
            return;
        }
        if(shopIcon.activeSelf){
            setShopNovice();
        }
        if(levelIcon.activeSelf) {
            setLevelNovice();
        }
    }
    
    private void Awake()
    {
        Instance = this;
    }
    
    /// <summary>
    /// When the guide is hidden it jumps straight to the finished state (9) without showing
    /// anything. Otherwise it resumes from the stored step, and a missing key starts at step 0.
    /// </summary>
    public void NoviceStart()
    {
        if (Main.isNovicHide) {
            PlayerPrefs.SetInt("noviceGuideProgress", 9);
            isNovice = false;
            isNovicEnd = true; 
        } else {
            shopScrollrect.enabled = true;
            if (PlayerPrefs.HasKey("noviceGuideProgress")) {
                switch (PlayerPrefs.GetInt("noviceGuideProgress")) {
                    case 0:
                        beginProgressFirst();
                        break;
                    case 1:
                        beginProgressTwo();
                        break;
                    case 2:
                        // Fills the level value to its maximum before the level step, so that step
                        // is shown with a full value.
                        Main.levelValue = Main.levelValueMax;
                        beginProgressThree();
                        break;
                    // Steps 3, 4 and 5 all restart at the shop step, because that step's animation
                    // coroutine has to play again before steps 4 and 5 make sense.
                    case 3:
                        beginProgressShop();
                        break;
                    case 4:
                        beginProgressShop();
                        break;
                    case 5:
                        beginProgressShop();
                        break;
                    case 6:
                        beginProgressSeven();
                        break;
                    // Step 7 only clears the flag and shows no guide UI.
                    case 7:
                        isNovice = false;
                        break;
                    case 8:
                        beginProgressNine();
                        isNovice = false;
                        break;
                    case 9:
                        isNovice = false;
                        isNovicEnd = true;
                        break;
                }
            } else {
                PlayerPrefs.SetInt("noviceGuideProgress", 0);
                beginProgressFirst();
            } 
        }
    }
    
    /// <summary>
    /// Writes the step first and then reads it back as the index, so step 0 shows clickEffct[0] and
    /// occlusionUI[0]; the later step methods follow the same pattern.
    /// </summary>
    public void beginProgressFirst(){
        PlayerPrefs.SetInt("noviceGuideProgress", 0);
        FlowerStatEvent.LogStatPageEvent("click_quickup");
        foreach (var v in uiList){
            v.SetActive(false);
        }
        foreach (var v in clickEffct){
            v.SetActive(false);
        }
        foreach (var v in occlusionUI){
            v.SetActive(false);
        }
        clickEffct[PlayerPrefs.GetInt("noviceGuideProgress")].SetActive(true);
        occlusionUI[PlayerPrefs.GetInt("noviceGuideProgress")].SetActive(true);
    }

    /// <summary>
    /// Step 1 shows clickEffct[1] and the two masks occlusionUI[1] and occlusionUI[2].
    /// </summary>
    public void beginProgressTwo(){
        PlayerPrefs.SetInt("noviceGuideProgress", 1);
        FlowerStatEvent.LogStatPageEvent("click_hongbao");
        foreach (var v in uiList){
            v.SetActive(false);
        }
        foreach (var v in clickEffct){
            v.SetActive(false);
        }
        foreach (var v in occlusionUI){
            v.SetActive(false);
        }
        clickEffct[PlayerPrefs.GetInt("noviceGuideProgress")].SetActive(true);
        occlusionUI[PlayerPrefs.GetInt("noviceGuideProgress")].SetActive(true);
        occlusionUI[PlayerPrefs.GetInt("noviceGuideProgress")+1].SetActive(true);
    }
    /// <summary>
    /// Step 2 shows clickEffct[2] with occlusionUI[3] and occlusionUI[4], since the mask indices
    /// are offset by 1 and 2.
    /// </summary>
    public void beginProgressThree(){
        PlayerPrefs.SetInt("noviceGuideProgress", 2);
        FlowerStatEvent.LogStatPageEvent("click_level");
        foreach (var v in uiList){
            v.SetActive(false);
        }
        foreach (var v in clickEffct){
            v.SetActive(false);
        }
        foreach (var v in occlusionUI){
            v.SetActive(false);
        }
        clickEffct[PlayerPrefs.GetInt("noviceGuideProgress")].SetActive(true);
        occlusionUI[PlayerPrefs.GetInt("noviceGuideProgress")+1].SetActive(true);
        occlusionUI[PlayerPrefs.GetInt("noviceGuideProgress")+2].SetActive(true);
    }
    /// <summary>
    /// Hides everything and hands the rest of step 3 to a coroutine. Because it is started by name,
    /// StopAllCoroutines in stopWaitAunshineTip or setShopPlantTip would also cut it short.
    /// </summary>
    public void beginProgressShop(){
        PlayerPrefs.SetInt("noviceGuideProgress", 3);
        FlowerStatEvent.LogStatPageEvent("unlock_shop");
        foreach (var v in uiList){
            v.SetActive(false);
        } 
        foreach (var v in clickEffct){
            v.SetActive(false);
        } 
        foreach (var v in occlusionUI){
            v.SetActive(false);
        }
        StartCoroutine("beginProgressFour");
    }
    /// <summary>
    /// The sequence runs about 3.3 seconds: light and icon appear, a 0.3 s pause, the shadow fades
    /// in, a 2 s hold, a 1 s icon flight, and then the shop finger clickEffct[3], mask
    /// occlusionUI[5] and the store icon are shown.
    /// </summary>
    IEnumerator beginProgressFour(){
        cashIconSrcRect[0].gameObject.SetActive(true);
        lightUI[0].SetActive(true);
        yield return  new WaitForSeconds(0.3f);
        shadow.enabled = true;
        // The colour is set to clear first, so the fade to 0.5 alpha starts from fully
        // transparent.
        shadow.color = Color.clear;
        shadow.DOFade(0.5f, 0.25f);
        occlusionUI[PlayerPrefs.GetInt("noviceGuideProgress")+2].SetActive(true);
        yield return  new WaitForSeconds(2f);
        lightUI[0].SetActive(false);
        setTweenIcon(cashIconSrcRect[0],cashIconDesRect[0]);
        yield return  new WaitForSeconds(1f);
        shadow.enabled = false;
        FlowerStatEvent.LogStatPageEvent("click_shop");
        uiList[0].SetActive(true);
        clickEffct[PlayerPrefs.GetInt("noviceGuideProgress")].SetActive(true);
        occlusionUI[PlayerPrefs.GetInt("noviceGuideProgress")+2].SetActive(true);
        storeIcon.SetActive(true);
    }
    /// <summary>
    /// Step 4 leaves uiList alone, so the shop opened in step 3 stays visible. It shows
    /// clickEffct[4] with occlusionUI[6] and occlusionUI[7], and turns off shop scrolling until
    /// step 5 turns it back on.
    /// </summary>
    public void beginProgressFive(){
        PlayerPrefs.SetInt("noviceGuideProgress", 4);
        FlowerStatEvent.LogStatPageEvent("click_plant");
        foreach (var v in clickEffct){
            v.SetActive(false);
        } 
        foreach (var v in occlusionUI){
            v.SetActive(false);
        }
        clickEffct[PlayerPrefs.GetInt("noviceGuideProgress")].SetActive(true);
        occlusionUI[PlayerPrefs.GetInt("noviceGuideProgress")+2].SetActive(true);
        occlusionUI[PlayerPrefs.GetInt("noviceGuideProgress")+3].SetActive(true);
        shopScrollrect.enabled = false;
    }
    /// <summary>
    /// Uses fixed indices that match the step pattern for step 5: clickEffct[5], and occlusionUI[8]
    /// and occlusionUI[9] (5+3 and 5+4).
    /// </summary>
    public void beginProgressSix(){
        PlayerPrefs.SetInt("noviceGuideProgress", 5);
        FlowerStatEvent.LogStatPageEvent("click_land");
        foreach (var v in uiList){
            v.SetActive(false);
        } 
        foreach (var v in clickEffct){
            v.SetActive(false);
        }
        foreach (var v in occlusionUI){
            v.SetActive(false);
        }
        uiList[0].SetActive(true);
        clickEffct[5].SetActive(true);
        occlusionUI[8].SetActive(true);
        occlusionUI[9].SetActive(true);
        shopScrollrect.enabled = true;
    }
    /// <summary>
    /// Flies the three icons at the same moment. The shadow fade is skipped if the shadow is
    /// already on, so it does not restart from clear.
    /// </summary>
    IEnumerator beginProgressSix_2(){
        cashIconSrcRect[1].gameObject.SetActive(true);
        cashIconSrcRect[2].gameObject.SetActive(true);
        cashIconSrcRect[3].gameObject.SetActive(true);
        lightUI[1].SetActive(true);
        lightUI[2].SetActive(true);
        lightUI[3].SetActive(true);
        if (!shadow.enabled)
        {
            shadow.enabled = true;
            shadow.color = Color.clear;
            shadow.DOFade(0.5f, 0.25f);
        }
        
        yield return  new WaitForSeconds(2f);
        setTweenIcon(cashIconSrcRect[1],cashIconDesRect[1]);
        setTweenIcon(cashIconSrcRect[2],cashIconDesRect[2]);
        setTweenIcon(cashIconSrcRect[3],cashIconDesRect[3]);
        lightUI[1].SetActive(false);
        lightUI[2].SetActive(false);
        lightUI[3].SetActive(false);
        yield return  new WaitForSeconds(1f);
        shadow.enabled = false;
        // Ends the guided part: every UI entry is shown and every mask is hidden.
        isNovice = false;
        foreach (var v in uiList){
            v.SetActive(true);
        } 
        foreach (var v in occlusionUI){
            v.SetActive(false);
        }
        // Writes 7 first, then overwrites it with 9 if any of the three Main flags marks a variant
        // with no further finger steps.
        PlayerPrefs.SetInt("noviceGuideProgress", 7);
        if (Main.freeQuickenType == 2 || Main.speed_radical_ab==1 || Main.fullRedEnvelopeType == 2) {
            PlayerPrefs.SetInt("noviceGuideProgress", 9);
            isNovicEnd = true;
        } 
        // Delayed by one second and called by name through Invoke.
        Invoke(nameof(InitListAB),1f);
    }
    void InitListAB()
    {
        List.Instance.InitAB();
    }

    /// <summary>
    /// Maps the source's local position through the destination transform into world space, then
    /// into the source's own space, and tweens anchoredPosition there over 1 s. DOKill first stops
    /// any earlier flight on the same icon.
    /// </summary>
    void setTweenIcon(RectTransform cashIconSrcRectIcon,RectTransform cashIconDesRectIcon){
        cashIconSrcRectIcon.DOKill();
        cashIconSrcRectIcon.gameObject.SetActive(true);
        Vector3 targetTran = cashIconDesRectIcon.transform.TransformPoint(cashIconSrcRectIcon.localPosition);
        Vector2 target_v = cashIconSrcRectIcon.transform.InverseTransformPoint(targetTran);
        var v2 = new Vector2();
        cashIconSrcRectIcon.DOAnchorPos(target_v,1.0f)
            .SetEase(Ease.OutQuad).OnComplete(() =>
            {
                cashIconSrcRectIcon.gameObject.SetActive(false);
                // v2 is a zero vector, so the icon is hidden and snapped back to anchor zero and
                // can be flown again.
                cashIconSrcRectIcon.anchoredPosition = v2;
            });
    }
    
    /// <summary>
    /// With fullRedEnvelopeType 2 the stored value goes 6, then 9, then 7 and 9 again when the
    /// coroutine finishes, so the saved result is still 9.
    /// </summary>
    public void beginProgressSeven(){
        PlayerPrefs.SetInt("noviceGuideProgress", 6);
        FlowerStatEvent.LogStatPageEvent("unlock_allfunction");
        if (Main.fullRedEnvelopeType == 2) {
            isNovice = false;
            isNovicEnd = true;
            PlayerPrefs.SetInt("noviceGuideProgress", 9);
        }
        foreach (var v in uiList){
            v.SetActive(false);
        } 
        foreach (var v in clickEffct){
            v.SetActive(false);
        } 
        foreach (var v in occlusionUI){
            v.SetActive(false);
        } 
        uiList[0].SetActive(true);
        occlusionUI[0].SetActive(true);
        StartCoroutine("beginProgressSix_2");
    }
    public void beginProgressEight(){
        foreach (var v in clickEffct){
            v.SetActive(false);
        } 
        // Shows the finger for the previous step; at progress 7 this is clickEffct[6].
        clickEffct[PlayerPrefs.GetInt("noviceGuideProgress")-1].SetActive(true);
        Debug.Log(PlayerPrefs.GetInt("noviceGuideProgress"));
        
    }
    /// <summary>
    /// Only acts when freeQuickenType is 2. Click type 0 or 1 shows clickEffct[6], type 2 shows
    /// clickEffct[8], and any other value leaves every finger hidden.
    /// </summary>
    public void setFreeTip(){
        foreach (var v in clickEffct){
            v.SetActive(false);
        } 
        StopCoroutine("setLevelTime");
        if (Main.freeQuickenType == 2) {
            if (FreeGoldSpeedPopup.clickSunshineSpeedType == 0 || FreeGoldSpeedPopup.clickSunshineSpeedType == 1) {
                clickEffct[6].SetActive(true); 
                FlowerStatEvent.LogStatPageEvent("guide_sundouble");
            }else if (FreeGoldSpeedPopup.clickSunshineSpeedType == 2) {
                clickEffct[8].SetActive(true); 
                FlowerStatEvent.LogStatPageEvent("guide_speeddouble");
            }
        }
    }
    /// <summary>
    /// Points at the first booster whose timer is not running, checking the sunshine booster before
    /// the speed booster; when both are running no finger is shown.
    /// </summary>
    public void setFreeTipAB(){
        foreach (var v in clickEffct){
            v.SetActive(false);
        } 
        if (!Main.boosters[(int) BoosterType.SunshineX2].timer.isActive) {
            clickEffct[6].SetActive(true); 
            FlowerStatEvent.LogStatPageEvent("guide_sundouble");

        } else if (!Main.boosters[(int) BoosterType.SpeedX2].timer.isActive) {
            clickEffct[8].SetActive(true); 
            FlowerStatEvent.LogStatPageEvent("guide_speeddouble");
        }
    }
    public void setFreeTipInterface(int index){
        foreach (var v in clickEffct){
            v.SetActive(false);
        } 
        clickEffct[index].SetActive(true);
        
    }
    /// <summary>
    /// Switches between the finger for the previous step and the finger for the current step; at
    /// progress 7, isFree true shows clickEffct[6] and hides clickEffct[7].
    /// </summary>
    public void changeFingers(bool isFree){
        clickEffct[PlayerPrefs.GetInt("noviceGuideProgress")-1].SetActive(isFree);
        clickEffct[PlayerPrefs.GetInt("noviceGuideProgress")].SetActive(!isFree);
        if (!isFree) {
            FlowerStatEvent.LogStatPageEvent("click_sundouble");
        }else {
            FlowerStatEvent.LogStatPageEvent("get_sundouble");
        }
    }
    public void beginProgressNine(){
        PlayerPrefs.SetInt("noviceGuideProgress", 8);
        foreach (var v in clickEffct){
            v.SetActive(false);
        } 
        clickEffct[PlayerPrefs.GetInt("noviceGuideProgress")].SetActive(true);
    }
    /// <summary>
    /// Same toggle one index higher; at progress 8 it switches between clickEffct[8] and
    /// clickEffct[9].
    /// </summary>
    public void changeFingers_2(bool isFree){
        clickEffct[PlayerPrefs.GetInt("noviceGuideProgress")].SetActive(isFree);
        clickEffct[PlayerPrefs.GetInt("noviceGuideProgress")+1].SetActive(!isFree);
        if (!isFree) {
            FlowerStatEvent.LogStatPageEvent("click_speeddouble");
        }else {
            FlowerStatEvent.LogStatPageEvent("get_speeddouble");
        }
    }
    public void beginProgressEnd(){
        foreach (var v in clickEffct){
            v.SetActive(false);
        } 
        PlayerPrefs.SetInt("noviceGuideProgress", 9);
        isNovicEnd = true;
    }

    public void setShopNovice(){
        if (Main.isNovicHide || myTipState ==  GuideTipState.AunshineTip) {
            return;
        }
        StartCoroutine("setShopTime");
    }
    /// <summary>
    /// Skipped while the shop finger clickEffct[3] is showing, so the level hint does not replace
    /// it.
    /// </summary>
    public void setLevelNovice(){
        if (Main.isNovicHide || myTipState ==  GuideTipState.AunshineTip) {
            return;
        }
        if (!clickEffct[3].activeSelf) {
            StartCoroutine("setLevelTime");
        }
    }
    /// <summary>
    /// Started by name so that stopMianUI can stop it by name. After 10 s it claims the hint state,
    /// which blocks clickToAddAunshineTip.
    /// </summary>
    IEnumerator setShopTime()
    {
        yield return  new WaitForSeconds(10);
        myTipState = GuideTipState.LevelShopTip;
        updateLocation = true;
        foreach (var v in clickEffct){
            v.SetActive(false);
        } 
        clickEffct[3].SetActive(true);
        FlowerStatEvent.LogStatPageEvent("guide_shop");
    }
    /// <summary>
    /// The level hint waits 5 s, half the shop delay, and shows clickEffct[2].
    /// </summary>
    IEnumerator setLevelTime()
    {
        yield return  new WaitForSeconds(5);
        myTipState = GuideTipState.LevelShopTip;
        updateLocation = true;
        foreach (var v in clickEffct){
            v.SetActive(false);
        } 
        clickEffct[2].SetActive(true);
        FlowerStatEvent.LogStatPageEvent("guide_levelup");
    }

    /// <summary>
    /// Stops only the two shop and level timers; a pending sunshine hint keeps running.
    /// </summary>
    public void stopMianUI()
    {
        foreach (var v in clickEffct){
            v.SetActive(false);
        }
        myTipState = GuideTipState.NoGuideTip; 
        StopCoroutine("setLevelTime");
        StopCoroutine("setShopTime");
    }
    public void stopTip()
    { 
        foreach (var v in clickEffct){
            v.SetActive(false);
        }
    }
    /// <summary>
    /// Returns before the guide ends, while a shop or level hint is active, and in the
    /// freeQuickenType 2 variant unless the click type is 3.
    /// </summary>
    public void clickToAddAunshineTip(){
        if (!isNovicEnd || myTipState ==  GuideTipState.LevelShopTip) {
            return;
        }
        if (Main.freeQuickenType == 2 && FreeGoldSpeedPopup.clickSunshineSpeedType != 3) {
            return;
        }
        StartCoroutine(waitAunshineTip());
    }
    
    IEnumerator waitAunshineTip()
    {
        // The state is set before the wait, so the shop and level hints are already blocked during
        // the 3 s delay.
        myTipState = GuideTipState.AunshineTip; 
        yield return  new WaitForSeconds(3);
        foreach (var v in clickEffct){
            v.SetActive(false);
        }
        // GamePlay.plantGoodToPrice is read right after this call, so the call must come first.
        List.Instance.plants.GetQuickUpgradePlant(); 
        updateLocation = false;
        FloorBase.Instance.ToClickSunshine(GamePlay.plantGoodToPrice.floor);
        var pos = GamePlay.plantGoodToPrice.plant.transform.position;
        // Places the finger one world unit above the chosen plant.
        clickEffct[10].transform.position = new Vector3(pos.x,pos.y+1f,pos.z);
        clickEffct[10].SetActive(true);
        FlowerStatEvent.LogStatPageEvent("guide_flower");
        yield return  new WaitForSeconds(1);
        updateLocation = true;
    }

    public void stopWaitAunshineTip(){
        clickEffct[10].SetActive(false);
        updateLocation = true;
        myTipState = GuideTipState.NoGuideTip;
        // Stops every coroutine on this object, including any guide animation. The hiding loop
        // below does not cancel the hints that novicIconSet re-arms, because those only show after
        // 5 or 10 s.
        StopAllCoroutines();
        novicIconSet();
        foreach (var v in clickEffct){
            v.SetActive(false);
        }
    }

    public void setShopPlantTip(){
        if (!isNovicEnd) {
            return;
        }
        foreach (var v in clickEffct){
            v.SetActive(false);
        }
        // CancelInvoke followed by Invoke makes repeated calls restart the 0.78 s delay, so only
        // the last call produces a hint.
        StopAllCoroutines();
        CancelInvoke(nameof(waitShopPlantTip));
        Invoke(nameof(waitShopPlantTip),0.78f);
    }
    void waitShopPlantTip(){
        if(!plants.activeSelf){
            return;
        }
        int plantCount = 0;
        // Counts occupied places across Main.floors floors, four places per floor.
        for(int j = 0; j < Main.floors; j++) {
            for (int i = 0; i < 4; i++) {
                if (FloorBase.Instance.floors[j].places[i].HavePlant()) {
                    plantCount += 1;
                }
            }
        }
        Debug.Log("植物数量"+plantCount);
        //有未解锁的地块弹出提示
         if (FloorBase.Instance.floors[Main.floors-1].floorLock.label.text == "解锁4块空地" && plantCount >= (Main.floors-1)*4) {
            clickEffct[11].transform.localPosition = new Vector3(clickEffct[11].transform.localPosition.x,4.63f+3.03f*(Main.floors -3),clickEffct[11].transform.localPosition.z) ;
            clickEffct[11].SetActive(true);   
            List.Instance.ShowPlus("需解锁更多土地");
            FloorBase.Instance.ToGuideTIP();
        } else if (Main.level< FloorBase.Instance.floors[Main.floors-1].floorLock.levelReq && plantCount >= (Main.floors-1)*4) {
            clickEffct[11].transform.localPosition = new Vector3(clickEffct[11].transform.localPosition.x,4.63f+3.03f*(Main.floors -3),clickEffct[11].transform.localPosition.z) ;
            clickEffct[11].SetActive(true);   
            List.Instance.ShowPlus("账号需达到"+ FloorBase.Instance.floors[Main.floors-1].floorLock.levelReq+"级并解锁更多土地");
            FloorBase.Instance.ToGuideTIP();
        } else {
            
            // When the last floor is neither label-locked nor level-locked, the general plant
            // finger clickEffct[12] is shown instead.
            clickEffct[12].SetActive(true);
            FloorBase.Instance.ToGuideTIP();
        }
        FlowerStatEvent.LogStatPageEvent("guide_plant");
    }

    /// <summary>
    /// Runs the same two lock checks as waitShopPlantTip but only shows the message, with no finger
    /// and no stat event.
    /// </summary>
    public void levelTip(){
        int plantCount = 0;
        for(int j = 0; j < Main.floors; j++) {
            for (int i = 0; i < 4; i++) {
                if (FloorBase.Instance.floors[j].places[i].HavePlant()) {
                    plantCount += 1;
                }
            }
        }
        if (FloorBase.Instance.floors[Main.floors-1].floorLock.label.text == "解锁4块空地" && plantCount >= (Main.floors-1)*4) {
            List.Instance.ShowPlus("需解锁更多土地");  
        } else if (Main.level< FloorBase.Instance.floors[Main.floors-1].floorLock.levelReq && plantCount >= (Main.floors-1)*4) {
            List.Instance.ShowPlus("账号需达到"+ FloorBase.Instance.floors[Main.floors-1].floorLock.levelReq+"级并解锁更多土地");   
        } 
    }


    public void clickShopTip(){
        if (!isNovicEnd) {
            return;
        }
        foreach (var v in clickEffct){
            v.SetActive(false);
        }
        clickEffct[3].SetActive(true);
    }
}
