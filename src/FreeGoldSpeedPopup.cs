/*
 * Tracks once per day whether the free sunshine speed-up has been used. The reset time of day
 * comes from Main.free_speed_get_time in seconds. getStart decides the current state against the
 * time saved in PlayerPrefs, then rechecks every 2 s so that crossing the reset time sets
 * clickSunshineSpeedType back to 0. GoldEffectPopup reads and advances that state: 0 and 1 allow a
 * free use, and 2 and 3 mark it used. Each save also stores the current time, which is what the
 * next reset check compares against.
 */
using UnityEngine;

public class FreeGoldSpeedPopup : MonoBehaviour
{
    public static FreeGoldSpeedPopup Instance;
    public static System.DateTime toDayFourAM;
    /// <summary>
    /// 0 or 1 means a free speed-up is available; GoldEffectPopup sets 2 or 3 after using it.
    /// </summary>
    public static int clickSunshineSpeedType;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Runs only in free speed-up mode 2. The first check comes after 1 s, then one every 2 s.
    /// </summary>
    public void getStart()
    {

        if (Main.freeQuickenType == 2)
        {
            getFourAM();
            InvokeRepeating("updateFourTime",1,2);
        }
    }

    public void getFourAM()
    {
        // Splits seconds since midnight into a time of day: 16200 gives 4 h, 30 min and 0 s. The
        // hour must stay below 24, because DateTime rejects larger values.
        int hours = Mathf.FloorToInt(Main.free_speed_get_time / 3600);
        int mins = Mathf.FloorToInt(Main.free_speed_get_time / 60 - hours * 60);
        int secs = Mathf.FloorToInt(Main.free_speed_get_time - mins * 60 - hours * 3600);
        toDayFourAM = new System.DateTime(System.DateTime.Now.Date.Year, System.DateTime.Now.Date.Month, System.DateTime.Now.Date.Day, hours, mins, secs);
        // With nothing saved, "0" becomes the earliest DateTime, so both branches below treat it
        // as older than any reset and return state 0.
        System.DateTime savedataFourAM = System.DateTime.FromBinary(System.Convert.ToInt64(PlayerPrefs.GetString("SunshineSpeedTime", "0")));
        System.DateTime todayNow = System.DateTime.Now;
        // Before today's reset time the saved state is kept unless the last save came before
        // yesterday's reset; after it, the state resets only if the last save came before that time.
        if (toDayFourAM.CompareTo(todayNow) >= 0)
        {
            Debug.Log("4am前数据不处理");
            // Example with a 04:00 reset, now 02:00 and a save from yesterday at 05:00:
            // yesterday's 04:00 is earlier than the save, so the stored type is kept.
            clickSunshineSpeedType = toDayFourAM.AddDays(-1).CompareTo(savedataFourAM) >= 0 ? 0 : PlayerPrefs.GetInt("SunshineSpeedType", 0);
        }
        else
        {
            Debug.Log("4AM后数据判断更新");
            if (toDayFourAM.CompareTo(savedataFourAM) >= 0)
            {
                Debug.Log("保持时间在四点前，数据刷新,免费次数重置");
                clickSunshineSpeedType = 0;
            }
            else
            {
                clickSunshineSpeedType = PlayerPrefs.GetInt("SunshineSpeedType", 0);
            }
        }
        // Saving stamps the current time, so later checks see this decision as made after the
        // reset.
        saveFourAMData();
    }

   /// <summary>
   /// Resets once per day: after the reset time passes, a save made at or before it triggers the
   /// reset, and the save made here moves the stored time past it.
   /// </summary>
   void updateFourTime()
    {
        int hours = Mathf.FloorToInt(Main.free_speed_get_time / 3600);
        int mins = Mathf.FloorToInt(Main.free_speed_get_time / 60 - hours * 60);
        int secs = Mathf.FloorToInt(Main.free_speed_get_time - mins * 60 - hours * 3600);
        toDayFourAM = new System.DateTime(System.DateTime.Now.Date.Year, System.DateTime.Now.Date.Month, System.DateTime.Now.Date.Day, hours, mins, secs);
        System.DateTime savedataFourAM = System.DateTime.FromBinary(System.Convert.ToInt64(PlayerPrefs.GetString("SunshineSpeedTime", "0")));
        System.DateTime todayNow = System.DateTime.Now;
        if (toDayFourAM.CompareTo(todayNow) < 0 && toDayFourAM.CompareTo(savedataFourAM) >= 0)
        {
            Debug.Log("保持时间在四点前，数据刷新,免费次数重置");
            clickSunshineSpeedType = 0;
            saveFourAMData();
        }

    }

    /// <summary>
    /// Stores only the current time under the key that the reset checks read, without writing the
    /// type or flushing.
    /// </summary>
    public static void saveFreeTime(int timeContrast)
    {
        System.DateTime today = System.DateTime.Now;
        PlayerPrefs.SetString("SunshineSpeedTime",today.ToBinary().ToString());
    }


    //每点击一次保存时间和现在状态
     public static void saveFourAMData()
    {
        System.DateTime today = System.DateTime.Now;
        PlayerPrefs.SetString("SunshineSpeedTime", today.ToBinary().ToString());
        PlayerPrefs.SetInt("SunshineSpeedType",clickSunshineSpeedType);
        PlayerPrefs.Save();
    }


}
