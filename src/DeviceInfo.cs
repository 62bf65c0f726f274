/*
 * Gathers device, app, locale and network details as strings through static getters that mostly
 * read Unity's SystemInfo, Application and Screen. GetAllInfoString joins them into one labelled,
 * newline-separated report, which Start logs.
 */
using System;
using System.Globalization;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using UnityEngine;

public class DeviceInfo : MonoBehaviour
{
    
    private void Start()
    {
        Debug.Log("000000000");
        Debug.Log(GetAllInfoString());
    }

    public static string GetIP()
    {
        // IPv4 only. IPManager keeps the last address it finds and gives an empty string when
        // there is none.
        return IPManager.GetIP(ADDRESSFAM.IPv4);
    }
    
    public static string GetOperatingSystem()
    {
        return SystemInfo.operatingSystem.ToString();
    }
    
    public static string GetDeviceName()
    {
        return SystemInfo.deviceName.ToString();
    }
    
    public static string GetDeviceID()
    {
        return "1111";
    }
    
    public static string GetDeviceModel()
    {
        return SystemInfo.deviceModel.ToString();
    }
    
    public static string GetDeviceUniqueIdentifier()
    {
        return SystemInfo.deviceUniqueIdentifier.ToString();
    }
    
    public static string GetDeviceType()
    {
        return SystemInfo.deviceType.ToString();
    }
    
    public static string GetScreenResolutionRatio()
    {
        // Height is written first: a display 1080 wide and 2340 high gives "2340 x 1080".
        var height = Screen.currentResolution.height;
        var width = Screen.currentResolution.width;
        return height.ToString() + " x " + width.ToString();
    }
    
    public static string GetCountry()
    {
        // RegionInfo.ToString gives the region name, such as US.
        return RegionInfo.CurrentRegion.ToString();
    }
    
    public static string GetLanguage()
    {
        // Application.systemLanguage is the SystemLanguage enum name, such as English.
        return Application.systemLanguage.ToString();
    }
    
    public static string GetProductName()
    {
        return Application.productName.ToString();
    }
    
    public static string GetBuildGUID()
    {
        return Application.buildGUID.ToString();
    }

    public static string GetPackageName()
    {
        return Application.identifier.ToString();
    }
    
    public static string GetCompanyName()
    {
        return Application.companyName.ToString();
    }
    
    public static string GetVersion()
    {
        return Application.version.ToString();
    }
    
    public static string GetIMEI()
    {
        return "imeia177168a80f758a691407dca1imei";
    }
    
    public static string GetIMEISub()
    {
        return "imeia177168a80f758a691407dca1imei";
    }
    
    public static string GetTimeZone()
    {
        // TimeZoneInfo.ToString gives the zone's display name.
        return TimeZoneInfo.Local.ToString();
    }
    
    public static string GetInstallerName()
    {
        return Application.installerName.ToString();
    }
    
    public static string GetAbsoluteURL()
    {
        return Application.absoluteURL.ToString();
    }
    
    public static string GetUUID()
    {
        // An empty identifier falls back to a fresh Guid, which is not stored, so each such call
        // returns a different value.
        var uuid = GetDeviceUniqueIdentifier();
        if (uuid != "")
        {
            return uuid;
        }
        return Guid.NewGuid().ToString();
    }
    
    public static string getNets()
    {
        string internetStatus;
		
        // Codes are 0 for no connection or any other reachability value, 1 for a local network
        // (Wi-Fi or cable), and 2 for mobile data.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            internetStatus = "0";
        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            internetStatus = "1";
        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            internetStatus = "2";
        }
        else
        {
            internetStatus = "0";
        }

        return internetStatus;
    }

    public static string GetAllInfoString()
    {
        // Each entry starts with a newline, so the result begins with one.
        // GetDeviceUniqueIdentifier is read twice, once directly and once through GetUUID. Device
        // ID, package name and the IMEI getters are left out.
        return
            "" +
            "\nip: " + GetIP() +
            "\noperatingSystem: " + GetOperatingSystem() +
            "\nGetDeviceName: " + GetDeviceName() +
            "\nGetDeviceModel: " + GetDeviceModel() +
            "\nGetDeviceUniqueIdentifier: " + GetDeviceUniqueIdentifier() +
            "\nGetDeviceType: " + GetDeviceType() +
            "\nGetScreenResolutionRatio: " + GetScreenResolutionRatio() +
            "\nGetCountry: " + GetCountry() +
            "\nGetLanguage: " + GetLanguage() +
            "\nGetProductName: " + GetProductName() +
            "\nGetBuildGUID: " + GetBuildGUID() +
            "\nGetCompanyName: " + GetCompanyName() +
            "\nGetNets: " + getNets() +
            "\nGetVersion: " + GetVersion() +
            "\nGetTimeZone: " + GetTimeZone() +
            "\nGetInstallerName: " + GetInstallerName() +
            "\nGetAbsoluteURL: " + GetAbsoluteURL() +
            "\nGetUUID: " + GetUUID() +
            "";
    }
}
