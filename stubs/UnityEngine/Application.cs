// Stand-in for the Unity engine: the player and device settings (Application, Screen, SystemInfo).
// The host may set each of them.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { English = 10, ChineseSimplified = 40 }
    public enum DeviceType { Unknown, Handheld }
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static class Application
    {
        static string dataDir = Path.Combine(Path.GetTempPath(), "unity-standin");

        /// <summary>Where PlayerPrefs.json and the game's files go; the host sets it.</summary>
        public static string persistentDataPath { get => dataDir; set => dataDir = value; }
        public static string version { get; set; } = "1.0.0";
        public static string identifier { get; set; } = "com.example.game";
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "Example";
        public static string buildGUID { get; set; } = "00000000000000000000000000000000";
        public static string installerName { get; set; } = "";
        public static string absoluteURL { get; set; } = "";
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.ChineseSimplified;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Raised for each Debug message (from any thread).</summary>
        public static event LogCallback logMessageReceived;
        /// <summary>
        /// Unity raises logMessageReceived only on the main thread; this stub raises it on
        /// whichever thread logged the message.
        /// </summary>
        internal static void OnLog(string message, string stack, LogType type) => logMessageReceived?.Invoke(message, stack, type);

        public static void Quit() => Engine.Quit();
        /// <summary>
        /// Unity opens the URL in the device's browser or matching app; this stub only logs it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        /// <summary>
        /// Unity reports the display's actual refresh rate; this stub always gives 60.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get; set; } = "Android OS 10 / API-29";
        public static string deviceName { get; set; } = "<unknown>";
        public static string deviceModel { get; set; } = "Stand-in Phone";
        public static DeviceType deviceType { get; set; } = DeviceType.Handheld;
        public static string deviceUniqueIdentifier { get; set; } = Hex(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName)));
        static string Hex(byte[] b) => Convert.ToHexString(b).ToLowerInvariant();
    }
}
