/*
 * Requests Android runtime permissions one at a time from a coroutine and reports the result as a
 * dictionary keyed by PERMISSION names. It also turns a single yes/no answer into a dictionary of
 * the same shape. Instance creates a GameObject carrying this component on first use, which gives
 * StartCoroutine an object to run on. The Android path sends its result to the caller's delegate.
 * OnPermissionLocationForUnity invokes the static ioscall directly, so ioscall has to be assigned
 * before that method runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.Serialization;


/// <summary>
/// Receives a map from a PERMISSION name to whether that permission is granted.
/// </summary>
public delegate void CallDictEventHandler(Dictionary<string,bool> b);
public class PermissionTool : MonoBehaviour
{
    public static PermissionTool _Instance;
    public static CallDictEventHandler ioscall;
    public static PermissionTool Instance
    {
        get
        {
            if (_Instance == null)
            {
                GameObject go = new GameObject("PermissionTool");
                    _Instance = go.AddComponent<PermissionTool>();

            }
            return _Instance;
        }
    }
    /// <summary>
    /// StartQuestPermission reads indices 0 to 2 by position and pairs them with IMEI, GPS and
    /// STRORAGE, so reordering these entries changes which key each result lands under.
    /// </summary>
    static string[] strs = new string[]
    {
        "android.permission.READ_PHONE_STATE",
        "android.permission.ACCESS_FINE_LOCATION",
        "android.permission.READ_EXTERNAL_STORAGE",
        "android.permission.ACCESS_COARSE_LOCATION"
    };

    public void questPermission(CallDictEventHandler call)
    {
    StartCoroutine(StartQuestPermission(call));
}
    /// <summary>
    /// One flag fills all three keys; for example, false gives IMEI, GPS and STRORAGE all set to
    /// false.
    /// </summary>
    public void OnPermissionLocationForUnity(bool info)
    {
        Dictionary<string,bool> b = new Dictionary<string, bool>();
    if (info)
    {
        b[PERMISSION.IMEI.ToString()] = true;
        b[PERMISSION.GPS.ToString()] = true;
        b[PERMISSION.STRORAGE.ToString()] = true;
        ioscall(b);
    }
    else
    {

        b[PERMISSION.IMEI.ToString()] = false;
        b[PERMISSION.GPS.ToString()] = false;
        b[PERMISSION.STRORAGE.ToString()] = false;
        ioscall(b);
    }
}

    /// <summary>
    /// Permission.RequestUserPermission returns without waiting for the user's answer, so each
    /// request is followed by a half-second pause, and the final check runs about 1.5 s after the
    /// start.
    /// </summary>
    IEnumerator StartQuestPermission(CallDictEventHandler call)
    {
        string s = strs[0];
        if (!Permission.HasUserAuthorizedPermission(s))
        {
            Permission.RequestUserPermission(s);

            // The stat event is logged only when a dialog was actually requested, not when the
            // permission was already held.
            FlowerStatEvent.LogStatEvent("imei",
                "pop", "101", null, null);
        }
        yield return new WaitForSeconds(0.5f);
        s = strs[1];
        if (!Permission.HasUserAuthorizedPermission(s))
        {
            Permission.RequestUserPermission(s);

            FlowerStatEvent.LogStatEvent("gps",
                "pop", "101", null, null);
        }
        yield return new WaitForSeconds(0.5f);
        s = strs[2];
        if (!Permission.HasUserAuthorizedPermission(s))
        {
            Permission.RequestUserPermission(s);

            FlowerStatEvent.LogStatEvent("storage",
                "pop", "101", null, null);
        }
        yield return new WaitForSeconds(0.5f);
        // The results come from fresh checks, so a permission granted earlier reports true even
        // though no dialog was shown, and one the user has not answered yet reports false.
        Dictionary<string, bool> b = new Dictionary<string, bool>();
        b[PERMISSION.IMEI.ToString()] = Permission.HasUserAuthorizedPermission(strs[0]);
        b[PERMISSION.GPS.ToString()] = Permission.HasUserAuthorizedPermission(strs[1]);
        b[PERMISSION.STRORAGE.ToString()] = Permission.HasUserAuthorizedPermission(strs[2]);
        call(b);
    }
}
