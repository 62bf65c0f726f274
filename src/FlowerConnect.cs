/*
 * Handles the game's requests to its flower server. Each SendX method builds its parameters,
 * passes them to SendMsg, and stores the caller's callback in sendCallFun under a fixed key. The
 * matching OnX handler decodes the reply through GetReturnData, refreshes the shared gameInfo
 * cache and calls that stored callback. SendMsg fills the reused commParam with credentials kept
 * in PlayerPrefs, turns the body into MsgPack, Base64 and then Slat-encrypted text, signs the
 * non-null fields with SigCheck and hands them to HttpConnect; GetReturnData reverses that
 * encoding on the reply's data.text. OnAppVersion is the startup handler that stores first-time
 * credentials and applies feature flags and tuning values, while ShowAD and OnShowAD route ad
 * display through cached or freshly requested ad data.
 */
using DG.Tweening;
using GameDevWare.Serialization;
using GameDevWare.Serialization.MsgPack;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using WP_SigCheck;

/// <summary>
/// 花的连接
/// </summary>
public static class FlowerConnect{
    /// <summary>
    /// Base address for SendMsgForStatEvent only; the request's model path is appended to it to
    /// form the full URL.
    /// </summary>
    public static string REQUEST_EVENT_RUL_PATH = "https://ping.api.example/ping/flower";
    /// <summary>
    /// Base address for SendMsg; every SendX method here appends its own model path, such as
    /// "/app/bonus", to it.
    /// </summary>
    public static string REQUEST_RUL_PATH = "https://flower.api.example";

    /// <summary>
    /// Keys are either the sending method's name (for example "SendDrawCash"), an ad slot, or an ad
    /// slot plus "serverFun". A new send of the same kind overwrites the earlier callback, so only
    /// the latest caller of a kind is notified. This class never removes entries.
    /// </summary>
    public static Dictionary<string, CallSendMsgEventHandler> sendCallFun = new Dictionary<string, CallSendMsgEventHandler>();  //发送请求后的回调列表
    /// <summary>
    /// 通信用令牌
    /// </summary>
    public static string token {
        // Empty until OnAppVersion stores the server-issued token for a first-time user; SendMsg
        // copies the current value into commParam on every request.
        get {
            return PlayerPrefs.GetString("Connect-token", "");
        }
        set {
            PlayerPrefs.SetString("Connect-token", value);
        }
    }

    /// <summary>
    /// 授权秘钥
    /// </summary>
    public static string authkey {
        // "-1" is the not-yet-authorized sentinel. OnAppVersion replaces it only while it is still
        // "-1", and SendMsg keeps refreshing uuid from commParam only while it is "-1". The value
        // is also passed into both SigCheck calls.
        get {
            return PlayerPrefs.GetString("Connect-authkey", "-1");
        }
        set {
            PlayerPrefs.SetString("Connect-authkey", value);
        }
    }

    /// <summary>
    /// 设备id
    /// </summary>
    public static string uuid {
        // While authkey is still "-1", SendMsg overwrites this with commParam.uuid on every
        // request; once an authkey is stored, the saved value is kept and sent from then on.
        get {
            return PlayerPrefs.GetString("Connect-uuid", "");
        }
        set {
            PlayerPrefs.SetString("Connect-uuid", value);
        }
    }

    /// <summary>
    /// 玩家id
    /// </summary>
    public static int uid {
        // Defaults to 0 until OnAppVersion stores the server-assigned id; SendMsg sends it with
        // every request and OnAppVersion forwards it to PlatformTool.
        get {
            return PlayerPrefs.GetInt("Connect-uid", 0);
        }
        set {
            PlayerPrefs.SetInt("Connect-uid", value);
        }
    }

    /// <summary>
    /// 红包信息
    /// </summary>
    public static GameDataInfo gameInfo =new GameDataInfo();

    /// <summary>
    /// Created lazily by SendMsg or SendMsgForStatEvent and then reused for every request, so each
    /// call resets token, uid, ctime, stay_time, uuid, text and sig before signing. OnAppVersion
    /// reads its uuid, relying on the version request having created it. The gameInfo field above
    /// is the cache that every OnX handler writes into.
    /// </summary>
    public static CommParamInfo commParam = null;

    /// <summary>
    /// 加密密匙
    /// </summary>
    public static string secret = "YOUR_SECRET_HERE";

    /// <summary>
    /// 网络认证
    /// </summary>
    public static bool networkVerson = false;

    /// <summary>
    /// 红包请求的一个自增nonce
    /// </summary>
    public static int bonusNonce {
        // Starts at 1 and survives restarts. GetCashVideo and SendGetCashPack send the current
        // value and then increment it, and their handlers decrement it on a transport error.
        // Example: stored 5, request sends nonce 5 and stores 6; if the reply is
        // HttpConnect.RetError the stored value goes back to 5, so the next attempt reuses 5.
        get {
            return PlayerPrefs.GetInt("Connect-bonusnonce", 1);
        }
        set {
            PlayerPrefs.SetInt("Connect-bonusnonce", value);
        }
    }

    /// <summary>
    /// 红包x2请求的一个自增nonce
    /// </summary>
    public static int bonusNonceX2 {
        // Used only by SendGetCashPackX2, which sends the current value and then increments it.
        // OnGetCashPackX2 steps it back by one when the reply is HttpConnect.RetError.
        get {
            return PlayerPrefs.GetInt("Connect-bonusnoncex2", 1);
        }
        set {
            PlayerPrefs.SetInt("Connect-bonusnoncex2", value);
        }
    }

    /// <summary>
    /// 体现请求的一个自增nonce
    /// </summary>
    public static int drawCashNonce {
        // SendDrawCash sends the current value and then increments it. OnDrawCash has no step
        // back, so a failed withdrawal still leaves the counter advanced.
        get {
            return PlayerPrefs.GetInt("Connect-drawcashnonce", 1);
        }
        set {
            PlayerPrefs.SetInt("Connect-drawcashnonce", value);
        }
    }


    /// <summary>
    /// Only triggers the version request, which drives the whole startup path in OnAppVersion.
    /// </summary>
    public static void TestMsg() {
        SendAppVersion();
    }
    /// <summary>
    /// 发送获取中心版本号
    /// </summary>
    public static void SendAppVersion() {
        // GET with a null body, so SendMsg sends commParam.text as null. The reply goes to
        // OnAppVersion; no sendCallFun entry is registered for it.
        TopBar.Instance.ShowDebugLog("SendAppVersion : /app/version\n");
        string model = "/app/version";
        TopBar.Instance.ShowDebugLog("SendAppVersion2 : /app/version\n");
        SendMsg<GameDataInfo>(RequestType.GET, model, null, OnAppVersion);
        TopBar.Instance.ShowDebugLog("SendAppVersion3 : /app/version\n");

    }

    /// <summary>
    /// 开始游戏
    /// </summary>
    public static void OnAppVersion(string ret) {
        // On a transport error or a non-zero code, GetReturnData leaves gameInfo unusable and
        // nothing here runs, so startup state stays as it was. The order inside matters: the
        // forced-update check comes first, then hide flags, then credentials, then configuration,
        // and networkVerson is set last.
        Debug.Log("OnAppVersion: " + ret);
        ServerInfo s_info = GetReturnData(ret);
        if (s_info.code == 0 && s_info.gameInfo != null) {
            GameDataInfo gdinfo = s_info.gameInfo;
            // A forced update returns before ads are initialized, credentials are stored,
            // configuration is applied or networkVerson is set, so the game stays in its
            // pre-network state behind the update popup.
            if (s_info.data.force_update == 1) {
                UpdatePopup.Instance.ShowForUrl(s_info.data.alert, s_info.data.download);
                return;
            }

            // The hide flags are written only when hide is 1; any other value leaves Main's and
            // FlowerAD's current flags unchanged.
            if (s_info.data.hide == 1) {
                Main.isADHide = (s_info.data.hide_modules.ad == 1) ? true : false;
                Main.isNovicHide = (s_info.data.hide_modules.ad == 1) ? true : false;
                Main.isCashHide = (s_info.data.hide_modules.cash == 1) ? true : false;
                FlowerAD.isADHide = Main.isADHide;
            }

            if (gdinfo != null) {
                // commParam is already non-null here because SendMsg created it when the version
                // request was sent.
                FlowerAD.InitAD(commParam.uuid);
                gameInfo.SetADData(gdinfo);


                // This is the first-time-user branch. It runs only while the local authkey is
                // still the "-1" sentinel and the server returned a non-empty key. Once the key is
                // stored, later launches take the else branch, so the initial sunshine and level
                // are granted only once.
                if (FlowerConnect.authkey == "-1" && gdinfo.authkey != "")
                {//用授权密匙判断是否是老玩家线上用户
                    FlowerConnect.authkey = gdinfo.authkey;
                    FlowerConnect.token = gdinfo.token;
                    FlowerConnect.uid = gdinfo.uid;
                    Main.bubbles = gdinfo.init_sunshine;        //给阳光,只有新用户给
                    Main.level = gdinfo.init_level;             //给等级，只有新用户给
                    Main.redBagAlert = gdinfo.red_bag_alert;

                    AuthorizePopupIndex.Instance.Show();

                    // MaskSecret keeps the key and token values out of the log.
                    Debug.Log(MaskSecret(FlowerConnect.authkey));
                    Debug.Log(MaskSecret(FlowerConnect.token));
                    Debug.Log(FlowerConnect.uid);

                    // Both branches start the novice guide; they differ only in whether the stored
                    // "noviceGuideProgress" is first forced to 9.
                    if (gdinfo.is_guide == 1)
                    {
                        NoviceGuidePopup.Instance.NoviceStart();
                    } else
                    {
                        PlayerPrefs.SetInt("noviceGuideProgress", 9);
                        NoviceGuidePopup.Instance.NoviceStart();
                    }
                }
                else
                {
                    // Returning user: the start-slot ad is requested only when ad_show is 1 and
                    // ad_slot is "start", and onStartAD closes the loading popup when that ad
                    // finishes. Otherwise the popup is hidden right away.
                    if (gameInfo.ad_show == 1 && gameInfo.ad_slot == "start")
                    {
                        ShowAD("start", "start", onStartAD, null);
                    }
                    else
                    {
                        LoadingPopup.Instance.Hide();
                    }
                    // When no progress key exists yet, it is set to 9 before the guide starts; an
                    // existing key is left as it is.
                    if (!PlayerPrefs.HasKey("noviceGuideProgress"))
                    {
                        PlayerPrefs.SetInt("noviceGuideProgress", 9);
                        NoviceGuidePopup.Instance.NoviceStart();
                    }
                    else
                    {
                        NoviceGuidePopup.Instance.NoviceStart();
                    }
                }


                // Runs after the user branch, so new and returning users both get the A/B settings
                // and the timers that InitAB starts.
                InitAB(gdinfo);

                // Money, cash number and the sun and generate blocks are applied for every
                // successful startup, whichever branch ran above.
                gameInfo.SetMoney(gdinfo.money);
                gameInfo.SetCashNumber(gdinfo.cash_number);
                gameInfo.sun = gdinfo.sun;
                gameInfo.generate = gdinfo.generate;

                // GamePlay's base, double and duration values are replaced only when base_cnt is
                // at least 1, so a zero base keeps the existing values. The shine and bonus values
                // are copied whenever the sun block exists.
                if (gameInfo.sun != null) {
                    if (gameInfo.sun.base_cnt >= 1) {
                        GamePlay.goldBase = gameInfo.sun.base_cnt;
                        GamePlay.goldDouble = gameInfo.sun.double_cnt;
                        GamePlay.goldDuration = gameInfo.sun.duration;
                    }

                    GamePlay.shinelack = gameInfo.sun.shine_lack;
                    GamePlay.shineRedBag = gameInfo.sun.shine_red_bag;
                    Main.sunshineBonusCnt = gameInfo.sun.bonus_cnt;
                    Main.sunshineBonusFrequency = gameInfo.sun.bonus_frequency;
                }

                if (gameInfo.generate != null) {
                    // Same rule as the sun block: the speed base, double and duration are replaced
                    // only when base_cnt is at least 1, while the bonus count and frequency are
                    // always copied.
                    if (gameInfo.generate.base_cnt >= 1) {
                        GamePlay.speedBase = gameInfo.generate.base_cnt;
                        GamePlay.speedDouble = gameInfo.generate.double_cnt;
                        GamePlay.speedDuration = gameInfo.generate.duration;
                    }

                    Main.speedBonusCnt = gameInfo.generate.bonus_cnt;
                    Main.speedBonusFrequency = gameInfo.generate.bonus_frequency;
                }

                List.Instance.InitAB();

                // Placed after the credential branch, so for a first-time user this already sends
                // the newly stored server uid rather than the default 0.
                PlatformTool.platformSendUidMessage(uid);
                // Set only after the full startup response has been applied; the forced-update and
                // failure paths never reach it.
                networkVerson = true;

                GamePlay.Instance.updateRes.UpdateInfos();
            }
        }
    }

    /// <summary>
    /// Copies the server's A/B choices and timing configuration into Main and GamePlay, then starts
    /// the countdown bar and free-speed popup last, after every value they might use has been
    /// assigned.
    /// </summary>
    private static void InitAB(GameDataInfo gameDataInfo) {
        Main.redBagAlert = gameDataInfo.red_bag_alert;
        Main.quickButtonType = gameDataInfo.quick_level_button;
        Main.shine_lack_alert = gameDataInfo.shine_lack_alert;
        Main.fullRedEnvelopeType = gameDataInfo.flower_full_lv_ab;
        Main.freeQuickenType = gameDataInfo.free_speed_ab;
        Main.free_speed_get_time = gameDataInfo.free_speed_get_time;
        Main.speed_radical_ab = gameDataInfo.speed_radical_ab;
        Main.speed_conf = gameDataInfo.speed_conf;
        Main.update_source_conf = gameDataInfo.update_source_conf;
        GamePlay.timeRedCash = gameDataInfo.countdown_bonus;
        GamePlay.flowerCashTimer = gameDataInfo.flower_full_time_range;
        TimrCashPackBar.Instance.beginTimeCash();
        FreeGoldSpeedPopup.Instance.getStart();
    }

    /// <summary>
    /// 强制开屏广告的回调
    /// </summary>
    /// <param name="info"></param>
    public static void onStartAD(GameDataInfo info) {
        // Registered by OnAppVersion as the start-slot ad callback; it only closes the loading
        // popup that was left open while the ad played.
        Debug.Log("强制开屏广告关闭");
        LoadingPopup.Instance.Close();
    }

    /// <summary>
    /// 发送盆栽种花消息
    /// </summary>
    /// <param name="flowerID">花的ID</param>
    public static void SendPlantFlower(int flowerID, int level, CallSendMsgEventHandler callFun) {
        // The body is a plain dictionary, so only these three keys are serialized. The callback is
        // stored under "SendPlantFlower" after SendMsg is called, and OnPlantFlower looks it up by
        // that name.
        string model = "/member/flower";
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["flower_id"] = flowerID;
        param["level"] = level;
        param["online_time"] = Main.Instance.getOnLineTime();

        SendMsg<Dictionary<string, object>>(RequestType.POST, model, param, OnPlantFlower);
        sendCallFun["SendPlantFlower"] = callFun;
    }

    /// <summary>
    /// This is the pattern shared by most handlers below. They act only when the code is 0 and the
    /// decoded gameInfo is present, refresh the shared cache, and then call the stored callback. On
    /// any failure the callback is not called at all, so callers receive no notification of errors.
    /// </summary>
    public static void OnPlantFlower(string ret) {
        Debug.Log("OnPlantFlower: " + ret);
        ServerInfo s_info = GetReturnData(ret);
        if (s_info.code == 0 && s_info.gameInfo != null) {
            GameDataInfo gdinfo = s_info.gameInfo;
            if (gdinfo != null) {
                gameInfo.SetMoney(gdinfo.money);
                gameInfo.SetCashNumber(gdinfo.cash_number);
                gameInfo.SetNewbonus(gdinfo.new_bonus);
                gameInfo.SetBonus(gdinfo);
                gameInfo.SetADData(gdinfo);
                if (sendCallFun.ContainsKey("SendPlantFlower")) {
                    sendCallFun["SendPlantFlower"](gdinfo);
                }
            }
        }
    }

    /// <summary>
    /// 更新游戏信息
    /// </summary>
    public static void SendUpdateGameInfo(CallSendMsgEventHandler callFun) {
        // The values are gathered into a GameDataInfo and then filtered by name through
        // GetTypeInfoForDict, so only these four fields are sent. Any of them that is null would
        // be dropped.
        GameDataInfo info = new GameDataInfo();
        info.sunshine = Main.bubbles;
        info.level = Main.level;
        info.land_number = Main.floors;
        info.online_time = Main.Instance.getOnLineTime();

        Dictionary<string, object> param = GetTypeInfoForDict<GameDataInfo>(info, new string[] { "sunshine", "level", "land_number", "online_time" });

        string logstr = "";
        logstr += "game info: \n";
        logstr += "sunshine: " + info.sunshine + "\n";
        logstr += "level: " + info.level + "\n";
        logstr += "land_number: " + info.land_number + "\n";
        logstr += "online_time: " + info.online_time + "\n";
        Debug.Log(logstr);

        Debug.Log(info.sunshine);
        string model = "/member/game";
        SendMsg<Dictionary<string, object>>(RequestType.POST, model, param, OnUpdateGameInfo);
        sendCallFun["SendUpdateGameInfo"] = callFun;
    }

    /// <summary>
    /// 更新游戏信息返回
    /// </summary>
    public static void OnUpdateGameInfo(string ret) {
        Debug.Log("OnUpdateGameInfo: " + ret);
        ServerInfo s_info = GetReturnData(ret);
        if (s_info.code == 0 && s_info.gameInfo != null) {
            GameDataInfo gdinfo = s_info.gameInfo;
            if (gdinfo != null) {
                gameInfo.SetMoney(gdinfo.money);
                gameInfo.SetCashNumber(gdinfo.cash_number);
                gameInfo.SetNewbonus(gdinfo.new_bonus);
                gameInfo.SetBonus(gdinfo);
                gameInfo.SetADData(gdinfo);
                if (sendCallFun.ContainsKey("SendUpdateGameInfo")) {
                    sendCallFun["SendUpdateGameInfo"](gdinfo);
                }
            }
        }
    }

    /// <summary>
    /// 发送获取现金包领取结果（视频）
    /// </summary>
    public static void GetCashVideo(CallSendMsgEventHandler callFun, int redType) {
        // The nonce is read before the increment, so the request carries the old value. Example:
        // with a stored 3, the request sends nonce 3 and stores 4, and the log line below prints
        // 4.
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["cash_number"] = 1;
        param["nonce"] = bonusNonce;
        bonusNonce++;
        param["bonus_type"] = redType;

        string logstr = "";
        logstr += "game param info: \n";
        logstr += "nonce: " + bonusNonce + "\n";
        logstr += "cash_number: " + 1 + "\n";
        Debug.Log(logstr);

        string model = "/app/bonus_ad";
        SendMsg<Dictionary<string, object>>(RequestType.GET, model, param, OnGetCashVideo);
        sendCallFun["GetCashVideo"] = callFun;
    }

    /// <summary>
    /// 获取现金包领取结果（视频）
    /// </summary>
    public static void OnGetCashVideo(string ret) {
        Debug.Log("OnGetCashPack: " + ret);
        // The rollback happens before GetReturnData is called, so this path neither shows the
        // network error popup nor calls the callback.
        if (ret == HttpConnect.RetError) {
            bonusNonce--;
            return;
        }
        ServerInfo s_info = GetReturnData(ret);
        if (s_info.code == 0 && s_info.gameInfo != null) {
            GameDataInfo gdinfo = s_info.gameInfo;
            if (gdinfo != null) {
                gameInfo.SetMoney(gdinfo.money);
                gameInfo.SetCashNumber(gdinfo.cash_number);
                gameInfo.SetNewbonus(gdinfo.new_bonus);
                gameInfo.SetBonus(gdinfo);
                gameInfo.SetADData(gdinfo);
                if (sendCallFun.ContainsKey("GetCashVideo")) {
                    sendCallFun["GetCashVideo"](gdinfo);
                }
            }
        }
    }

    /// <summary>
    /// 发送获取现金包领取结果（不摧毁花）
    /// </summary>
    public static void SendGetCashPack(CallSendMsgEventHandler callFun, int redType) {
        // Same nonce handling as GetCashVideo, sharing the same bonusNonce counter, but it targets
        // "/app/bonus" and its reply goes to OnGetCashPack.
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["cash_number"] = 1;
        param["nonce"] = bonusNonce;
        bonusNonce++;
        param["bonus_type"] = redType;

        string logstr = "";
        logstr += "game param info: \n";
        logstr += "nonce: " + bonusNonce + "\n";
        logstr += "cash_number: " + 1 + "\n";
        Debug.Log(logstr);

        string model = "/app/bonus";
        SendMsg<Dictionary<string, object>>(RequestType.GET, model, param, OnGetCashPack);
        sendCallFun["SendGetCashPack"] = callFun;
    }

    /// <summary>
    /// 获取现金包领取结果（不摧毁花）
    /// </summary>
    public static void OnGetCashPack(string ret) {
        Debug.Log("OnGetCashPack: " + ret);
        // A transport error hands the nonce back so the next bonus request reuses it. As in
        // OnGetCashVideo, no popup is shown and the callback is not called.
        if (ret == HttpConnect.RetError) {
            bonusNonce--;
            return;
        }
        ServerInfo s_info = GetReturnData(ret);
        if (s_info.code == 0 && s_info.gameInfo != null) {
            GameDataInfo gdinfo = s_info.gameInfo;
            if (gdinfo != null) {
                gameInfo.SetMoney(gdinfo.money);
                gameInfo.SetCashNumber(gdinfo.cash_number);
                gameInfo.SetNewbonus(gdinfo.new_bonus);
                gameInfo.SetBonus(gdinfo);
                gameInfo.SetADData(gdinfo);
                if (sendCallFun.ContainsKey("SendGetCashPack")) {
                    sendCallFun["SendGetCashPack"](gdinfo);
                }
            }
        }
    }

    /// <summary>
    /// 发送获取满级花的现金包
    /// </summary>
    public static void SendGetFlowerCashPack(CallSendMsgEventHandler callFun, int[] redID) {
        // The whole int array is placed in the body dictionary and MsgPack-serialized as one list
        // value.
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["flower_id_list"] = redID;

        string model = "/member/flower/full";
        SendMsg<Dictionary<string, object>>(RequestType.GET, model, param, OnGetFlowerCashPack);
        sendCallFun["SendGetFlowerCashPack"] = callFun;
    }

    /// <summary>
    /// 获取满级花的现金包返回
    /// </summary>
    public static void OnGetFlowerCashPack(string ret) {
        Debug.Log("OnGetFlowerCashPack: " + ret);
        // There is no nonce on this request, so a transport error simply returns without notifying
        // the caller.
        if (ret == HttpConnect.RetError) {
            return;
        }
        ServerInfo s_info = GetReturnData(ret);
        if (s_info.code == 0 && s_info.gameInfo != null) {
            GameDataInfo gdinfo = s_info.gameInfo;
            if (gdinfo != null) {
                // Unlike most handlers, only money and cash number are refreshed here; new bonus,
                // bonus and ad data in the cache stay as they were.
                gameInfo.SetMoney(gdinfo.money);
                gameInfo.SetCashNumber(gdinfo.cash_number);
                if (sendCallFun.ContainsKey("SendGetFlowerCashPack")) {
                    sendCallFun["SendGetFlowerCashPack"](gdinfo);
                }
            }
        }
    }

    /// <summary>
    /// 发送现金包领取X2
    /// </summary>
    public static void SendGetCashPackX2(GameDataInfo gdinfo, CallSendMsgEventHandler callFun) {
        // The ad fields come from the caller's gdinfo, but bonus_id and bonus_half come from the
        // shared gameInfo cache. The request therefore refers to whatever bonus the cache
        // currently holds.
        GameDataInfo info = new GameDataInfo();
        info.ad_type = gdinfo.ad_type;
        info.ad_platform = gdinfo.ad_platform;
        info.ad_slot = gdinfo.ad_slot;
        info.ad_code_id = gdinfo.ad_code_id;
        info.duration = gdinfo.duration;
        info.ad_valid = gdinfo.ad_valid;
        info.close_by_btn = gdinfo.close_by_btn;
        info.bonus_id = gameInfo.bonus_id;
        info.bonus_half = gameInfo.bonus_half;
        info.nonce = bonusNonceX2;
        bonusNonceX2++;

        // Filtered by name, so only these ten fields are sent, and any that are null are left out
        // of the body.
        Dictionary<string, object> param = GetTypeInfoForDict<GameDataInfo>(info, new string[] { "ad_type", "ad_platform", "ad_slot", "ad_code_id",
            "duration", "ad_valid", "close_by_btn", "bonus_id", "bonus_half","nonce"});

        string logstr = "";
        logstr += "game param info: \n";
        logstr += "ad_type: " + info.ad_type + "\n";
        logstr += "ad_platform: " + info.ad_platform + "\n";
        logstr += "ad_slot: " + info.ad_slot + "\n";
        logstr += "ad_code_id: " + info.ad_code_id + "\n";
        logstr += "duration: " + info.duration + "\n";
        logstr += "ad_valid: " + info.ad_valid + "\n";
        logstr += "close_by_btn: " + info.close_by_btn + "\n";
        logstr += "bonus_id: " + info.bonus_id + "\n";
        logstr += "bonus_half: " + info.bonus_half + "\n";
        logstr += "nonce: " + info.nonce + "\n";
        logstr += "gameInfo.bonus_half: " + gameInfo.bonus_half + "\n";
        logstr += "gameInfo.bonus_id: " + gameInfo.bonus_id + "\n";
        Debug.Log(logstr);

        string model = "/app/x2bonus";
        SendMsg<Dictionary<string, object>>(RequestType.GET, model, param, OnGetCashPackX2);
        sendCallFun["SendGetCashPackX2"] = callFun;
    }

    /// <summary>
    /// 获取现金包领取X2
    /// </summary>
    public static void OnGetCashPackX2(string ret) {
        Debug.Log("OnGetCashPackX2: " + ret);
        if (ret == HttpConnect.RetError) {
            bonusNonceX2--;
            return;
        }
        ServerInfo s_info = GetReturnData(ret);
        if (s_info.code == 0 && s_info.gameInfo != null) {
            GameDataInfo gdinfo = s_info.gameInfo;
            if (gdinfo != null) {
                gameInfo.SetMoney(gdinfo.money);
                gameInfo.SetCashNumber(gdinfo.cash_number);
                gameInfo.SetNewbonus(gdinfo.new_bonus);
                gameInfo.SetBonus(gdinfo);
                gameInfo.SetADData(gdinfo);
                if (sendCallFun.ContainsKey("SendGetCashPackX2")) {
                    sendCallFun["SendGetCashPackX2"](gdinfo);
                }
            }
        }
    }

    /// <summary>
    /// 发送通过ad_type和ad_slot 获取广告信息
    /// </summary>
    public static void SendGetAppAD(string ad_type, string ad_slot, CallSendMsgEventHandler callFun) {
        // ShowAD passes OnShowAD as callFun here, so the reply flows back into the ad display path
        // rather than straight to a UI caller.
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["ad_type"] = ad_type;
        param["ad_slot"] = ad_slot;

        string logstr = "";
        logstr += "game param info: \n";
        logstr += "ad_type: " + ad_type + "\n";
        logstr += "ad_slot: " + ad_slot + "\n";
        Debug.Log(logstr);

        string model = "/app/ad";
        SendMsg<Dictionary<string, object>>(RequestType.GET, model, param, OnGetAppAD);
        sendCallFun["SendGetAppAD"] = callFun;
    }

    /// <summary>
    /// 获取结果
    /// </summary>
    public static void OnGetAppAD(string ret) {
        Debug.Log("OnGetAppAD: " + ret);
        // A transport error returns early, so neither the "SendGetAppAD" callback nor OnShowAD
        // runs, and the ad is not shown.
        if (ret == HttpConnect.RetError) {
            return;
        }
        ServerInfo s_info = GetReturnData(ret);
        if (s_info.code == 0 && s_info.gameInfo != null) {
            GameDataInfo gdinfo = s_info.gameInfo;
            if (gdinfo != null) {
                gameInfo.SetMoney(gdinfo.money);
                gameInfo.SetCashNumber(gdinfo.cash_number);
                gameInfo.SetNewbonus(gdinfo.new_bonus);
                gameInfo.SetBonus(gdinfo);
                gameInfo.SetADData(gdinfo);
                if (sendCallFun.ContainsKey("SendGetAppAD")) {
                    sendCallFun["SendGetAppAD"](gdinfo);
                }
            }
        }
    }

    /// <summary>
    /// 发送广告播放信息
    /// </summary>
    public static void SendUpdateAppAD(GameDataInfo gameDataInfo, CallSendMsgEventHandler callFun) {
        // Reports a played ad by POST to the same "/app/ad" path that SendGetAppAD reads with GET.
        // Only the seven listed fields of the given object are sent.
        Dictionary<string, object> param = GetTypeInfoForDict<GameDataInfo>(gameDataInfo, new string[] { "ad_type", "ad_platform", "ad_slot", "ad_code_id",
            "duration", "ad_valid", "close_by_btn"});

        string logstr = "";
        logstr += "game param info: \n";
        logstr += "ad_type: " + gameDataInfo.ad_type + "\n";
        logstr += "ad_platform: " + gameDataInfo.ad_platform + "\n";
        logstr += "ad_slot: " + gameDataInfo.ad_slot + "\n";
        logstr += "ad_code_id: " + gameDataInfo.ad_code_id + "\n";
        logstr += "duration: " + gameDataInfo.duration + "\n";
        logstr += "ad_valid: " + gameDataInfo.ad_valid + "\n";
        logstr += "close_by_btn: " + gameDataInfo.close_by_btn + "\n";
        Debug.Log(logstr);

        Debug.Log(gameDataInfo.cash_number);
        string model = "/app/ad";
        SendMsg<Dictionary<string, object>>(RequestType.POST, model, param, OnUpdateAppAD);
        sendCallFun["SendUpdateAppAD"] = callFun;
    }

    /// <summary>
    /// 获取结果
    /// </summary>
    public static void OnUpdateAppAD(string ret) {
        Debug.Log("OnUpdateAppAD: " + ret);
        ServerInfo s_info = GetReturnData(ret);
        if (s_info.code == 0 && s_info.gameInfo != null) {
            GameDataInfo gdinfo = s_info.gameInfo;
            if (gdinfo != null) {
                gameInfo.SetMoney(gdinfo.money);
                gameInfo.SetCashNumber(gdinfo.cash_number);
                gameInfo.SetNewbonus(gdinfo.new_bonus);
                gameInfo.SetBonus(gdinfo);
                gameInfo.SetADData(gdinfo);
                if (sendCallFun.ContainsKey("SendUpdateAppAD")) {
                    sendCallFun["SendUpdateAppAD"](gdinfo);
                }
            }
        }
    }

    /// <summary>
    /// 发送快速升级花
    /// </summary>
    public static void SendQuickLevel(CallSendMsgEventHandler callFun) {
        // The counter is incremented before it is read, so the first request of a session sends 1
        // if it starts at 0. It is not persisted or rolled back here. "/speed/plant" is also the
        // one model for which SendMsg passes false as the last HttpConnect argument.
        Dictionary<string, object> param = new Dictionary<string, object>();
        Main.quickLevelUpClickPack++;
        param["nonce"] = Main.quickLevelUpClickPack;

        string model = "/speed/plant";
        SendMsg<Dictionary<string, object>>(RequestType.GET, model, param, OnQuickLevel);
        sendCallFun["SendQuickLevel"] = callFun;
    }

    /// <summary>
    /// 获取快速升级花
    /// </summary>
    public static void OnQuickLevel(string ret) {
        Debug.Log("OnQuickLevel: " + ret);
        ServerInfo s_info = GetReturnData(ret);
        if (s_info.code == 0 && s_info.gameInfo != null) {
            GameDataInfo gdinfo = s_info.gameInfo;
            if (gdinfo != null) {
                gameInfo.SetMoney(gdinfo.money);
                gameInfo.SetCashNumber(gdinfo.cash_number);
                gameInfo.SetNewbonus(gdinfo.new_bonus);
                gameInfo.SetBonus(gdinfo);
                gameInfo.SetADData(gdinfo);
                if (sendCallFun.ContainsKey("SendQuickLevel")) {
                    sendCallFun["SendQuickLevel"](gdinfo);
                }
            }
        }
    }

    /// <summary>
    /// 发送速度加成x2
    /// </summary>
    public static void SendSpeedX2(GameDataInfo gdinfo, CallSendMsgEventHandler callFun) {
        // SendSpeedX2 and SendGoldX2 build identical ad fields and hit the same "/speed/promote"
        // path; only the promote_type value added after filtering tells them apart.
        GameDataInfo info = new GameDataInfo();
        info.ad_type = gdinfo.ad_type;
        info.ad_platform = gdinfo.ad_platform;
        info.ad_slot = gdinfo.ad_slot;
        info.ad_code_id = gdinfo.ad_code_id;
        info.duration = gdinfo.duration;
        info.ad_valid = gdinfo.ad_valid;
        info.close_by_btn = gdinfo.close_by_btn;

        string model = "/speed/promote";
        Dictionary<string, object> param = GetTypeInfoForDict<GameDataInfo>(info, new string[] { "ad_type", "ad_platform", "ad_slot", "ad_code_id",
            "duration", "ad_valid", "close_by_btn"});
        // Added after GetTypeInfoForDict because promote_type is not a GameDataInfo field in the
        // name list.
        param["promote_type"] = "promote_speed";
        SendMsg<Dictionary<string, object>>(RequestType.GET, model, param, OnSpeedX2);
        sendCallFun["SendSpeedX2"] = callFun;
    }

    /// <summary>
    /// 获取速度加成x2返回
    /// </summary>
    public static void OnSpeedX2(string ret) {
        Debug.Log("OnSpeedX2: " + ret);
        ServerInfo s_info = GetReturnData(ret);
        if (s_info.code == 0 && s_info.gameInfo != null) {
            GameDataInfo gdinfo = s_info.gameInfo;
            if (gdinfo != null) {
                gameInfo.SetMoney(gdinfo.money);
                gameInfo.SetCashNumber(gdinfo.cash_number);
                gameInfo.SetNewbonus(gdinfo.new_bonus);
                gameInfo.SetBonus(gdinfo);
                gameInfo.SetADData(gdinfo);
                if (sendCallFun.ContainsKey("SendSpeedX2")) {
                    sendCallFun["SendSpeedX2"](gdinfo);
                }
            }
        }
    }

    /// <summary>
    /// 发送金币加成x2
    /// </summary>
    public static void SendGoldX2(GameDataInfo gdinfo, CallSendMsgEventHandler callFun) {
        GameDataInfo info = new GameDataInfo();
        info.ad_type = gdinfo.ad_type;
        info.ad_platform = gdinfo.ad_platform;
        info.ad_slot = gdinfo.ad_slot;
        info.ad_code_id = gdinfo.ad_code_id;
        info.duration = gdinfo.duration;
        info.ad_valid = gdinfo.ad_valid;
        info.close_by_btn = gdinfo.close_by_btn;

        string model = "/speed/promote";
        Dictionary<string, object> param = GetTypeInfoForDict<GameDataInfo>(info, new string[] { "ad_type", "ad_platform", "ad_slot", "ad_code_id",
            "duration", "ad_valid", "close_by_btn"});
        // The same endpoint as SendSpeedX2; this value selects the sunshine promotion instead of
        // the speed one.
        param["promote_type"] = "promote_sunshine";
        SendMsg<Dictionary<string, object>>(RequestType.GET, model, param, OnGoldX2);
        sendCallFun["SendGoldX2"] = callFun;
    }

    /// <summary>
    /// 获取金币加成x2返回
    /// </summary>
    public static void OnGoldX2(string ret) {
        Debug.Log("OnGoldX2: " + ret);
        ServerInfo s_info = GetReturnData(ret);
        if (s_info.code == 0 && s_info.gameInfo != null) {
            GameDataInfo gdinfo = s_info.gameInfo;
            if (gdinfo != null) {
                gameInfo.SetMoney(gdinfo.money);
                gameInfo.SetCashNumber(gdinfo.cash_number);
                gameInfo.SetNewbonus(gdinfo.new_bonus);
                gameInfo.SetBonus(gdinfo);
                gameInfo.SetADData(gdinfo);
                if (sendCallFun.ContainsKey("SendGoldX2")) {
                    sendCallFun["SendGoldX2"](gdinfo);
                }
            }
        }
    }

    /// <summary>
    /// 发送绑定微信信息
    /// </summary>
    public static void SendBindWX(WeChatInfo wxinfo, CallSendMsgEventHandler callFun) {
        // Sends the WX account's token and ids by POST. Note that the body key is "union_id" while
        // the source field is "unionid".
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["access_token"] = wxinfo.access_token;
        param["union_id"] = wxinfo.unionid;
        param["nickname"] = wxinfo.nickname;
        param["openid"] = wxinfo.openid;

        string model = "/member/bind";
        SendMsg<Dictionary<string, object>>(RequestType.POST, model, param, OnBindWX);
        sendCallFun["SendBindWX"] = callFun;
    }

    /// <summary>
    /// 绑定微信信息返回
    /// </summary>
    public static void OnBindWX(string ret) {
        Debug.Log("OnBindWX: " + ret);
        ServerInfo s_info = GetReturnData(ret);
        if (s_info.code == 0 && s_info.gameInfo != null) {
            GameDataInfo gdinfo = s_info.gameInfo;
            if (gdinfo != null) {
                gameInfo.SetMoney(gdinfo.money);
                gameInfo.SetCashNumber(gdinfo.cash_number);
                gameInfo.SetNewbonus(gdinfo.new_bonus);
                gameInfo.SetBonus(gdinfo);
                gameInfo.SetADData(gdinfo);
                if (sendCallFun.ContainsKey("SendBindWX")) {
                    sendCallFun["SendBindWX"](gdinfo);
                }
            }
        }
    }

    /// <summary>
    /// No callback is registered. The reply only refreshes Main.update_source_conf through
    /// OnGetDownUrlInfo.
    /// </summary>
    public static void GetDownUrlInfo() {
        string model = "/common/update_source";
        SendMsg<GameDataInfo>(RequestType.GET, model, null, OnGetDownUrlInfo);
    }

    /// <summary>
    /// 受到资源更新信息返回
    /// </summary>
    public static void OnGetDownUrlInfo(string ret) {
        // This is the only handler that writes just one configuration value and skips the shared
        // cache and sendCallFun entirely.
        ServerInfo s_info = GetReturnData(ret);
        if (s_info.code == 0 && s_info.gameInfo != null) {
            Main.update_source_conf = s_info.gameInfo.update_source_conf;
        }
    }

    /// <summary>
    /// 发送申请现金信息
    /// </summary>
    public static void SendDrawCashInfo(CallSendMsgEventHandler callFun) {
        // This GET and SendDrawCash's POST share the "/member/withdraw" path; the request type
        // separates reading withdrawal info from submitting a withdrawal.
        string model = "/member/withdraw";
        SendMsg<GameDataInfo>(RequestType.GET, model, null, OnDrawCashInfo);
        sendCallFun["SendDrawCashInfo"] = callFun;
    }

    /// <summary>
    /// 受到申请现金信息返回
    /// </summary>
    public static void OnDrawCashInfo(string ret) {
        Debug.Log("OnDrawCashInfo: " + ret);
        ServerInfo s_info = GetReturnData(ret);
        if (s_info.code == 0 && s_info.gameInfo != null) {
            GameDataInfo gdinfo = s_info.gameInfo;
            if (gdinfo != null) {
                gameInfo.SetMoney(gdinfo.money);
                gameInfo.SetCashNumber(gdinfo.cash_number);
                gameInfo.SetNewbonus(gdinfo.new_bonus);
                gameInfo.SetBonus(gdinfo);
                gameInfo.SetADData(gdinfo);
                if (sendCallFun.ContainsKey("SendDrawCashInfo")) {
                    sendCallFun["SendDrawCashInfo"](gdinfo);
                }
            }
        }
    }

    /// <summary>
    /// 发送申请现金
    /// </summary>
    public static void SendDrawCash(int type, float money, CallSendMsgEventHandler callFun) {
        // Unlike the dictionary bodies elsewhere, the whole GameDataInfo object is passed as the
        // body and serialized by MsgPack as a single object.
        GameDataInfo info = new GameDataInfo();
        info.account_type = type;
        info.money = money;
        info.nonce = drawCashNonce;
        drawCashNonce++;
        string model = "/member/withdraw";

        string logstr = "";
        logstr += "game param info: \n";
        logstr += "account_type: " + type + "\n";
        logstr += "money: " + money + "\n";
        logstr += "nonce: " + info.nonce + "\n";
        Debug.Log(logstr);

        SendMsg<GameDataInfo>(RequestType.POST, model, info, OnDrawCash);
        sendCallFun["SendDrawCash"] = callFun;
    }

    /// <summary>
    /// 受到申请现金返回
    /// </summary>
    public static void OnDrawCash(string ret) {
        Debug.Log("OnDrawCash: " + ret);
        ServerInfo s_info = GetReturnData(ret);
        if (s_info.code == 0 && s_info.gameInfo != null) {
            GameDataInfo gdinfo = s_info.gameInfo;
            if (gdinfo != null) {
                gameInfo.SetMoney(gdinfo.money);
                gameInfo.SetCashNumber(gdinfo.cash_number);
                gameInfo.SetNewbonus(gdinfo.new_bonus);
                gameInfo.SetBonus(gdinfo);
                gameInfo.SetADData(gdinfo);
                if (sendCallFun.ContainsKey("SendDrawCash")) {
                    sendCallFun["SendDrawCash"](gdinfo);
                }
            }
        }
    }

    /// <summary>
    /// 发送现金进度
    /// </summary>
    public static void SendDrawCashProgress(CallSendMsgEventHandler callFun) {
        string model = "/member/withdraw/result";
        SendMsg<GameDataInfo>(RequestType.GET, model, null, OnDrawCashProgress);
        sendCallFun["SendDrawCashProgress"] = callFun;
    }

    /// <summary>
    /// 受到现金进度返回
    /// </summary>
    public static void OnDrawCashProgress(string ret) {
        Debug.Log("OnDrawCashProgress: " + ret);
        ServerInfo s_info = GetReturnData(ret);
        if (s_info.code == 0 && s_info.gameInfo != null) {
            GameDataInfo gdinfo = s_info.gameInfo;
            if (gdinfo != null) {
                gameInfo.SetMoney(gdinfo.money);
                gameInfo.SetCashNumber(gdinfo.cash_number);
                gameInfo.SetNewbonus(gdinfo.new_bonus);
                gameInfo.SetBonus(gdinfo);
                gameInfo.SetADData(gdinfo);
                // This is the only handler that copies the list from the reply into the shared
                // cache, so it holds the last fetched withdrawal progress.
                gameInfo.list = gdinfo.list;
                if (sendCallFun.ContainsKey("SendDrawCashProgress")) {
                    sendCallFun["SendDrawCashProgress"](gdinfo);
                }
            }
        }
    }

    /// <summary>
    /// 发送显示广告消息
    /// </summary>
    public static void ShowAD(string ad_type, string ad_slot, CallSendMsgEventHandler callFun, CallSendMsgEventHandler serverFun = null) {
        // Cached ad data for the slot is used directly for non-video types. A video slot always
        // drops its cached entry and fetches fresh data, and so does a slot with nothing cached.
        // On the fetch path, serverFun is stored under slot plus "serverFun" for OnShowAD to call.
        // On the cached path it is called immediately.
        GameDataInfo info = gameInfo.GetADData(ad_slot);
        if (info == null) {
            if (serverFun != null) {
                sendCallFun[ad_slot + "serverFun"] = serverFun;
            }
            SendGetAppAD(ad_type, ad_slot, OnShowAD);
        } else {
            if (ad_type == "video") {
                gameInfo.DelADData(ad_slot);
                if (serverFun != null) {
                    sendCallFun[ad_slot + "serverFun"] = serverFun;
                }
                SendGetAppAD(ad_type, ad_slot, OnShowAD);
            } else {
                if (serverFun != null) {
                    serverFun(info);
                }
                FlowerAD.ShowAD(info, callFun);
            }
        }
        // Stored on every path, including the cached one. OnShowAD uses this entry to show the
        // fetched ad with the original caller's callback.
        sendCallFun[ad_slot] = callFun;
    }

    /// <summary>
    /// 获取广告信息返回
    /// </summary>
    public static void OnShowAD(GameDataInfo info) {
        // Receives the decoded ad data as the callback of SendGetAppAD. A reply without ad_slot
        // cannot be matched to a caller and is ignored. Otherwise the slot's cached data is
        // dropped, serverFun runs first, and the ad is then shown with the callback ShowAD stored.
        if (info.ad_slot == null) {
            return;
        }
        gameInfo.DelADData(info.ad_slot);
        if (sendCallFun.ContainsKey(info.ad_slot + "serverFun")) {
            Debug.Log("广告回调");
            sendCallFun[info.ad_slot + "serverFun"](info);
        }
        if (sendCallFun.ContainsKey(info.ad_slot)) {
            FlowerAD.ShowAD(info, sendCallFun[info.ad_slot]);
        }
    }

    /// <summary>
    /// Only forwards to FlowerAD; no request is sent and sendCallFun is not touched.
    /// </summary>
    public static void CloseAD(GameDataInfo info, CallSendMsgEventHandler callFun) {
        FlowerAD.CloseAD(info, callFun);
    }

    /// <summary>
    /// 获取服务器下发的数据信息
    /// </summary>
    public static ServerInfo GetReturnData(string ret) {
        // There are three outcomes. A transport error shows the network popup, sets code to -1 and
        // leaves gameInfo unset. An empty string returns a fresh ServerInfo untouched. Otherwise
        // the JSON is parsed. Handlers rely on gameInfo being null in the failure cases, so they
        // skip their work.
        TopBar.Instance.ShowDebugLog("ret:\n" + ret + "\n-------------------------------\n");
        ServerInfo s_info = new ServerInfo();
        if (ret == HttpConnect.RetError) {
            List.Instance.ShowPlus("网络异常操作未成功");//错误弹出window

            s_info.code = -1;
            Debug.Log("HttpConnect.RetError: " + ret);
        } else {
            if (ret != "") {
                s_info = Json.Deserialize<ServerInfo>(ret);
                if (s_info.code == 0) {
                    if (s_info.data != null && s_info.data.text != null) {
                        // This reverses SendMsg's encoding in the opposite order: Slat decryption
                        // with the same 6 argument, then Base64 decoding, then MsgPack
                        // deserialization into GameDataInfo.
                        MemoryStream stream = new MemoryStream(Convert.FromBase64String(Slat.SlatDecrypt(s_info.data.text, 6)));
                        stream.Position = 0;
                        s_info.gameInfo = MsgPack.Deserialize<GameDataInfo>(stream);
                        Debug.Log("out:\n" + s_info.gameInfo.toLogString());

                        TopBar.Instance.ShowDebugLog("out:\n" + s_info.gameInfo.toLogString() + "-------------------------------\n");
                    }
                } else {
                    // Any non-zero code clears gameInfo. The server message is shown to the player
                    // unless the code is -1.
                    if (s_info.code != -1) {
                        List.Instance.ShowPlus(s_info.msg);//错误弹出window
                        Debug.Log("data msg no ok" + ret);
                    }
                    s_info.gameInfo = null;
                }
            }
        }

        return s_info;
    }

    /// <summary>
    /// Thin wrapper so other code can show the connection popup without referring to
    /// ConnectLoadingPopup directly.
    /// </summary>
    public static void ShowLoadingPopup() {
        ConnectLoadingPopup.Instance.Show();
    }

    /// <summary>
    /// Counterpart of ShowLoadingPopup; it hides the same connection popup.
    /// </summary>
    public static void CloseLoadingPopup() {
        ConnectLoadingPopup.Instance.Hide();
    }

    /// <summary>
    /// 发送http请求消息
    /// </summary>
    public static void SendMsg<T>(RequestType reqType, string model, T body, CallEventHandler call) {
        // The steps must run in order. commParam is refreshed, the body is encrypted into text,
        // and sig is cleared. Then every non-null commParam field is signed, and the signature is
        // stored. Finally the full field set, now including sig, is sent to REQUEST_RUL_PATH plus
        // the model path.
        string url = REQUEST_RUL_PATH;
        string reqstr = reqType == RequestType.GET ? "GET" : "POST";

        TopBar.Instance.ShowDebugLog("SendMsg : commParam\n");
        if (commParam == null) {
            commParam = new CommParamInfo();
            commParam.init();
        }
        TopBar.Instance.ShowDebugLog("SendMsg2 : commParam\n");

        commParam.token = token;
        commParam.uid = uid;
        commParam.ctime = Slat.GetTimeStamp();
        commParam.stay_time = Main.Instance.getOnLineTime();
        // While still unauthorized, the stored uuid follows whatever commParam.init produced.
        // After authkey is set, the stored value is kept, pinning the device id. Example: the
        // first launch stores the init value; later launches send that same stored value.
        if (FlowerConnect.authkey == "-1") {
            uuid = commParam.uuid;
        }
        commParam.uuid = uuid;

        // Body encoding is MsgPack, then Base64, then Slat encryption with argument 6;
        // GetReturnData applies the same layers in reverse to replies.
        if (body != null) {
            string str = GetMsgPackForBase64String<T>(body);
            commParam.text = Slat.SlatEncrypt(str, 6);
            Debug.Log(str);
            Debug.Log(commParam.text);
        } else {
            commParam.text = null;
        }

        // sig must be null before the fields are collected. GetTypeInfoForDictString skips null
        // fields, so this keeps the previous request's signature out of the signed source.
        commParam.sig = null;

        Dictionary<string, string> paraminfo = GetTypeInfoForDictString(commParam);
        // MakeSource is called only for the debug log; the signature itself comes from MakeSig on
        // the same method, path, fields, authkey and secret.
        string sigstr = SigCheck.MakeSource(reqstr, model, paraminfo, FlowerConnect.authkey, FlowerConnect.secret);
        Debug.Log("sigstr: \n" + sigstr);
        string debugStr = GetDebugStr() + "\n";
        debugStr += "sigstr: " + sigstr + "\n";
        debugStr += "-------------------------------\n";
        TopBar.Instance.ShowDebugLog(debugStr);

        commParam.sig = SigCheck.MakeSig(reqstr, model, paraminfo, FlowerConnect.authkey, FlowerConnect.secret);
        Debug.Log("sig输出" + commParam.sig);

        url += model;
        // Only "/speed/plant" passes false as HttpConnect's last argument; every other model
        // passes true.
        if (model == "/speed/plant") {
            HttpConnect.Instance.SendRequestMessage(url, reqType, GetTypeInfoForDictString<CommParamInfo>(commParam), call, false);
        } else {
            HttpConnect.Instance.SendRequestMessage(url, reqType, GetTypeInfoForDictString<CommParamInfo>(commParam), call, true);
        }
    }

    /// <summary>
    /// 发送http请求消息用于事件统计
    /// </summary>
    public static void SendMsgForStatEvent(RequestType reqType, string model, Dictionary<string, string> eventParams, CallEventHandler call) {
        // Uses the same credential refresh as SendMsg but never sends a body. The caller's event
        // parameters are merged into the signed field set, and sig is written straight into that
        // merged dictionary, which is the set actually sent to REQUEST_EVENT_RUL_PATH.
        string url = REQUEST_EVENT_RUL_PATH;
        string reqstr = reqType == RequestType.GET ? "GET" : "POST";

        if (commParam == null) {
            commParam = new CommParamInfo();
            commParam.init();
        }

        commParam.token = token;
        commParam.uid = uid;
        commParam.ctime = Slat.GetTimeStamp();
        commParam.stay_time = Main.Instance.getOnLineTime();
        if (FlowerConnect.authkey == "-1") {
            uuid = commParam.uuid;
        }
        commParam.uuid = uuid;

        // text and sig are both nulled so neither a previous body nor a previous signature enters
        // this signature.
        commParam.text = null;
        commParam.sig = null;

        Dictionary<string, string> paraminfo = GetTypeInfoForDictString<CommParamInfo>(commParam);
        if (eventParams != null) {
            // The merge happens before signing, so the event parameters are covered by the
            // signature along with the common fields.
            paraminfo = DictTools.Merge(paraminfo, eventParams);
        }

        string sigstr = SigCheck.MakeSource(reqstr, model, paraminfo, FlowerConnect.authkey, FlowerConnect.secret);
        Debug.Log("SendMsgForStatEvent duglog: " + sigstr);

        commParam.sig = SigCheck.MakeSig(reqstr, model, paraminfo, FlowerConnect.authkey, FlowerConnect.secret);

        paraminfo["sig"] = commParam.sig;

        url += model;
        HttpConnect.Instance.SendRequestMessage(url, reqType, paraminfo, call, false);
    }

    /// <summary>
    /// Reads the public fields of T by reflection and skips null values, which is why clearing a
    /// field removes it from signing and sending. Without keyList, every non-null field is included
    /// as its ToString text. With keyList, only the listed names are included, and names with no
    /// matching field are skipped silently.
    /// </summary>
    public static Dictionary<string, string> GetTypeInfoForDictString<T>(T param, string[] keyList = null) {
        Dictionary<string, string> info = new Dictionary<string, string>();

        FieldInfo[] infolist = typeof(T).GetFields();
        if (keyList == null) {
            foreach (FieldInfo o in infolist) {
                if (o.GetValue(param) != null) {
                    info[o.Name] = o.GetValue(param).ToString();
                }
            }
        } else {
            foreach (string key in keyList) {
                foreach (FieldInfo o in infolist) {
                    if (o.Name == key) {
                        if (o.GetValue(param) != null) {
                            info[o.Name] = o.GetValue(param).ToString();
                            break;
                        }
                    }
                }
            }
        }

        return info;
    }

    /// <summary>
    /// Same field selection as GetTypeInfoForDictString, but it keeps the raw values so MsgPack can
    /// serialize numbers and arrays with their own types rather than as text.
    /// </summary>
    public static Dictionary<string, object> GetTypeInfoForDict<T>(T param, string[] keyList = null) {
        Dictionary<string, object> info = new Dictionary<string, object>();

        FieldInfo[] infolist = typeof(T).GetFields();
        if (keyList == null) {
            foreach (FieldInfo o in infolist) {
                if (o.GetValue(param) != null) {
                    info[o.Name] = o.GetValue(param);
                }
            }
        } else {
            foreach (string key in keyList) {
                foreach (FieldInfo o in infolist) {
                    if (o.Name == key) {
                        if (o.GetValue(param) != null) {
                            info[o.Name] = o.GetValue(param);
                            break;
                        }
                    }
                }
            }
        }

        return info;
    }

    /// <summary>
    /// Serializes to a fresh stream and returns the Base64 text of its bytes, which is the layer
    /// SendMsg passes to Slat encryption.
    /// </summary>
    public static string GetMsgPackForBase64String<T>(T param) {
        MemoryStream stream = new MemoryStream();
        MsgPack.Serialize<T>(param, stream);
        return Convert.ToBase64String(stream.ToArray());
    }

    /// <summary>
    /// The param argument is not read; it only lets the compiler infer T for the MsgPack
    /// deserialization.
    /// </summary>
    public static T GetMsgPackForBase64String<T>(string base64Str, T param) {
        MemoryStream stream = new MemoryStream(Convert.FromBase64String(base64Str));
        stream.Position = 0;
        return MsgPack.Deserialize<T>(stream);
    }

    /// <summary>
    /// Builds the credential summary for the on-screen debug log. authkey and token go through
    /// MaskSecret; uid and uuid are printed as they are.
    /// </summary>
    public static string GetDebugStr() {
        string str = "";

        str += "uid: " + uid + "\n";
        str += "authkey: " + MaskSecret(authkey) + "\n";
        str += "token: " + MaskSecret(token) + "\n";
        str += "uuid: " + uuid + "\n";


        return str;
    }

    /// <summary>
    /// 日志中隐藏敏感信息
    /// </summary>
    private static string MaskSecret(string value) {
        // Null or empty values are returned unchanged. Anything else, including the "-1" sentinel,
        // becomes the same fixed mask, so neither the content nor the length shows in logs.
        if (string.IsNullOrEmpty(value)) {
            return value;
        }
        return "***";
    }
}
