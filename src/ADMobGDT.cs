/*
 * Runs Tencent GDT reward-video, full-screen interstitial and splash ads for one ad code and
 * reports each ad's progress back through a shared GameDataInfo. Each load method sets adType and
 * the callbacks, creates the SDK ad object, and attaches a nested listener that keeps a reference
 * back to this instance. The listeners write adParam.state and call OnEvent, which hands gameInfo
 * to the event callback. On close, and on some errors, they call onAdBack, which fills in the
 * result fields, invokes the result callback once and then releases the ad object for types 2 and
 * 3. isLoaded, autoShow and startTime are shared by every ad type, so one instance should run one
 * ad at a time. The GameDataInfo constructor is needed before loading, because the listeners
 * dereference adParam and onAdBack writes into gameInfo.
 */
using System;
using System.Collections.Generic;
using Tencent.GDT;
using UnityEngine;
using UnityEngine.UI;

using Newtonsoft.Json;

public class ADMobGDT : MonoBehaviour
{

    /// <summary>
    /// Never changes, so SetVideoMuted(!volumeOn) always passes false and reward videos play with
    /// sound.
    /// </summary>
    private readonly bool volumeOn = true;
    private string adID;
    /// <summary>
    /// The object passed to both callbacks. After the GameDataInfo constructor, adParam is the same
    /// object as gameInfo.statADParam, so every state the listeners write can be read through
    /// gameInfo.
    /// </summary>
    private GameDataInfo gameInfo = null;
    private GameStatADParam adParam = null;
    private const string TAG = "ADMobGDT:";
    public ADMobGDT(string _adID)
    {
        this.adID = _adID;
    }
    public string GetAdID(){
        return this.adID;
    }

    /// <summary>
    /// Takes the ad code from the info object. It creates and attaches an empty GameStatADParam
    /// when none exists, so the listeners can assign adParam.state without a null check.
    /// </summary>
    public ADMobGDT(GameDataInfo _info)
    {
        gameInfo = _info;
        this.adID = gameInfo.ad_code_id;
        this.adParam = gameInfo.statADParam;
        if (adParam == null)
        {
            adParam = new GameStatADParam();
            gameInfo.statADParam = adParam;
        }
    }

    
    public void loadAndShowBanner(Action<GameDataInfo> _backFun, Action<GameDataInfo> _eventBackFun = null)
    {
        autoShow = true;
        isdestroy = false;
        backFunInfo = _backFun;
        eventBackInfo = _eventBackFun;
    }

#region 视频广告
    private RewardVideoAd rewardVideoAd;
    /// <summary>
    /// This instance's ad has loaded; each instance loads one ad at a time.
    /// </summary>
    private bool isLoaded = false;
    private Action<bool> backFun;
    /// <summary>
    /// The result callback is one-shot: onAdBack clears it after invoking it. Any later close or
    /// error report then returns early and has no effect.
    /// </summary>
    private Action<GameDataInfo> backFunInfo;
    /// <summary>
    /// Optional; receives gameInfo on every state change reported through OnEvent.
    /// </summary>
    private Action<GameDataInfo> eventBackInfo;
    /// <summary>
    /// Set to 2 for reward video, 3 for full-screen interstitial and 4 for splash. onAdBack reads
    /// it to decide which ad object to release.
    /// </summary>
    private int adType = 0;
    /// <summary>
    /// Clears isLoaded before creating a fresh ad object. The listener is built before LoadAd runs,
    /// and its constructor already reports ad_request and starts the clock, so durations count from
    /// the request rather than from the exposure.
    /// </summary>
    public void loadViodAd()
    {
        adType = 2;
        isLoaded = false;
        Debug.Log("初始化事件类型" + this.adID);
        rewardVideoAd = new RewardVideoAd(this.adID);
        rewardVideoAd.SetListener(new ExampleRewardVideoADListener(this));
        rewardVideoAd.SetVideoMuted(!volumeOn);

        Debug.Log("初始化事件类型1" + this.adID);
        rewardVideoAd.LoadAd();
        Debug.Log("初始化事件类型2" + this.adID);
    }


    /// <summary>
    /// A new listener is created for every load, so playOver and longTime start at zero for each
    /// ad.
    /// </summary>
    class ExampleRewardVideoADListener : IRewardVideoAdListener
    {
        private ADMobGDT example;
        public ExampleRewardVideoADListener(ADMobGDT example)
        {
            this.example = example;
            Debug.Log("视频广告加载开始");
            this.example.adParam.state = ADEventType.ad_request;
            example.OnEvent();

            //广告开始计时
            Main._Instance.ADToastTime();
            // startTime lives on the outer instance and is shared with the other ad types, so
            // starting another ad on this instance resets it.
            this.example.startTime = SystemTool.getNowTimes();
        }
 
        /// <summary>
        /// Marks the ad ready, then shows it straight away when autoShow is set, as
        /// loadAndShowVideoAd does. autoShow stays true until onAdBack clears it.
        /// </summary>
        public void OnAdLoaded()
        {
            example.isLoaded = true;

            if (example.autoShow)
            {
                example.ShowRewardVideoAd();
            }
            Debug.Log("视频广告加载完成");

            List.Instance.StopLoadFailVideoTip();
            //广告关闭计时
            Main._Instance.ADStopToastTime();
            string msg = "OnAdLoaded";
            ToastHelper.ShowToast(msg);
            Debug.unityLogger.Log(Constants.tagForLog, msg);
        }
 
        public void OnVideoCached()
        {
            string msg = "OnVideoCached";
            ToastHelper.ShowToast(msg);
            Debug.unityLogger.Log(Constants.tagForLog, msg);
        }
 
        public void OnAdShown()
        {
            string msg = "OnAdShown";
            ToastHelper.ShowToast(msg);
            Debug.unityLogger.Log(Constants.tagForLog, msg);
        }
 
        public void OnAdExposured()
        {
            Debug.Log("rewardVideoAd show");

            // Resets the reward flag at exposure, so only a reward or completion that comes after
            // the ad is shown counts.
            playOver = 0;
            example.adParam.state = ADEventType.ad_expose;
            example.OnEvent();
        }
 
        int playOver = 0;
        long longTime = 0;
        /// <summary>
        /// OnRewarded and OnVideoCompleted both set playOver to 1 and freeze longTime at that
        /// moment. For example, with startTime 1000 and a reward at 31000, longTime is 30000, in
        /// whatever unit SystemTool.getNowTimes returns.
        /// </summary>
        public void OnRewarded()
        {
            playOver = 1;
            longTime = SystemTool.getNowTimes() - example.startTime;
            Debug.Log(TAG + "player ovder OnRewarded:" + SystemTool.getNowTimes() +  ":startTime:" + (example.startTime));
        }
 
        public void OnAdClicked()
        {
            Debug.Log("rewardVideoAd bar click");

            example.adParam.state = ADEventType.ad_download;
            example.OnEvent();
        }
 
        public void OnVideoCompleted()
        {
            Debug.Log("rewardVideoAd complete");

            playOver = 1;
            longTime = SystemTool.getNowTimes() - example.startTime;
            Debug.Log(TAG + "player ovder OnVideoComplete:" + SystemTool.getNowTimes() +  ":startTime:" + (example.startTime));
        }
 
        /// <summary>
        /// If no reward or completion arrived, longTime is measured at close; otherwise it keeps
        /// the value frozen at reward time. The result is reported as closed by button (1) with
        /// playOver as ad_valid.
        /// </summary>
        public void OnAdClosed()
        {
            Debug.Log("rewardVideoAd close");


            if (playOver != 1)
            {
                longTime = SystemTool.getNowTimes() - example.startTime;
                Debug.Log(TAG + "player ovder over:"  + SystemTool.getNowTimes() +  ":startTime:" + (example.startTime) + ":longTime:" + longTime);
            }
            example.adParam.state = ADEventType.ad_close;
            example.OnEvent();
            Debug.Log(TAG + "player ovder over:back" + SystemTool.getNowTimes() +  ":startTime:" + (example.startTime) + ":longTime:" + longTime + "playover" + playOver);
            example.onAdBack(1, playOver, longTime);
        }
 
        /// <summary>
        /// Reports ad_get_error with the SDK message through OnEvent only. onAdBack is not called
        /// here, so backFunInfo remains set.
        /// </summary>
        public void OnError(AdError error)
        {
            string msg = error.GetErrorMsg();
            string toastMsg = "OnError" + msg;
            ToastHelper.ShowToast(toastMsg);
            Debug.unityLogger.Log(Constants.tagForLog, toastMsg);
            Debug.Log(string.Format("OnRewardError: {0}", msg));
            example.adParam.state = ADEventType.ad_get_error;
            example.adParam.msg = msg;
            example.OnEvent();
        }
    }

    /// <summary>
    /// Shows the ad only when an ad object exists and loading has finished. The toast depends on
    /// Main.incentiveVideoType: 1 gets one message, and any other value gets the other.
    /// </summary>
    public void ShowRewardVideoAd()
    {
        if (rewardVideoAd != null && isLoaded)
        {
            Debug.unityLogger.Log(Constants.tagForLog, "rewardad ecpmlevel=" + rewardVideoAd.GetECPMLevel());
            rewardVideoAd.ShowAD();
            if (Main.incentiveVideoType == 1)
            {
                SystemTool.callAndShowToast("视频结束后即可获得红包", 1);
            }
            else
            {
                SystemTool.callAndShowToast("完整视频播放后可获得额外奖励", 1);
            }
        }
        else
        {
            string msg = "请先加载广告";
            // When both checks fail, the waiting message takes priority over the load-first
            // message.
            if (!isLoaded)
            {
                msg = "等待广告加载完成";
            }
            ToastHelper.ShowToast(msg);
            Debug.unityLogger.Log(Constants.tagForLog, msg);
        }
    }

    /// <summary>
    /// Registers this instance with List.Instance before loading. OnAdLoaded later calls
    /// List.Instance.StopLoadFailVideoTip. autoShow makes the ad appear as soon as it loads.
    /// </summary>
    public void loadAndShowVideoAd(Action<GameDataInfo> _backFun, Action<GameDataInfo> _eventBackFun = null)
    {
        this.autoShow = true;
        this.backFunInfo = _backFun;
        this.eventBackInfo = _eventBackFun;
        List.Instance.gdtLoadFailVideoTip(this);
        this.loadViodAd();
    }
    /// <summary>
    /// Only drops the reference and clears isLoaded. onAdBack calls this for adType 2 after the
    /// result is delivered.
    /// </summary>
    public void DisposeViodAd()
    {
        isLoaded = false;

        if (rewardVideoAd != null)
        {
            rewardVideoAd = null;
        }
    }
    #endregion 视频广告结束

    #region 插屏视频
    private UnifiedInterstitialAd fullScreenVideoAd;
    public void DisposeFullVideoAd()
    {
        isLoaded = false;
        if (fullScreenVideoAd != null)
        {
            fullScreenVideoAd = null;
        }
    }
    /// <summary>
    /// Unlike the reward path, no ad_request event is sent here. startTime is instead set when the
    /// ad finishes loading.
    /// </summary>
    public void LoadFullVideoAd()
    {
        adType = 3;
        isLoaded = false;
        fullScreenVideoAd = new UnifiedInterstitialAd(this.adID);
        UnifiedInterstitialAdListener listener = new UnifiedInterstitialAdListener(this);
        fullScreenVideoAd.SetListener(listener);
        fullScreenVideoAd.SetVideoMuted(false);
        fullScreenVideoAd.LoadFullScreenAd();
        SystemTool.callAndShowToast("5秒后可关闭广告", 1);
    }
   
    /// <summary>
    /// Uses the same isLoaded flag as the reward video; the interstitial listener calls this
    /// directly from OnAdLoaded.
    /// </summary>
    public void ShowFullScreenVideoAd()
    {
        if (fullScreenVideoAd != null && isLoaded)
        {
            Debug.unityLogger.Log(Constants.tagForLog, "UnifiedInterstitialFullScreenVideoAd ecpmlevel=" + fullScreenVideoAd.GetECPMLevel());
            fullScreenVideoAd.ShowFullScreenAd();
        }
        else
        {
            string msg = "请先加载广告";
            if (!isLoaded)
            {
                msg = "等待广告加载完成";
            }
            ToastHelper.ShowToast(msg);
            Debug.unityLogger.Log(Constants.tagForLog, msg);
        }
    }

    /// <summary>
    /// playOver here is per listener and becomes 1 only through OnVideoCompleted; it is passed as
    /// ad_valid on close.
    /// </summary>
    class UnifiedInterstitialAdListener : IUnifiedInterstitialAdListener
    {
        private ADMobGDT example;
        public UnifiedInterstitialAdListener(ADMobGDT example)
        {
            this.example = example;
            playOver = 0;
        }
        private const string TAG = "FullScreenAdInteractionListener：";
        /// <summary>
        /// Always shows the ad on load, whatever autoShow holds. startTime is taken here, so the
        /// reported duration runs from load to close.
        /// </summary>
        public void OnAdLoaded()
        {
            example.isLoaded = true;

            string msg = "OnAdLoaded";
            ToastHelper.ShowToast(msg);
            example.startTime = SystemTool.getNowTimes();
            Debug.unityLogger.Log(Constants.tagForLog, msg);


            example.ShowFullScreenVideoAd();
        }
        /// <summary>
        /// Reports ad_get_error and then ends the flow with close_by_btn 0, ad_valid 0 and a
        /// duration of 0.
        /// </summary>
        public void OnError(AdError error)
        {
            string msg = "OnError" + error.GetErrorMsg();
            ToastHelper.ShowToast(msg);
            Debug.unityLogger.Log(Constants.tagForLog, msg);
            example.adParam.state = ADEventType.ad_get_error;
            example.adParam.msg = error.GetErrorMsg();
            example.OnEvent();
            // Nothing was shown, so nothing was watched.
            example.onAdBack(0, 0);
        }

        public void OnAdShown()
        {
            string msg = "OnAdShown";
            ToastHelper.ShowToast(msg);
            Debug.unityLogger.Log(Constants.tagForLog, msg);
        }

        public void OnAdExposured()
        {
            string msg = "OnAdExposured";
            ToastHelper.ShowToast(msg);
            Debug.unityLogger.Log(Constants.tagForLog, msg);
            Debug.Log(TAG + "OnAdShow");
            example.adParam.state = ADEventType.ad_expose;
            example.OnEvent();
        }

        public void OnAdClicked()
        {
            string msg = "OnAdClicked";
            ToastHelper.ShowToast(msg);
            Debug.unityLogger.Log(Constants.tagForLog, msg);
            Debug.Log(TAG + "OnAdShow");
            example.adParam.state = ADEventType.ad_download;
            example.OnEvent();
        }

        public void OnAdLeaveApp()
        {
            string msg = "OnAdLeaveApp";
            ToastHelper.ShowToast(msg);
            Debug.unityLogger.Log(Constants.tagForLog, msg);
        }

        public void OnAdClosed()
        {
            string msg = "OnAdClosed";
            ToastHelper.ShowToast(msg);
            Debug.unityLogger.Log(Constants.tagForLog, msg);
            Debug.Log(TAG + "OnAdClose");

            example.adParam.state = ADEventType.ad_close;
            example.OnEvent();
            // The duration is computed at close from the startTime set in OnAdLoaded. For example,
            // a load at 5000 and a close at 20000 gives 15000.
            example.onAdBack(1, playOver, SystemTool.getNowTimes() - example.startTime);
        }


        public void OnVideoInit()
        {
            string msg = "OnVideoInit";
            ToastHelper.ShowToast(msg);
            Debug.unityLogger.Log(Constants.tagForLog, msg);
        }

        public void OnVideoLoading()
        {
            string msg = "OnVideoLoading";
            ToastHelper.ShowToast(msg);
            Debug.unityLogger.Log(Constants.tagForLog, msg);
        }

        public void OnVideoStarted()
        {
            string msg = "OnVideoStarted";
            ToastHelper.ShowToast(msg);
            Debug.unityLogger.Log(Constants.tagForLog, msg);
        }

        public void OnVideoPaused()
        {
            string msg = "OnVideoPaused";
            ToastHelper.ShowToast(msg);
            Debug.unityLogger.Log(Constants.tagForLog, msg);
        }
        int playOver = 0;
        float longTime = 0;
        public void OnVideoCompleted()
        {
            string msg = "OnVideoCompleted";
            ToastHelper.ShowToast(msg);
            Debug.unityLogger.Log(Constants.tagForLog, msg);
            Debug.Log(TAG + "OnVideoComplete");
            playOver = 1;
        }

        /// <summary>
        /// Reports ad_release_error through OnEvent but does not call onAdBack, so the flow ends
        /// only when a later close or error arrives.
        /// </summary>
        public void OnVideoError()
        {
            string msg = "OnVideoError";
            ToastHelper.ShowToast(msg);
            Debug.unityLogger.Log(Constants.tagForLog, msg);


            Debug.Log(TAG + "OnVideoError");
            example.adParam.state = ADEventType.ad_release_error;
            example.OnEvent();

        }

        public void OnVideoDetailPageShown()
        {
            string msg = "OnVideoDetailPageShown";
            ToastHelper.ShowToast(msg);
            Debug.unityLogger.Log(Constants.tagForLog, msg);
        }

        public void OnVideoDetailPageClosed()
        {
            string msg = "OnVideoDetailPageClosed";
            ToastHelper.ShowToast(msg);
            Debug.unityLogger.Log(Constants.tagForLog, msg);
        }
        /// <summary>
        /// Each callback only shows a toast and writes a log line; none of them touches the outer
        /// ad state.
        /// </summary>
        private class ExampleBannerListener : IUnifiedBannerAdListener
        {
            public void OnAdLoaded()
            {
                string msg = "OnAdLoaded";
                ToastHelper.ShowToast(msg);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            public void OnError(AdError error)
            {
                string msg = "OnError" + error.GetErrorMsg();
                ToastHelper.ShowToast(msg);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            public void OnAdExposured()
            {
                string msg = "OnAdExposured";
                ToastHelper.ShowToast(msg);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            public void OnAdClicked()
            {
                string msg = "OnAdClicked";
                ToastHelper.ShowToast(msg);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            public void OnAdLeaveApp()
            {
                string msg = "OnAdLeaveApp";
                ToastHelper.ShowToast(msg);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            public void OnAdClosed()
            {
                string msg = "OnAdClosed";
                ToastHelper.ShowToast(msg);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            public void OnDetailPageShown()
            {
                string msg = "OnDetailPageShown";
                ToastHelper.ShowToast(msg);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            public void OnDetailPageClosed()
            {
                string msg = "OnDetailPageClosed";
                ToastHelper.ShowToast(msg);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }
        }
    }

    /// <summary>
    /// Stores the callbacks before loading, because the listener's OnAdLoaded shows the ad
    /// immediately and its close calls onAdBack.
    /// </summary>
    public void loadAndShowFullVideoAd(Action<GameDataInfo> _backFun, Action<GameDataInfo> _eventBackFun = null)
    {
        this.autoShow = true;
        this.backFunInfo = _backFun;
        this.eventBackInfo = _eventBackFun;
        this.LoadFullVideoAd();
    }
    #endregion 插屏广告结束
    private bool autoShow = false;
    /// <summary>
    /// Set by listener constructors or load callbacks and subtracted from the current time to
    /// compute durations passed to onAdBack.
    /// </summary>
    long startTime = 0;

    #region 开屏广告
    private SplashAd splashAd;
    /// <summary>
    /// Sets adType to 4, so onAdBack keeps splashAd after reporting. The listener constructor
    /// reports ad_request and starts the clock before LoadAd.
    /// </summary>
    public void loadAndShowOpenVoid(Action<GameDataInfo> _backFun, Action<GameDataInfo> _eventBackFun = null)
    {
        this.adType = 4;
        this.autoShow = true;
        this.backFunInfo = _backFun;
        this.eventBackInfo = _eventBackFun;
        splashAd = new SplashAd(this.adID);
        splashAd.SetListener(new SplashAdListener(this));
        splashAd.LoadAd();
    }

    class SplashAdListener : IAdListener
    {
        private ADMobGDT example;
        int playOver = 0;
        public SplashAdListener(ADMobGDT example)
        {
            this.example = example;
            this.example.adParam.state = ADEventType.ad_request;
            example.OnEvent();
            this.example.startTime = SystemTool.getNowTimes();
        }

        /// <summary>
        /// Attaches the SDK's view over the game before calling ShowAd; autoShow is not checked.
        /// </summary>
        public void OnAdLoaded()
        {
            // 开屏广告盖在游戏上播放
            AndroidDemoUtils.ShowView(example.splashAd.GetAdView());
            example.splashAd.ShowAd();
        }

        /// <summary>
        /// Ends the flow with close_by_btn 0 and ad_valid 0, but still reports the time elapsed
        /// since the request.
        /// </summary>
        public void OnError(AdError error)
        {
            Debug.Log(string.Format("OnSplashError: {0}", error.GetErrorMsg()));
            example.adParam.state = ADEventType.ad_get_error;
            example.adParam.msg = error.GetErrorMsg();
            example.OnEvent();
            example.onAdBack(0, 0, SystemTool.getNowTimes() - example.startTime);
        }

        public void OnAdShown()
        {
        }

        public void OnAdExposured()
        {
            example.adParam.state = ADEventType.ad_expose;
            example.OnEvent();
        }

        public void OnAdClicked()
        {
            example.adParam.state = ADEventType.ad_download;
            example.OnEvent();
        }

        public void OnVideoCompleted()
        {
            playOver = 1;
        }

        /// <summary>
        /// Removes the view first, then reports ad_close and the result. ad_valid is 1 only if
        /// OnVideoCompleted fired.
        /// </summary>
        public void OnAdClosed()
        {
            AndroidDemoUtils.RemoveAdView(example.splashAd.GetAdView());
            example.adParam.state = ADEventType.ad_close;
            example.OnEvent();
            example.onAdBack(1, playOver, SystemTool.getNowTimes() - example.startTime);
        }
    }
    #endregion 开屏广告结束

    #region 信息流通用广告
    public void LoadAndShowExpressFeedAd(Action<GameDataInfo> _backFun, Action<GameDataInfo> _eventBackFun = null)
    {
        this.autoShow = true;
        this.backFunInfo = _backFun;
        this.eventBackInfo = _eventBackFun;
    }

    #endregion

    private bool isdestroy = false;
    /// <summary>
    /// Returns at once when no result callback is set, which makes every call after the first a
    /// no-op. For example, if an error is followed by a close, only the error is delivered.
    /// Otherwise it clears autoShow, writes the three result fields into gameInfo and narrows
    /// duration to int with an unchecked cast.
    /// </summary>
    public void onAdBack(int close_by_btn = 0, int ad_valid = 0, long duration = 0)
    {
        if (backFunInfo == null)
        {
            return;
        }
        this.autoShow = false;
        this.gameInfo.close_by_btn = close_by_btn;
        this.gameInfo.ad_valid = ad_valid;
        this.gameInfo.duration = (int)duration;
        Debug.Log("" + TAG + duration + "：gameInfo.duration：" + this.gameInfo.duration);
        backFunInfo.Invoke(this.gameInfo);
        backFunInfo = null;
        // Only adType 2 and 3 drop the ad object here; 1, 4 and 5 keep theirs.
        switch (adType)
        {
            case 1:
            case 4:
            case 5:
                break;
            case 2:
                DisposeViodAd();
                break;
            case 3:
                DisposeFullVideoAd();
                break;
        }

    }
    /// <summary>
    /// Sends the whole gameInfo rather than the state alone; receivers read the new state from its
    /// statADParam. Nothing happens when no event callback is set.
    /// </summary>
    public void OnEvent()
    {


        if (this.eventBackInfo != null)
        {
            Debug.Log("视频回调" + this.adParam.state);
            this.eventBackInfo.Invoke(this.gameInfo);
        }
    }
}
