/*
 * iOS counterpart of the native bridge. Extern functions are bound from the app binary with
 * DllImport("__Internal"), and the static wrappers store the caller's delegate before starting the
 * native operation. The instance methods LoginSuccess, LoginFail and LocationSuccess receive
 * string results, decode them and invoke the stored delegate. Awake saves this component's
 * transform in a static field so static code can start coroutines, which means calliOSShowToast
 * needs an instance to have woken first.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;

public delegate void CallWechatEventHandler(WeChatInfo weChatInfo);
public delegate void CallLocationEventHandler(bool flag);

public class WechatHelper : MonoBehaviour
{
    #region IOS微信登陆相关
    [DllImport("__Internal")]
    public static extern bool _isWechatInstalled();

    [DllImport("__Internal")]
    public static extern void _registerApp();

    [DllImport("__Internal")]
    public static extern void _wechatLogin();

    /// <summary>
    /// 获取被保存在苹果设备上的IDFA
    /// </summary>
    [DllImport("__Internal")]
    public static extern string getIdfa();
    #endregion

    #region 获取经纬度

    [DllImport("__Internal")]
    public static extern void PermissionLocation();
    /// <summary>
    /// 获取 经度大于0是东经，小于0是西经，上层根据情况传入经度经度 正数东经 负数西经
    /// </summary>
    /// <returns> </returns>
    [DllImport("__Internal")]
    public static extern float GetLongitude();
    /// <summary>
    /// 获取 纬度，上层根据情况判断加不加符号 正数北纬 负数南纬
    /// </summary>
    /// <returns> </returns>
    [DllImport("__Internal")]
    public static extern float GetLatitude();
    [DllImport("__Internal")]
    public static extern bool IsLocationOk();
    #endregion

    #region 自定义方法
    /// <summary>
    /// 创建ios方法message为要显示的消息
    /// </summary>
    /// <param name="message"></param>
    [DllImport("__Internal")]
    internal static extern void showToast(string message);

    /// <summary>
    /// 传递IOSuid
    /// </summary>
    /// <param name="uid"></param>
    [DllImport("__Internal")]
    internal static extern void sendUidMessage(string uid);
    [DllImport("__Internal")]
    private static extern string getUUID();
    [DllImport("__Internal")]
    internal static extern void jumpToWebView(string message);
    #endregion

    /// <summary>
    /// Each delegate holds a single pending caller, and a later request overwrites an earlier one.
    /// </summary>
    private static CallWechatEventHandler call;
    
    private static CallLocationEventHandler locationCall;
    /// <summary>
    /// This static field hides Component.transform and is set in Awake; calliOSShowToast uses it to
    /// find a coroutine host.
    /// </summary>
    public static Transform transform;

    public void LoginFail(string resultStr)
    {
        Debug.Log("WechatHelper LoginFail: " + resultStr);
    }

    public void LoginSuccess(string resultStr)
    {
        Debug.Log("WechatHelper LoginSuccess");
        // If no delegate is stored, the decoded result is dropped. The delegate is not cleared, so
        // a later LoginSuccess reaches the same caller again.
        WeChatInfo weChatInfo = JsonConvert.DeserializeObject<WeChatInfo>(resultStr);
        if (call != null)
        {
            call(weChatInfo);
        }
    }

    void Awake()
    {
        transform = gameObject.transform;
    }

    public void LocationSuccess(string flag)
    {
        Debug.Log("WechatHelper LocationSuccess: " + flag);
        if (locationCall != null)
        {
            // Only the exact string "true" counts as success; "True" or "1" give false.
            locationCall(flag == "true");
        }
    }

    #region unity调用ios中的方法

    /// <summary>
    /// 请求定位
    /// </summary>
    /// <param name="_call"></param>
    public static void PermissionLocationForUnity(CallLocationEventHandler _call)
    {
        // The delegate is stored before the native request starts so that the answer finds it.
        locationCall = _call;
        PermissionLocation();
    }

    /// <summary>
    /// 微信登陆
    /// </summary>
    /// <param name="_call"></param>
    public static void WXLogin(CallWechatEventHandler _call)
    {
        call = _call;
        _wechatLogin();
    }

    #endregion

    /// <summary>
    /// 调用IOSshowToast方法
    /// </summary>
    /// <param name="message">消息信息</param>
    /// <param name="duration">显示消息，目前延时未生效</param>
    public static void calliOSShowToast(string message, int duration)
    {
        // JsonUtility serialises the public fields, so ("hi", 0) becomes
        // {"message":"hi","duration":0}.
        sendiOSMessage iOSMessage = new sendiOSMessage();
        iOSMessage.message = message;
        iOSMessage.duration = duration;
        string sendMessage = JsonUtility.ToJson(iOSMessage);
        Debug.Log("ios测试" + sendMessage);

        // The coroutine runs on a MonoBehaviour found on the saved transform, and the toast
        // appears about 3 s later.
        transform.GetComponent<MonoBehaviour>().StartCoroutine(waitTimeSendiOS(sendMessage));
    }
    public static IEnumerator waitTimeSendiOS(string sendMessage)
    {
        yield return new WaitForSeconds(3);
        showToast(sendMessage);
    }

    /// <summary>
    /// 调用ios传递uid接口
    /// </summary>
    /// <param name="uid"></param>
    public static void calliOSSetUID(int uid)
    {
        // The uid crosses to native code as its decimal string, for example 42 becomes "42".
        sendUidMessage(uid.ToString());
    }
    public static string _getUUID()
    {
        return getUUID();
    }
    public static void _jumpToWebView(string message)
    {
        jumpToWebView(message);
    }
}
/// <summary>
/// The fields are public so that JsonUtility includes them when serialising.
/// </summary>
public class sendiOSMessage
{
    public string message;
    public int duration;
}
