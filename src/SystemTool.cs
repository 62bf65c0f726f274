/*
 * Static bridge from Unity to Android Java classes. Each native helper class is wrapped in an
 * AndroidJavaClass that is created when first needed and cached in a static field. The public
 * methods call static Java methods on these classes for location, device identifiers, channel,
 * toasts, web pages and WeChat login. Asynchronous answers for OAID and login come back through a
 * JavaCallUnityCs object whose oaidBack delegate is set to a static handler, which then passes the
 * result to the stored caller callback. The class also contains a permission request loop and
 * helpers that convert times to Unix seconds.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Android;
public class SystemTool
{
    #region 属性
    private const string TAG = "SystemTool:";
    private static AndroidJavaClass positionTool;
    private static AndroidJavaClass channelTool;
    private static AndroidJavaClass oaidTool;
    private static AndroidJavaClass wxTool;
    private static AndroidJavaClass commonTool;
    private static String OAID = "null";
    private static bool getOAIDOver = false;
    private static Action<string> oaIDBack;
    private static Action<WeChatInfo> wxLoginBac;

    #endregion

    #region 权限
    static string[] strs = new string[]
    {
        "android.permission.READ_PHONE_STATE",
        "android.permission.READ_EXTERNAL_STORAGE",
        "android.permission.ACCESS_COARSE_LOCATION"
    };

    public static void questPermission()
    {
        List<string> list = strs.ToList();
        // The return inside the lambda ends only that element's step, so every permission is still
        // checked, and any that are missing are requested back to back without waiting.
        list.ForEach(s =>
        {

            Debug.Log("RequestUserPermission: " + s);
            if (!Permission.HasUserAuthorizedPermission(s))
            {
                Permission.RequestUserPermission(s);

                Debug.Log("add RequestUserPermission: " + s);
                return;
            }
            Debug.Log("it has RequestUserPermission: " + s);
        });
    }
    #endregion

    #region 时间工具

    /// <summary>
    /// The Unix epoch is used as the zero point for the time helpers.
    /// </summary>
    private static DateTime starTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
    /// <summary>
    /// 把DateTime格式时间转化为long类型格式秒的long类型表示
    /// </summary>
    /// <param name="_time"></param>
    /// <returns></returns>
    public static long getTimes(DateTime _time)
    {
        // The subtraction ignores DateTime.Kind, so a local time is treated as if it were UTC.
        // Convert.ToInt64 rounds half to even, so 90.5 s gives 90 and 91.5 s gives 92.
        return Convert.ToInt64((_time - SystemTool.starTime).TotalSeconds);
    }
    public static long getNowTimes()
    {
        // The epoch is UTC, so the time taken from it is UTC too, whatever the device time zone.
        return SystemTool.getTimes(DateTime.UtcNow);
    }
    #endregion


    #region 初始化AndroidJavaClass
    /// <summary>
    /// The Java class is bound once and reused for every later call.
    /// </summary>
    private static AndroidJavaClass getPositionTool()
    {
        if (positionTool == null)
        {
            positionTool = new AndroidJavaClass("com.tool.PositionTool");
        }
        return positionTool;
    }
    private static AndroidJavaClass getChannelTool()
    {
        if (channelTool == null)
        {
            channelTool = new AndroidJavaClass("com.tool.ChannelTool");
        }
        return channelTool;
    }
    private static AndroidJavaClass getOAIDTool()
    {
        if (oaidTool == null)
        {
            oaidTool = new AndroidJavaClass("com.tool.OAIDTool");
        }
        Debug.Log(TAG + ":getOAIDTool:" + oaidTool);
        return oaidTool;
    }
    private static AndroidJavaClass getCommonTool()
    {
        if (commonTool == null)
        {
            commonTool = new AndroidJavaClass("com.tool.CommonTools  ");
        }
        Debug.Log(TAG + ":CommonTools :" + commonTool);
        return commonTool;
    }
    private static AndroidJavaClass getWXTool()
    {
        if (wxTool == null)
        {
            wxTool = new AndroidJavaClass("com.wxapi.WxLogin");
        }
        Debug.Log(TAG + ":getOAIDTool:" + oaidTool);
        return wxTool;
    }
    #endregion

    /// <summary>
    /// 获取纬度
    /// </summary>
    /// <returns></returns>
    public static double getLatitude()
    {
        // Returns -1 in place of a latitude when no class is available; after this check the
        // cached field is read directly.
        if (getPositionTool() == null) return -1;
        double d = positionTool.CallStatic<double>("getLatitude");
        Debug.Log(TAG + ": getLatitude:" + d);
        return d;
    }
    /// <summary>
    /// 获取经度
    /// </summary>
    /// <returns></returns>
    public static double getLongitude()
    {
        if (getPositionTool() == null) return -1;
        return positionTool.CallStatic<double>("getLongitude");
    }
    /// <summary>
    /// 获取OAID
    /// </summary>
    /// <returns></returns>
    public static void getOAID(Action<string> _oaIDBack)
    {
        Debug.Log("getOAIDgetOAID");

        // Once Java has answered, later calls get the cached value back synchronously.
        if (getOAIDOver)
        {
            _oaIDBack(OAID);
            return;
        }
        // "null" is the not-yet-requested marker; OAID is "" while the native call is pending, and a
        // second call made then waits for the same answer.
        if (OAID == "null")
        {
            OAID = "";
            if (getOAIDTool() == null)
            {
                // The callback receives the empty string immediately.
                _oaIDBack(OAID);
                return;
            }
            // Every pending callback is held; they are cleared after firing so each runs once.
            oaIDBack = _oaIDBack;
            JavaCallUnityCs javaCallUnityCs = new JavaCallUnityCs();
            javaCallUnityCs.oaidBack = javaOAIDDBack;
            // The string return value is ignored; the answer arrives later through
            // javaCallUnityCs.oaidBack, which leads to javaOAIDDBack.
            oaidTool.CallStatic<string>("getOAID", javaCallUnityCs);
        }
        else
        {
            // Callers that arrive while the request is pending are chained onto the multicast
            // delegate and all fire with the same value.
            oaIDBack += _oaIDBack;
        }

    }
    static void javaOAIDDBack(string _oaid)
    {
        // The completion flag is set before the callbacks run, so a callback that calls getOAID
        // again gets the cached value.
        getOAIDOver = true;
        OAID = _oaid;
        if (oaIDBack != null)
        {
            oaIDBack(OAID);
            oaIDBack = null;
        }
    }
    public static bool isWechatInstalled()
    {
        if (getWXTool() == null) return false;
       return wxTool.CallStatic<bool>("isWXAppInstalled");
    }

    #region wx
    /// <summary>
    /// Only one login callback is held at a time, so a second call made before the answer replaces
    /// the first. The login JSON travels back through the same oaidBack field that the OAID path
    /// uses.
    /// </summary>
    public static void WXLogin(Action<WeChatInfo> _wxLoginBack)
    {
        if (getWXTool() == null)
        {
            _wxLoginBack( null);
            return;
        }
        wxLoginBac = _wxLoginBack;
        JavaCallUnityCs javaCallUnityCs = new JavaCallUnityCs();
        javaCallUnityCs.oaidBack = onWxLoginBack;
        wxTool.CallStatic( "wxLogin", javaCallUnityCs);

    }
    static void onWxLoginBack(string userInfo)
    {
       
        // Newtonsoft maps the JSON string onto WeChatInfo, and the stored callback is cleared
        // afterwards so each login request gets exactly one answer.
        WeChatInfo weChatInfo = JsonConvert.DeserializeObject<WeChatInfo>(userInfo);
        wxLoginBac(weChatInfo);
        wxLoginBac = null;
    }
    #endregion

    public static string getRomVersion()
    {
        if (getOAIDTool() == null) return "";
       return oaidTool.CallStatic<string>("getRomVersion");
    }
    public static string getIMEI()
    {
        if (getOAIDTool() == null) return "";
        return oaidTool.CallStatic<string>("getIMEI0");
    }
    public static string getIMEISub()
    {
        if (getOAIDTool() == null) return "";
        return oaidTool.CallStatic<string>("getIMEISub");
    }
    public static string getDeviceID()
    {
        if (getOAIDTool() == null) return "";
        return oaidTool.CallStatic<string>("getDeviceID");
    }
    public static void callAndShowToast(string message, int duration)
    {
        Debug.Log("测试" + message);
        // The class is created inline here but stored in the shared commonTool field, so the other
        // CommonTools calls reuse it.
        if (commonTool == null)
        {
            commonTool = new AndroidJavaClass("com.tool.CommonTools");
        }
        commonTool.CallStatic("showToast", message, duration);
    }
    public static string getUUID()
    {
        if (commonTool == null)
        {
            commonTool = new AndroidJavaClass("com.tool.CommonTools");
        }
        return commonTool.CallStatic<string>("getUUID");
    }

    public static void sendUidMessage(int uid)
    {
        if (commonTool == null)
        {
            commonTool = new AndroidJavaClass("com.tool.CommonTools");
        }
        commonTool.CallStatic("sendUidMessage", uid);
    }


    /// <summary>
    /// 跳转到H5页面
    /// </summary>
    /// <param name="url"></param>
    public static  void jump2H5(string url)
    {
        if (commonTool == null)
        {
            commonTool = new AndroidJavaClass("com.tool.CommonTools");
        }
        // The uid is used as both nickname and openid next to a fixed avatar address, and this
        // string is passed as a separate second argument rather than appended to url.
        string s = ("nickname=" + FlowerConnect.uid.ToString() + "&avatar=" + "https://static.game.example/data/app/img/logo.png" + "&openid=" + FlowerConnect.uid.ToString());
        commonTool.CallStatic("jump2H5", url, s);
    }

    #region 获取渠道号

    public static string getChannel()
    {
        // Falls back to a fixed default channel name when no class is available.
        if (getChannelTool() == null) return "officialchannel";
        
        string s = channelTool.CallStatic<string>("getChannel");
        Debug.Log(TAG + ": getChannel:" + s);
        return s;
    }

    #endregion
}
