/*
 * Carries the analytics data for one ad request and turns its event state into the two codes the
 * stat log needs. FlowerAD sets path, ad_pf, ad_type and ad_id; GetSlotID and GetActionCode map
 * state through lookup tables that InitAction builds on first use. GetParamDict exposes the
 * descriptive fields as a string map, and toLogString prints the non-empty fields for debugging.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public class GameStatADParam
{
    /// <summary>
    /// With unknow, both code getters return null; a value missing from the tables makes the lookup
    /// throw KeyNotFoundException.
    /// </summary>
    public ADEventType state;

    public string path; //埋点位置

    public string slot_id; //埋点slotid
    public string action; //埋点后台标志码
    public string ad_pf;
    public string ad_type;
    public string recordid;
    public string duration;
    public string name;
    public string ad_id; //广告id
    public string pre_type;
    public string fileName;
    public string id;
    public string totalBytes;
    public string currBytes;
    public string appName;
    public string msg;


    /// <summary>
    /// Built on first lookup and kept; a table assigned earlier is left as is, not refilled.
    /// </summary>
    public Dictionary<ADEventType, string> actionDict; //后台定义值
    public Dictionary<ADEventType, string> slotIDDict; //穿山甲定义值

    public void InitAction()
    {
        if (actionDict == null)
        {
            actionDict = new Dictionary<ADEventType, string>();
            // ad_download and ad_close both map to 200, and ad_release_error and pre_ad both to
            // 405, so only slot_id tells those pairs apart.
            actionDict[ADEventType.ad_request] = "101";  //请求广告
            actionDict[ADEventType.ad_expose] = "100";  //曝光广告 
            actionDict[ADEventType.ad_download] = "200";//点击下载
            actionDict[ADEventType.ad_release_error] = "405";  //播放器错误
            actionDict[ADEventType.ad_get_error] = "404";//播放器错误id
            actionDict[ADEventType.ad_close] = "200";//ad关闭
            actionDict[ADEventType.ad_download_active] = "800";//开始下载
            actionDict[ADEventType.ad_download_paused] = "801";//暂停下载
            actionDict[ADEventType.ad_download_failed] = "802";//下载失败
            actionDict[ADEventType.ad_download_finished] = "803"; //下载完成
            actionDict[ADEventType.ad_installed] = "900"; //安装
            actionDict[ADEventType.pre_ad] = "405"; //预加载广告
        }

        if (slotIDDict == null)
        {
            // Slot ids are the event names themselves, e.g. ad_expose becomes "ad_expose".
            slotIDDict = new Dictionary<ADEventType, string>();
            slotIDDict[ADEventType.ad_request] = "ad_request";  //请求广告
            slotIDDict[ADEventType.ad_expose] = "ad_expose";  //曝光广告 
            slotIDDict[ADEventType.ad_download] = "ad_download"; //点击下载
            slotIDDict[ADEventType.ad_release_error] = "ad_release_error";  //播放器错误
            slotIDDict[ADEventType.ad_get_error] = "ad_get_error";//播放器id
            slotIDDict[ADEventType.ad_close] = "ad_close"; //ad关闭
            slotIDDict[ADEventType.ad_download_active] = "ad_download_active";//开始下载
            slotIDDict[ADEventType.ad_download_paused] = "ad_download_paused";//暂停下载
            slotIDDict[ADEventType.ad_download_failed] = "ad_download_failed";//下载失败
            slotIDDict[ADEventType.ad_download_finished] = "ad_download_finished"; //下载完成
            slotIDDict[ADEventType.ad_installed] = "ad_installed"; //安装
            slotIDDict[ADEventType.pre_ad] = "pre_ad"; //预加载广告

        }
    }

    /// <summary>
    /// Returns a new map on each call with all thirteen keys, even those with null values; path,
    /// slot_id, action and state are not included.
    /// </summary>
    public Dictionary<string, string> GetParamDict()
    {
        return new Dictionary<string, string>()
        {
            {"ad_pf",ad_pf },
            {"ad_type",ad_type },
            {"recordid",recordid },
            {"duration",duration },
            {"name",name },
            {"ad_id",ad_id },
            {"pre_type",pre_type },
            {"fileName",fileName },
            {"id",id },
            {"totalBytes",totalBytes },
            {"currBytes",currBytes },
            {"appName",appName },
            {"msg",msg },
        };
    }

    public string GetSlotID()
    {
        // Called first so the tables exist even on a fresh instance.
        InitAction();
        if (state != ADEventType.unknow)
        {
            return slotIDDict[state];
        }
        else
        {
            UnityEngine.Debug.Log("未初始化事件类型");
            return null;
        }
    }

    public string GetActionCode()
    {
        InitAction();
        if (state != ADEventType.unknow)
        {
            return actionDict[state];
        }
        else
        {
            UnityEngine.Debug.Log("未初始化事件类型");
            return null;
        }
    }


    public string toLogString()
    {
        string result = "GameStatADParam: \n";
        // GetFields lists the public instance fields, so state and both dictionaries are included;
        // a dictionary prints as its type name.
        var pps = typeof(GameStatADParam).GetFields();
        foreach (var pi in pps)
        {
            // Skips null, empty strings and boxed numeric zeros; a boxed enum never equals the int
            // 0, so state always prints, e.g. "state : unknow".
            if (pi.GetValue(this) != null && !pi.GetValue(this).Equals(0) && !pi.GetValue(this).Equals("") && !pi.GetValue(this).Equals(0.0d) && !pi.GetValue(this).Equals(0.0f))
            {
                result += pi.Name + " : " + pi.GetValue(this) + "\n";
            }
        }
        return result;
    }

}
