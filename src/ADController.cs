/*
 * Each of the four public load methods hands Ad.Load the request's code id, UserID and a new
 * ADListener holding that request's GameDataInfo and both callbacks, so requests in flight do not
 * share state. The listener writes each stage into info.statADParam.state and passes info to
 * eventBackFun, then fills close_by_btn, ad_valid and duration for backFun. Feed ads are kept in
 * feedAds until DisposeExpressFeedAd takes them out and disposes them. Instance is only set in
 * Awake.
 */
using System;
using System.Collections.Generic;
using TTAd;
using UnityEngine;

/// <summary>
/// 穿山甲广告: loads and shows each requested ad, reports its events and answers the caller once
/// with close_by_btn, ad_valid and duration.
/// </summary>
public class ADController : MonoBehaviour
{
    public static ADController Instance;
    public string UserID;
    /// <summary>
    /// Keyed by code id; a later feed ad with the same code id takes the earlier entry's place.
    /// </summary>
    private Dictionary<string, Ad> feedAds = new Dictionary<string, Ad>();

    void Awake()
    {
        Instance = this;
    }

    public void loadAndShowOpenVoid(GameDataInfo info, Action<GameDataInfo> backFun, Action<GameDataInfo> eventBackFun)
    {
        LoadAndShow(AdKind.Splash, info, backFun, eventBackFun);
    }

    public void LoadAndShowExpressFeedAd(GameDataInfo info, Action<GameDataInfo> backFun, Action<GameDataInfo> eventBackFun)
    {
        LoadAndShow(AdKind.Feed, info, backFun, eventBackFun);
    }

    public void loadAndShowVideoAd(GameDataInfo info, Action<GameDataInfo> backFun, Action<GameDataInfo> eventBackFun)
    {
        LoadAndShow(AdKind.RewardVideo, info, backFun, eventBackFun);
    }

    public void loadAndShowFullVideoAd(GameDataInfo info, Action<GameDataInfo> backFun, Action<GameDataInfo> eventBackFun)
    {
        LoadAndShow(AdKind.FullScreenVideo, info, backFun, eventBackFun);
    }

    public void DisposeExpressFeedAd(string codeID)
    {
        Ad ad;
        // An unknown code id does nothing.
        if (feedAds.TryGetValue(codeID, out ad))
        {
            feedAds.Remove(codeID);
            ad.Dispose();
        }
    }

    private void LoadAndShow(AdKind kind, GameDataInfo info, Action<GameDataInfo> backFun, Action<GameDataInfo> eventBackFun)
    {
        Ad.Load(kind, info.ad_code_id, UserID, new ADListener(this, info, backFun, eventBackFun));
    }

    class ADListener : IAdListener
    {
        private ADController controller;
        private GameDataInfo info;
        private Action<GameDataInfo> backFun;
        private Action<GameDataInfo> eventBackFun;
        /// <summary>
        /// Set in the constructor, so the duration counts from the request and includes loading.
        /// </summary>
        private long startTime;
        private long longTime;
        /// <summary>
        /// Becomes 1 in OnCompleted; OnClosed passes it on as ad_valid.
        /// </summary>
        private int playOver = 0;
        private bool isFeed = false;

        public ADListener(ADController controller, GameDataInfo info, Action<GameDataInfo> backFun, Action<GameDataInfo> eventBackFun)
        {
            this.controller = controller;
            this.info = info;
            this.backFun = backFun;
            this.eventBackFun = eventBackFun;
            startTime = SystemTool.getNowTimes();
            // Runs before Ad.Load is called, so ad_request is always reported first.
            OnEvent(ADEventType.ad_request);
        }

        public void OnLoaded(Ad ad)
        {
            // A feed ad stays on screen until FlowerAD.CloseAD disposes it by its code id.
            isFeed = ad.Kind == AdKind.Feed;
            if (isFeed)
            {
                controller.feedAds[ad.CodeId] = ad;
            }
            ad.Show();
        }

        public void OnError(int code, string message)
        {
            Debug.Log("ADController OnError: " + code + " " + message);
            info.statADParam.msg = message;
            OnEvent(ADEventType.ad_get_error);
            // A failed load answers with close_by_btn 0 and ad_valid 0.
            OnBack(0, 0);
        }

        public void OnShown()
        {
            OnEvent(ADEventType.ad_expose);
            if (isFeed)
            {
                // A feed ad answers as soon as it shows; its later OnClosed only reports ad_close,
                // because backFun is cleared by then.
                OnBack(0, 1);
            }
        }

        public void OnCompleted()
        {
            // Completed, then closed: OnBack(1, 1), with the duration fixed here, at completion.
            playOver = 1;
            longTime = SystemTool.getNowTimes() - startTime;
        }

        public void OnClosed()
        {
            OnEvent(ADEventType.ad_close);
            OnBack(1, playOver);
        }

        private void OnEvent(ADEventType state)
        {
            info.statADParam.state = state;
            if (eventBackFun != null)
            {
                eventBackFun(info);
            }
        }

        // Answers the caller once. ad_valid is 1 for an ad played to its end or a feed ad on
        // screen; without completion the time is measured up to now.
        private void OnBack(int close_by_btn, int ad_valid)
        {
            if (backFun == null)
            {
                return;
            }
            if (playOver != 1)
            {
                longTime = SystemTool.getNowTimes() - startTime;
            }
            info.close_by_btn = close_by_btn;
            info.ad_valid = ad_valid;
            info.duration = (int)longTime;
            Action<GameDataInfo> call = backFun;
            // Cleared before the call, so any further OnBack, even one made from inside call,
            // returns early.
            backFun = null;
            call(info);
        }
    }
}
