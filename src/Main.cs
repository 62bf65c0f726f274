using System;
using System.Globalization;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The start of the game and the player's state: level, sunshine, floors, flowers and boosters,
/// with the server's A/B settings. It loads what SaveData saved, shows the loading screen and asks
/// the server for /app/version; each frame the sunshine grows by oneSecondBubbles a second, the
/// boosters tick and the back key goes to AndroidBackButtonHandler.
/// </summary>
public class Main : MonoBehaviour {
    public static Main Instance;
    public static Main _Instance;

    public static int level;
    public static double levelValue;
    public static double levelValueMax;
    public static double bubbles;
    public static double oneSecondBubbles;
    public static float cash;
    public static int cashPack;
    // Floors shown: all but the last are open, the last one shows its lock.
    public static int floors;
    public static PlantDataList plants = new PlantDataList();
    public static Booster[] boosters;

    public static int redType;
    public static int redBagAlert;
    public static int incentiveVideoType;
    public static int freeQuickenType;
    public static int free_speed_get_time;
    public static int speed_radical_ab;
    public static speedConf speed_conf;
    public static updateInfo update_source_conf = new updateInfo();
    public static int fullRedEnvelopeType;
    public static int shine_lack_alert;
    public static int quickButtonType;
    public static int quickLevelUpClickPack;
    public static bool isCashHide;
    public static bool isNovicHide;
    public static bool isADHide;
    public static DateTime videoPlaybackTime;
    public static int sunshineBonusCnt;
    public static int sunshineBonusFrequency;
    public static int speedBonusCnt;
    public static int speedBonusFrequency;

    DateTime startTime;

    void Awake() {
        Instance = this;
        _Instance = this;
        startTime = DateTime.Now;
        level = PlayerPrefs.GetInt("Main-level", 1);
        levelValue = LoadDouble("Main-levelValue");
        bubbles = LoadDouble("Main-bubbles");
        floors = PlayerPrefs.GetInt("Main-floors", 2);
        quickLevelUpClickPack = PlayerPrefs.GetInt("Main-quickLevelUpClickPack", 0);
        plants = JsonConvert.DeserializeObject<PlantDataList>(PlayerPrefs.GetString("Main-plants", "{}"));
        sunshineBonusCnt = PlayerPrefs.GetInt("Main-sunshineBonusCnt", 0);
        sunshineBonusFrequency = PlayerPrefs.GetInt("Main-sunshineBonusFrequency", 0);
        boosters = new Booster[3];
        for (int i = 0; i < boosters.Length; i++) {
            boosters[i] = new Booster(i);
        }
        levelValueMax = Formula.GetLevelNextValueMax(level);
        GetSunshineCount();
    }

    void Start() {
        LoadingPopup.Instance.Show();
        FlowerConnect.SendAppVersion();
    }

    void Update() {
        foreach (Booster booster in boosters) {
            booster.Tick();
        }
        levelValueMax = Formula.GetLevelNextValueMax(level);
        GetSunshineCount();
        bubbles += oneSecondBubbles * Time.deltaTime;
        if (Input.GetKeyDown(KeyCode.Escape)) {
            AndroidBackButtonHandler.HandleLastEvent();
        }
    }

    void OnApplicationPause(bool pause) {
        if (pause) {
            SaveData();
        }
    }

    void OnApplicationQuit() {
        SaveData();
    }

    public static int GetPlantCount() {
        return plants.list.Count;
    }

    /// <summary>
    /// Sunshine per second: the flowers' values, times the running sunshine and speed boosts.
    /// </summary>
    public static void GetSunshineCount() {
        double count = 0;
        foreach (PlantData data in plants.list) {
            count += data.value;
        }
        if (boosters[(int)BoosterType.SunshineX2].IsBoosting()) {
            count *= GamePlay.goldBase;
        }
        if (boosters[(int)BoosterType.SpeedX2].IsBoosting()) {
            count *= GamePlay.speedBase;
        }
        oneSecondBubbles = count;
    }

    public void SaveData() {
        PlayerPrefs.SetInt("Main-level", level);
        PlayerPrefs.SetString("Main-levelValue", levelValue.ToString("R", CultureInfo.InvariantCulture));
        PlayerPrefs.SetString("Main-bubbles", bubbles.ToString("R", CultureInfo.InvariantCulture));
        PlayerPrefs.SetInt("Main-floors", floors);
        PlayerPrefs.SetInt("Main-quickLevelUpClickPack", quickLevelUpClickPack);
        PlayerPrefs.SetString("Main-plants", JsonConvert.SerializeObject(plants));
        PlayerPrefs.Save();
    }

    public static void SaveVideoProgress() {
        PlayerPrefs.SetInt("Main-sunshineBonusCnt", sunshineBonusCnt);
        PlayerPrefs.SetInt("Main-sunshineBonusFrequency", sunshineBonusFrequency);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Seconds since this start.
    /// </summary>
    public int getOnLineTime() {
        return (int)(DateTime.Now - startTime).TotalSeconds;
    }

    /// <summary>
    /// A video that is still loading after 3 seconds gets a toast; a finished load stops it.
    /// </summary>
    public void ADToastTime() {
        Invoke(nameof(ADToast), 3f);
    }

    public void ADStopToastTime() {
        CancelInvoke(nameof(ADToast));
    }

    void ADToast() {
        List.Instance.ShowPlus("等待广告加载完成");
    }

    static double LoadDouble(string key) {
        return double.Parse(PlayerPrefs.GetString(key, "0"), CultureInfo.InvariantCulture);
    }
}
