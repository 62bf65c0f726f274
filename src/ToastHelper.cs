using UnityEngine;

/// <summary>
/// ShowToast shows a short toast through the platform's own: WechatHelper on iOS, SystemTool on
/// Android.
/// </summary>
public class ToastHelper
{
    public static ToastHelper _Instance;
    public static void ShowToast(string msg)
    {
#if UNITY_IOS
        WechatHelper.calliOSShowToast(msg, 0);
#else
        SystemTool.callAndShowToast(msg, 0);
#endif
    }

 
}
