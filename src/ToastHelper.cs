using UnityEngine;

/// <summary>
/// ShowToast has an empty body, so calling it shows nothing on either platform.
/// </summary>
public class ToastHelper
{
    public static ToastHelper _Instance;
    public static void ShowToast(string msg)
    {
    }

 
}
