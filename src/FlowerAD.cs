/*
 * Routes ad requests from game code to one of two ad controllers and passes their results back.
 * ShowAD stores the caller's callback in sendCallFun under info.ad_slot, attaches a new
 * GameStatADParam, and picks a controller method by ad_platform and ad_type. The controller later
 * calls one of the OnShow* methods, which look up the callback by slot, forward the result, report
 * it through FlowerConnect.SendUpdateAppAD and log page events. Video and full-screen ads are
 * wrapped in PauseGame and ReStartGame. Setting isADHide short-circuits both ShowAD and CloseAD.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//广告
public static class FlowerAD
{

    /// <summary>
    /// Compared with info.ad_platform; CloseAD acts only on the tt value.
    /// </summary>
    public const string AD_PLATFORM_TT = "tt"; //穿山甲
    public const string AD_PLATFORM_GDT = "gdt"; //广点通

    /// <summary>
    /// In this file only AD_TYPE_START is read, as the ad_type value for splash ads.
    /// </summary>
    public const string AD_TYPE_START = "start"; //开屏
    public const string AD_TYPE_GETBONUS = "get_bonus"; //广告广告
    public const string AD_TYPE_GETTIMEBONUS = "get_bonus_countdown"; //倒计时领取红包
    public const string AD_TYPE_CASH_CASHX2 = "cashx2"; //拆红包可看视频广告获得双倍红包
    public const string AD_TYPE_COUNTDOWN_CASHX2 = "countdown_cashx2"; //倒计时红包可看视频加速
    public const string AD_TYPE_COUNTDOWN_SUNSHINEX2 = "countdown_sunshinex2"; //场景星光倒计时可看视频加速
    public const string AD_TYPE_CASH_GOLDX2 = "sunshinex2"; //拆红包可看视频广告获得双倍星光
    public const string AD_TYPE_OFFLINEX2 = "offlinex2"; //可看视频广告获得双倍离线收益
    public const string AD_TYPE_LEVELX2 = "levelx2"; //升级双倍		
    public const string AD_TYPE_GOLDX2 = "promote_sunshine"; //星光双倍
    public const string AD_TYPE_SPEEDX2 = "promote_speed"; //速度双倍
    public const string AD_TYPE_ALLFLOWER = "flower50"; //领取满50级花30分钟       
    public const string AD_TYPE_ALLFLOWER_REDENVELOPES = "flower_full"; //集齐所有花领取红包
    public const string AD_TYPE_ULOCK_FLOWERTIME = "unlock_flower"; //解锁鲜花  15分钟   
    public const string AD_TYPE_LACK_GOLD = "lack_sunshine"; //领取5000星光
    public const string AD_TYPE_LACK_LAND = "unlock_land"; //解锁花地     
    public const string AD_TYPE_REFRESH_SPEED = "refresh_speed"; //刷新速度1分钟
    public const string AD_TYPE_SPEEDX2_BANNER = "get_cash"; //头部banner双倍加速
    public const string AD_TYPE_UPGRADEBONUS_PIC = "upgrade_bonus"; //升级红包奖励翻倍
    public const string AD_TYPE_BONUSCSDH_PIC = "bonus_cash"; //合成兑换红包价值翻倍
    public const string AD_TYPE_BONUS_SUNSHINE_PIC = "bonus_sunshine"; //合成兑换星光价值翻倍
    public const string AD_TYPE_LACK_SUNSHINE_PIC = "lack_sunshine"; //星光领取价值翻倍
    public const string AD_TYPE_LEVEL_CLOSE2 = "level";

    /// <summary>
    /// Ad formats matched against info.ad_type in ShowAD; AD_START has the same text as
    /// AD_TYPE_START, which is the constant actually compared.
    /// </summary>
    public const string AD_START = "start"; //开屏
    public const string AD_PIC = "pic"; //插屏
    public const string AD_VIDEO = "video"; //video激励广告
    public const string AD_FULL = "full";//全屏广告

    /// <summary>
    /// When true, the controllers are skipped and the caller gets a new, empty GameDataInfo instead
    /// of its request.
    /// </summary>
    public static bool isADHide = false;

    public static GameDataInfo gameDataInfo;
    public static Transform transform;

    public static void LoadAD()
    {
    }

    public static void InitAD(string uid)
    {
        // Only the tt controller receives the user id here.
        ADController.Instance.UserID = uid;
    }

    public static void CloseAD(GameDataInfo info,
        CallSendMsgEventHandler callFun)
    {
        if (isADHide)
        {
            callFun(new GameDataInfo());
            return;
        }

        // Only tt feed ads are released, by ad_code_id; for gdt the call just hands info back.
        if (info.ad_platform == AD_PLATFORM_TT)
        {
            ADController.Instance.DisposeExpressFeedAd(info.ad_code_id); //释放
        }

        callFun(info);
    }

    public static void ShowAD(GameDataInfo info,
      CallSendMsgEventHandler callFun)
    {
        if (isADHide)
        {
            callFun(new GameDataInfo());
            return;
        }

        // One callback per slot: a second ShowAD on the same slot replaces the earlier callback,
        // and entries are never removed.
        sendCallFun[info.ad_slot] = callFun;
        // A new stat record is made per request; path holds the slot, and the stat callbacks log
        // under it.
        info.statADParam = new GameStatADParam();
        info.statADParam.path = info.ad_slot;
        info.statADParam.ad_id = info.ad_code_id;

        // If ad_platform or ad_type matches none of the branches, the callback is stored but
        // nothing is shown and it is never called.
        if (info.ad_platform == AD_PLATFORM_TT) //穿山甲广告
        {
            info.statADParam.ad_pf = AD_PLATFORM_TT;

            // Splash ads do not pause, so OnShowOpenVideAD has nothing to undo.
            if (info.ad_type == AD_TYPE_START) //开屏
            {
                info.statADParam.ad_type = AD_TYPE_START;
                ADController.Instance.loadAndShowOpenVoid(
                    info,
                    OnShowOpenVideAD,//call
                    OnOpenVideoADStatEvent); //打点统计
            }
            else if (info.ad_type == AD_PIC) //图片
            {
                // Picture ads pass no stat callback, so they log no LogStatEvent entries here.
                info.statADParam.ad_type = AD_PIC;
                ADController.Instance.LoadAndShowExpressFeedAd(
                    info,
                    OnShowAD,//call
                    null);
            }
            else if (info.ad_type == AD_VIDEO) //视频广告
            {
                info.statADParam.ad_type = AD_VIDEO;
                // The loading popup and muted audio stay until OnShowVideAD runs ReStartGame.
                PauseGame();
                ADController.Instance.loadAndShowVideoAd(
                    info,
                OnShowVideAD,//call
                OnVideoADStatEvent); //打点统计
            }
            else if (info.ad_type == AD_FULL) //全屏
            {
                info.statADParam.ad_type = AD_FULL;
                PauseGame();
                ADController.Instance.loadAndShowFullVideoAd(
                    info,
                    OnShowAD,//call
                    OnFullADStatEvent); //打点统计
            }
        }
        else if (info.ad_platform == AD_PLATFORM_GDT) //广点通广告
        {
            info.statADParam.ad_pf = AD_PLATFORM_GDT;
            if (info.ad_type == AD_TYPE_START) //开屏
            {
                info.statADParam.ad_type = AD_TYPE_START;
                ADControllerGDT.Instance.loadAndShowOpenVoid(
                    info,
                    OnShowOpenVideAD,//call
                    OnOpenVideoADStatEvent); //打点统计
            }
            else if (info.ad_type == AD_PIC) //图片
            {
                info.statADParam.ad_type = AD_PIC;
                ADControllerGDT.Instance.LoadAndShowExpressFeedAd(
                    info,
                    OnShowAD,//call
                    null);
            }
            else if (info.ad_type == AD_VIDEO) //视频广告
            {
                // The GDT SDK is initialised right before each video or full-screen ad, but not
                // before picture ads; ADControllerGDT initialises it for the splash ad.
                ADControllerGDT.Instance.InidSDK();
                PauseGame();
                info.statADParam.ad_type = AD_VIDEO;
                // gdt video results go through waitOnShowVideAD, which delays OnShowVideAD by 0.2
                // seconds; tt video calls it directly.
                ADControllerGDT.Instance.loadAndShowVideoAd(
                    info,
                    waitOnShowVideAD,//call
                    OnVideoADStatEvent); //打点统计
            }
            else if (info.ad_type == AD_FULL) //全屏
            {
                ADControllerGDT.Instance.InidSDK();
                PauseGame();
                info.statADParam.ad_type = AD_FULL;
                ADControllerGDT.Instance.loadAndShowFullVideoAd(
                    info,
                    OnShowAD,//call
                    OnFullADStatEvent); //打点统计
            }
        }

    }

    /// <summary>
    /// The three stat handlers share one body: they turn statADParam.state into slot_id and action,
    /// then log path, both codes and the parameter map. With state still unknow, both codes are
    /// null.
    /// </summary>
    public static void OnOpenVideoADStatEvent(GameDataInfo info)
    {
        if (info.statADParam != null)
        {
            info.statADParam.slot_id = info.statADParam.GetSlotID();
            info.statADParam.action = info.statADParam.GetActionCode();


            FlowerStatEvent.LogStatEvent(
                    info.statADParam.path,
                    info.statADParam.slot_id,
                    info.statADParam.action,
                    info.statADParam.GetParamDict(),
                    null);
        }
    }

    public static void OnVideoADStatEvent(GameDataInfo info)
    {
        if (info.statADParam != null)
        {
            info.statADParam.slot_id = info.statADParam.GetSlotID();
            info.statADParam.action = info.statADParam.GetActionCode();

            FlowerStatEvent.LogStatEvent(
                    info.statADParam.path,
                    info.statADParam.slot_id,
                    info.statADParam.action,
                    info.statADParam.GetParamDict(),
                    null);
        }
    }
    public static void OnFullADStatEvent(GameDataInfo info)
    {
        if (info.statADParam != null)
        {
            info.statADParam.slot_id = info.statADParam.GetSlotID();
            info.statADParam.action = info.statADParam.GetActionCode();

            FlowerStatEvent.LogStatEvent(
                    info.statADParam.path,
                    info.statADParam.slot_id,
                    info.statADParam.action,
                    info.statADParam.GetParamDict(),
                    null);
        }
    }

    /// <summary>
    /// Shared by all requests; filled by ShowAD and read by the OnShow* handlers.
    /// </summary>
    public static Dictionary<string, CallSendMsgEventHandler> sendCallFun = new Dictionary<string, CallSendMsgEventHandler>();

    /// <summary>
    /// Forwards the result first, then reports it, and logs the screen page event only when
    /// ad_valid is 1.
    /// </summary>
    public static void OnShowOpenVideAD(GameDataInfo info)
    {
        if (sendCallFun.ContainsKey(info.ad_slot))
        {
            sendCallFun[info.ad_slot](info);
        }
        FlowerConnect.SendUpdateAppAD(info, OnUpdateAppAD); //广告统计回调
        if (info.ad_valid == 1)
        {
            FlowerStatEvent.LogStatPageEvent("screen", null);
        }
    }

    public static IEnumerator OnShowVideADGDT(GameDataInfo info)
    {
        // WaitForSeconds uses Unity's scaled time, so the delay does not end while Time.timeScale
        // is 0.
        yield return new WaitForSeconds(0.2f);
        OnShowVideAD(info);  
    }

    /// <summary>
    /// Needs transform assigned and carrying a MonoBehaviour, or StartCoroutine cannot run.
    /// </summary>
    public static void waitOnShowVideAD(GameDataInfo info)
    {
        // transform is ADControllerGDT's, set in its Awake.
        transform.GetComponent<MonoBehaviour>().StartCoroutine(OnShowVideADGDT(info));
    }

    public static void OnShowVideAD(GameDataInfo info)
    {
        Debug.Log("网络回调1");
        if (sendCallFun.ContainsKey(info.ad_slot))
        {
            sendCallFun[info.ad_slot](info);
        }
        // ReStartGame runs after the caller's callback, so the popup is still open while the
        // callback runs.
        ReStartGame();
        FlowerConnect.SendUpdateAppAD(info, OnUpdateAppAD); //广告统计回调
        if (info.ad_valid == 1)
        {
            FlowerStatEvent.LogStatPageEvent("incentive_video", null);
        }
        // Checked independently of ad_valid, so a valid ad closed by button logs both page events.
        if (info.close_by_btn == 1)
        {                
            FlowerStatEvent.LogStatPageEvent("incentive_video.help_pop_close", null);
        }
        // Stamps the local time of the latest video result, valid or not.
        Main.videoPlaybackTime = System.DateTime.Now;
    }

    public static void OnShowAD(GameDataInfo info)
    {
        // Unlike OnShowVideAD, the game resumes before the callback; picture ads also reach here
        // without having paused.
        ReStartGame();
        if (sendCallFun.ContainsKey(info.ad_slot))
        {
            sendCallFun[info.ad_slot](info);
        }
        FlowerConnect.SendUpdateAppAD(info, OnUpdateAppAD); //广告统计回调
    }

    public static void OnUpdateAppAD(GameDataInfo info) //接口返回回调
    {
        Debug.Log("网络回调2");
    }

    public static void ReportADServer() //回传信息给后台
    {
    }

    /// <summary>
    /// Each call must be balanced by ReStartGame in the result handler.
    /// </summary>
    public static void PauseGame()
    {
        FlowerConnect.ShowLoadingPopup();
        SoundBase.Instance.SetAudioDisabled();
    }

    public static void ReStartGame()
    {
        FlowerConnect.CloseLoadingPopup();
        SoundBase.Instance.SetAudioEnabled();
    }
}
