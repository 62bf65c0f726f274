/*
 * Shows and removes native Android views by handing each one, with the current Unity activity, to
 * a Java singleton manager reached through JNI.
 */
using UnityEngine;

public class AndroidDemoUtils
{
    /// <summary>
    /// Filled on first use by GetActivity and never reset, so later calls reuse the activity
    /// fetched first.
    /// </summary>
    private static AndroidJavaObject activity = null;

    public static void ShowView(AndroidJavaObject view)
    {
        // The manager is looked up again on every call; only the activity is cached.
        AndroidJavaObject manager = new AndroidJavaClass("com.qq.e.union.demo.UnionAdViewManager")
                .CallStatic<AndroidJavaObject>("getInstance");
        manager.Call("showAdView", GetActivity(), view);
    }

    public static void RemoveAdView(AndroidJavaObject view)
    {
        AndroidJavaObject manager = new AndroidJavaClass("com.qq.e.union.demo.UnionAdViewManager")
                .CallStatic<AndroidJavaObject>("getInstance");
        manager.Call("removeAdView", GetActivity(), view);
    }

    private static AndroidJavaObject GetActivity()
    {
        if (activity == null)
        {
            activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                    .GetStatic<AndroidJavaObject>("currentActivity");
        }
        return activity;
    }
}
