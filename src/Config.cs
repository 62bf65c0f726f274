using UnityEngine;

/// <summary>
/// Where downloaded resources are cached, and the platform folder of the asset bundles.
/// </summary>
public class Config {
    private static Config ins;

    public static Config Ins {
        get {
            if (ins == null) {
                ins = new Config();
            }
            return ins;
        }
    }

    public string cachePath {
        get {
            return Application.persistentDataPath + "/cache";
        }
    }

    public string Platform {
        get {
#if UNITY_IOS
            return "iOS";
#else
            return "Android";
#endif
        }
    }
}
