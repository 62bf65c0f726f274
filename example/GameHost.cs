// Stand-in for the Unity player and the Android device around the game: starts the server
// stand-in, builds the scene, answers the device's Java classes and runs typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using GameServer;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameHost {
    const string IMEI = "android.permission.READ_PHONE_STATE";
    const string GPS = "android.permission.ACCESS_FINE_LOCATION";
    const string STORAGE = "android.permission.READ_EXTERNAL_STORAGE";
    const string LOCATION = "android.permission.ACCESS_COARSE_LOCATION";

    public readonly FlowerServer Server = new FlowerServer();
    public readonly string DataFolder;
    public Scene Scene;
    public bool QuitRequested;
    /// <summary>Seconds of frames run after each command so that replies land.</summary>
    public float SettleSeconds = 0.3f;

    /// <summary>What the device answers; `device <setting> <value>` changes it.</summary>
    public readonly Dictionary<string, string> Device = new Dictionary<string, string> {
        ["wechat"] = "1",
        ["wxuser"] = "{\"access_token\":\"wx-access-token\",\"openid\":\"wx-openid-1\",\"unionid\":\"wx-unionid-1\",\"nickname\":\"花农\"}",
        ["channel"] = "officialchannel",
        ["latitude"] = "39.9042",
        ["longitude"] = "116.4074",
        ["oaid"] = "oaid-0a1b2c3d",
        ["imei"] = "860000000000001",
        ["imeisub"] = "860000000000002",
        ["deviceid"] = "android-device-01",
        ["rom"] = "EMUI_10.1",
        ["uuid"] = "device-uuid-0001",
        ["adclick"] = "0",
    };

    readonly StringBuilder output = new StringBuilder();
    readonly List<object> adViews = new List<object>();

    public GameHost(string dataFolder) {
        DataFolder = System.IO.Path.GetFullPath(dataFolder);
        // The server's player record lives beside the phone's data, so a restart finds the player.
        Server.SaveFile = System.IO.Path.Combine(DataFolder, "server-player.json");
        // The player grants every permission the game asks for, until `device permissions` says otherwise.
        AndroidDevice.PlayerGrants = new HashSet<string> { IMEI, GPS, STORAGE, LOCATION };
    }

    public void Start() {
        Server.Start();
        FlowerConnect.REQUEST_RUL_PATH = Server.GamePath;
        FlowerConnect.REQUEST_EVENT_RUL_PATH = Server.StatPath;
        System.IO.Directory.CreateDirectory(DataFolder);
        Application.persistentDataPath = DataFolder;
        RegisterDevice();
        Scene = new Scene();
        Engine.RunFor(SettleSeconds);
    }

    public void Stop() {
        Server.Stop();
    }

    void Print(string line) {
        lock (output) output.AppendLine(line);
    }

    // ========================== DEVICE ==========================

    void RegisterDevice() {
        AndroidDevice.Register("com.tool.ChannelTool", (m, a) => m == "getChannel" ? Device["channel"] : null);
        AndroidDevice.Register("com.tool.PositionTool", (m, a) => double.Parse(Device[m == "getLatitude" ? "latitude" : "longitude"], CultureInfo.InvariantCulture));
        AndroidDevice.Register("com.tool.OAIDTool", OAIDTool);
        AndroidDevice.Register("com.tool.CommonTools", CommonTools);
        AndroidDevice.Register("com.wxapi.WxLogin", WxLogin);
        AndroidDevice.Register("com.unity3d.player.UnityPlayer", (m, a) => m == "currentActivity" ? new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity") : null);
        AndroidDevice.Register("com.qq.e.union.demo.UnionAdViewManager", AdViewManager);
        Tencent.GDT.GDTSDK.PlayerClicks = () => Device["adclick"] == "1";
    }

    object OAIDTool(string method, object[] args) {
        switch (method) {
            case "getOAID":
                // The OAID SDK answers through the callback it was given.
                Callback(args[0], Device["oaid"]);
                return null;
            case "getRomVersion": return Device["rom"];
            case "getIMEI0": return Device["imei"];
            case "getIMEISub": return Device["imeisub"];
            case "getDeviceID": return Device["deviceid"];
        }
        return null;
    }

    object CommonTools(string method, object[] args) {
        switch (method) {
            case "getUUID": return Device["uuid"];
            case "showToast": Print("[toast] " + args[0]); break;
            case "jump2H5": Print("[page] " + args[0] + "?" + args[1]); break;
            case "sendUidMessage": Print("[device] uid " + args[0]); break;
        }
        return null;
    }

    object WxLogin(string method, object[] args) {
        if (method == "isWXAppInstalled") return Device["wechat"] == "1";
        if (method == "wxLogin") {
            Print("[wechat] login as " + Device["wxuser"]);
            Callback(args[0], Device["wxuser"]);
        }
        return null;
    }

    object AdViewManager(string method, object[] args) {
        if (method == "getInstance") return new AndroidJavaObject("com.qq.e.union.demo.UnionAdViewManager");
        if (method == "showAdView") adViews.Add(args[1]);
        if (method == "removeAdView") adViews.Remove(args[1]);
        Print("[device] " + method + ", ad views on screen: " + adViews.Count);
        return null;
    }

    /// <summary>Java calls the proxy's interface method by name, as the Java side of the tools does.</summary>
    static void Callback(object proxy, string value) {
        ((AndroidJavaProxy)proxy).Invoke("callBack", new object[] { value });
    }

    static readonly Dictionary<string, string[]> permissionNames = new Dictionary<string, string[]> {
        ["imei"] = new[] { IMEI }, ["gps"] = new[] { GPS }, ["storage"] = new[] { STORAGE }, ["location"] = new[] { LOCATION },
        ["all"] = new[] { IMEI, GPS, STORAGE, LOCATION }, ["none"] = new string[0],
    };

    static HashSet<string> Permissions(string list) {
        var set = new HashSet<string>();
        foreach (string p in list.Split(',', StringSplitOptions.RemoveEmptyEntries)) {
            if (permissionNames.TryGetValue(p.Trim(), out string[] names)) set.UnionWith(names);
            else set.Add(p.Trim());
        }
        return set;
    }

    // ========================== COMMANDS ==========================

    /// <summary>Runs one typed command and returns what it prints.</summary>
    public string Execute(string line) {
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        try {
            switch (words[0]) {
                case "send": Send(words.Length > 1 ? words[1] : "", words.Length > 2 ? words[2] : null); break;
                case "device": SetDevice(words); break;
                case "back": Back(); break;
                case "wait": Engine.RunFor(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                case "screen": PrintScreen(); break;
                case "server": SetServer(words); break;
                case "quit": Quit(); break;
                default: Print("commands: send <object> [method [arg]], device <setting> <value>, back, wait <seconds>, screen, server [<setting> <value> | player | stats], quit"); break;
            }
        } catch (Exception e) {
            Print("error: " + e.Message);
        }
        if (Scene != null && words[0] != "quit" && words[0] != "screen") {
            Engine.RunFor(SettleSeconds);
            // What floats up on the screen now (List.ShowPlus), since it is gone within a second.
            foreach (PlusText plus in UnityEngine.Object.FindObjectsOfType<PlusText>()) Print("[shown] " + plus.label.text);
        }
        lock (output) {
            string s = output.ToString();
            output.Clear();
            return s;
        }
    }

    /// <summary>
    /// What a button's onClick, a toggle, an input field or a touch calls: the method by name on
    /// the object's components, with the argument as the type it takes; what a method gives back
    /// prints. No method taps the object.
    /// </summary>
    void Send(string objectName, string rest) {
        GameObject go = Scene.Find(objectName);
        if (go == null) { Print("no object " + objectName); return; }
        if (rest == null) { Tap(go); return; }
        string[] parts = rest.Split(' ', 2);
        MethodInfo m = go.GetComponents<MonoBehaviour>()
            .SelectMany(c => c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            .FirstOrDefault(x => x.Name == parts[0]);
        if (m == null) { Print("no method " + parts[0] + " on " + objectName); return; }
        object arg = parts.Length > 1 ? parts[1] : null;
        if (arg != null && m.GetParameters().FirstOrDefault()?.ParameterType == typeof(InputField)) {
            // The input field that the inspector wires to this method, holding what was typed.
            GameObject field = Scene.Child(go, parts[0] + "Input");
            arg = field.GetComponent<InputField>() ?? field.AddComponent<InputField>();
            ((InputField)arg).text = parts[1];
        }
        if (arg == null && m.ReturnType != typeof(void) && m.GetParameters().Length == 0) {
            // What the method gives back to the script that calls it.
            Print(parts[0] + ": " + (m.Invoke(go.GetComponent(m.DeclaringType), null) ?? "null"));
            return;
        }
        go.SendMessage(parts[0], arg);
    }

    static void Tap(GameObject go) {
        Toggle toggle = go.GetComponent<Toggle>();
        // A touch on what is not clickable does nothing.
        if (toggle != null) { if (toggle.interactable) toggle.isOn = true; return; }
        Button button = go.GetComponent<Button>();
        if (button != null && button.interactable) button.onClick.Invoke();
    }

    /// <summary>The player leaves: the app goes to the background (its scripts save), then closes.</summary>
    void Quit() {
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
            .Where(c => c.GetType().GetMethod("OnApplicationPause", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)
            .Select(c => c.gameObject).Distinct().ToArray())
            go.SendMessage("OnApplicationPause", true);
        QuitRequested = true;
        Print("bye");
    }

    /// <summary>The Android back key: down for one frame, then up.</summary>
    static void Back() {
        Input.SetKey(KeyCode.Escape, true);
        Engine.Step();
        Input.SetKey(KeyCode.Escape, false);
    }

    void SetDevice(string[] words) {
        if (words.Length < 3) {
            foreach (var kv in Device) Print(kv.Key + " = " + kv.Value);
            Print("screen = " + UnityEngine.Screen.width + "x" + UnityEngine.Screen.height);
            Print("permissions (granted when asked) = " + string.Join(",", AndroidDevice.PlayerGrants));
            Print("granted = " + string.Join(",", AndroidDevice.GrantedPermissions));
            return;
        }
        string name = words[1].ToLowerInvariant(), value = words[2];
        if (name == "screen") {
            // A size such as 1080x2340; CameraFix reads it when it starts.
            string[] wh = value.Split('x');
            UnityEngine.Screen.width = int.Parse(wh[0]);
            UnityEngine.Screen.height = int.Parse(wh[1]);
        }
        else if (name == "permissions") AndroidDevice.PlayerGrants = Permissions(value);
        else if (name == "granted") AndroidDevice.GrantedPermissions = Permissions(value);
        // `""` is an empty answer (a phone that gives no IMEI).
        else if (Device.ContainsKey(name)) Device[name] = value == "yes" || value == "true" ? "1" : value == "no" || value == "false" ? "0" : value == "\"\"" ? "" : value;
        else { Print("device settings: screen, permissions, granted, " + string.Join(", ", Device.Keys)); return; }
        Print("device " + name + " = " + value);
    }

    void SetServer(string[] words) {
        if (words.Length == 2 && words[1] == "player") { Print(JsonConvert.SerializeObject(Server.Player)); return; }
        if (words.Length == 2 && words[1] == "stats") {
            lock (Server.Stats) foreach (var s in Server.Stats) Print(JsonConvert.SerializeObject(s));
            return;
        }
        if (words.Length < 3) { Print(JsonConvert.SerializeObject(Server.Settings)); return; }
        // A dotted name reaches a field of a field, e.g. hide_modules.cash.
        object target = Server.Settings;
        string[] path = words[1].Split('.');
        for (int i = 0; i < path.Length - 1; i++) target = Field(target, path[i]).GetValue(target);
        FieldInfo f = Field(target, path[path.Length - 1]);
        f.SetValue(target, JsonConvert.DeserializeObject(f.FieldType == typeof(string) ? JsonConvert.SerializeObject(words[2]) : words[2], f.FieldType));
        Print("server " + words[1] + " = " + JsonConvert.SerializeObject(f.GetValue(target)));
    }

    static FieldInfo Field(object target, string name) {
        return target.GetType().GetField(name) ?? throw new ArgumentException("no setting " + name + "; settings: " + string.Join(", ", target.GetType().GetFields().Select(x => x.Name)));
    }

    /// <summary>The open popups, the guide's hands and every active text with its object path.</summary>
    void PrintScreen() {
        // A popup is open while its view (the `popup` field) is shown.
        var popups = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
            .Where(c => c.GetType().GetField("popup")?.GetValue(c) is CanvasGroup view && view != null && view.gameObject.activeInHierarchy)
            .Select(c => c.name);
        Print("popups: " + string.Join(", ", popups));
        if (TTAd.Ad.OnScreen.Count > 0) Print("ads on screen: " + string.Join(", ", TTAd.Ad.OnScreen.Select(a => a.CodeId)));
        if (NoviceGuidePopup.Instance != null) {
            var hands = NoviceGuidePopup.Instance.clickEffct.Where(h => h != null && h.activeInHierarchy).Select(h => h.name);
            Print("guide: step " + PlayerPrefs.GetInt("noviceGuideProgress", -1) + (NoviceGuidePopup.Instance.isNovice ? "" : " (not novice)") + ", hands: " + string.Join(", ", hands));
        }
        // How much of the world the camera shows (CameraFix widens it on a narrow screen).
        Print("camera: size " + Camera.main.orthographicSize.ToString("0.##", CultureInfo.InvariantCulture) + ", top bar at " + TopBar.Instance.bar.anchoredPosition.y.ToString(CultureInfo.InvariantCulture));
        Print("flowers: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Place>().Where(p => p.HavePlant())
            .Select(p => p.name + " " + GamePlay.Instance.plantInfos[p.data.index].name + " Lv." + p.data.level
                + (p.redEnvelope.HarvestButton.activeInHierarchy ? " HarvestButton" : "") + (p.redEnvelope.TimerButton.activeInHierarchy ? " TimerButton" : ""))));
        // Their looks: the sprite shown, the one it cross-fades from, dimmed while picked up; and the badges shown.
        Print("looks: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Place>().Where(p => p.HavePlant()).Select(p => p.name + " " + p.skin.foreground.sprite.name
            + (p.skin.foreground_animated.sprite != null && p.skin.foreground_animated.color.a > 0 ? " from " + p.skin.foreground_animated.sprite.name : "")
            + (p.skin.planter.color == Color.white ? "" : " dimmed"))));
        Print("badges: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.name == "badge").Select(g => Scene.Path(g))));
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
            if (t.text != "") Print("  " + Scene.Path(t.gameObject) + ": " + t.text.Replace("\n", "\\n"));
        foreach (TMP_Text t in UnityEngine.Object.FindObjectsOfType<TMP_Text>())
            if (t.text != "") Print("  " + Scene.Path(t.gameObject) + ": " + t.text.Replace("\n", "\\n"));
        // The buttons and toggles shown in the open popups, which have no text of their own.
        string[] open = popups.ToArray();
        foreach (Selectable s in UnityEngine.Object.FindObjectsOfType<Selectable>())
            if (open.Any(p => Scene.Path(s.gameObject).StartsWith(p + "/")))
                Print("  " + Scene.Path(s.gameObject) + (s is Toggle t ? (t.isOn ? " [toggle on]" : " [toggle]") : " [button]") + (s.interactable ? "" : " not clickable"));
    }
}
