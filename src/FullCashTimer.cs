/*
 * A per-index cash timer whose PlayerPrefs keys are prefixed with index, so several timers persist
 * side by side. Its lengths come from GamePlay.flowerCashTimer in hours, and it has no daily
 * reset. Its ScheduleTimer and ReCountdown hide the base methods rather than override them, so
 * which version runs depends on the reference type used.
 */
using System;
using UnityEngine;

public class FullCashTimer: CashTimer
{
    public int index;
    
    public void  SetFullCashTimer()
    {
        isActive = true;
        if (!ReadTimestamp())
        {
            isActive = false;
            int countdown = getKey();
            // A zero length, which is also what a missing config gives, becomes a one-second
            // timer.
            if (countdown == 0)
            {
                ScheduleTimer(new TimeSpan(0, 0, 1));
            }
            else
            {
                ScheduleTimer(new TimeSpan(countdown, 0, 0));
            }
            saveKey();
            // Written again after ScheduleTimer, so expiryTime and setTimeSpan are stored even
            // when ScheduleTimer skipped its own write.
            WriteTimestamp();
        }
    }

    private void saveKey()
    {
        key++;
        // Once key reaches the array length it is held at the last index. With length 3 the stored
        // keys go 1, 2, then 2 again, so the last entry repeats.
        if (GamePlay.flowerCashTimer != null && GamePlay.flowerCashTimer.Length == key)
        {
            key = GamePlay.flowerCashTimer.Length - 1;
        }
        PlayerPrefs.SetInt($"{index}FullCashTimerKey", key); 
        PlayerPrefs.Save();
    }
    
    public void ScheduleTimer(TimeSpan timeSpan)
    {
        if (!isActive && timeSpan.Ticks > 0)
        {
            setTimeSpan = timeSpan;
            if (Convert.ToInt64(PlayerPrefs.GetString($"{index}waitFullCashTimer", "0")) == 0)
            {
                // 计算出经过多长后，欲触发的绝对时间点
                expiryTime = DateTime.UtcNow.AddTicks(timeSpan.Ticks);
                isActive = true;
                // 马上写到 PlayerPrefs 里
                WriteTimestamp();
            }
        }
    }
    
    private void WriteTimestamp()
    {
        PlayerPrefs.SetString($"{index}waitFullCashTimer", expiryTime.ToBinary().ToString());
        PlayerPrefs.SetString($"{index}setFullTimeSpan", setTimeSpan.Ticks.ToString());
        // 马上写到 PlayerPrefs 里
        PlayerPrefs.Save();
    }
    
    private bool ReadTimestamp()
    {
        
        long timestamp = Convert.ToInt64(PlayerPrefs.GetString($"{index}waitFullCashTimer", "0"));
        if (timestamp == 0)
        {
            return false;
        }
    
        var tt = Convert.ToInt64(PlayerPrefs.GetString($"{index}setFullTimeSpan", "0"));
        if (tt == 0)
        {
            return false;
        }
    
        expiryTime = DateTime.FromBinary(timestamp);
        setTimeSpan = new TimeSpan( long.Parse(PlayerPrefs.GetString($"{index}setFullTimeSpan", "0")));
        return true;
    }

    private int getKey()
    {
        key = PlayerPrefs.GetInt($"{index}FullCashTimerKey", 0);
        if (GamePlay.flowerCashTimer == null) return 0;
        if (key < GamePlay.flowerCashTimer.Length)
        {
            return GamePlay.flowerCashTimer[key];
        }
        // An out-of-range key also reads the last entry.
        return GamePlay.flowerCashTimer[GamePlay.flowerCashTimer.Length - 1];
    }

    public void ReCountdown()
    {
        PlayerPrefs.DeleteKey($"{index}waitFullCashTimer");
        PlayerPrefs.DeleteKey($"{index}setFullTimeSpan");
        PlayerPrefs.Save();
        SetFullCashTimer();
    }
}
