/*
 * Runs a persisted cash countdown whose length comes from config, chosen by how many times it has
 * been started that day. SetCashTimer first tries to resume an expiry stored in PlayerPrefs. If
 * none is found, it takes the length for the current key, schedules it against UTC and increments
 * the key. Update polls the expiry and deactivates the timer once it has passed, and ReCountdown
 * clears the stored expiry so the next countdown can begin.
 */
using System;
using UnityEngine;

public class CashTimer: Timer
{
    public int key;
    
    public DateTime saveTime;
    

    public void SetCashTimer()
    {
        isActive = true;
        // isActive is raised before the read so that a resumed timer stays active. On a failed
        // read it is dropped, so the !isActive check in ScheduleTimer passes.
        if (!ReadTimestamp())
        {
            isActive = false;
            // The countdown is in seconds. A value of 0 (no config) makes ScheduleTimer do
            // nothing, yet saveKey still counts the start.
            int countdown = getKey();
            ScheduleTimer(new TimeSpan(0, 0, countdown));
            saveKey();
        }
    }

    private void simulationDate()
    {
        DateTime s = new DateTime(2020,07,20,22,00,00);
        PlayerPrefs.SetString("saveTime",s.ToBinary().ToString()); 
        PlayerPrefs.Save();
    }
    
    private int getKey()
    {
        key = PlayerPrefs.GetInt("CashTimerKey", 0);
        if (GamePlay.timeRedCash == null) return 0;
        // For example, with init {30, 60}, key 0 gives 30 s, key 1 gives 60 s, and key 2 onward
        // gives normal.
        if (key < GamePlay.timeRedCash.init.Length)
        {
            return GamePlay.timeRedCash.init[key];
        }

        return GamePlay.timeRedCash.normal;
    }

    private void saveKey()
    {
        saveTime = DateTime.Now;
        key++;
        PlayerPrefs.SetInt("CashTimerKey", key); 
        PlayerPrefs.SetString("saveTime",saveTime.ToBinary().ToString()); 
        PlayerPrefs.Save();
    }

    public void Update()
    {
        if (isActive)
        {
            if (DateTime.UtcNow.Ticks > expiryTime.Ticks)
            {
                OnTimer();
            }
        }
    }

    public void OnTimer()
    {
        Invalidate();
    }
    
    public void ScheduleTimer(TimeSpan timeSpan)
    {
        if (!isActive && timeSpan.Ticks > 0)
        {
            setTimeSpan = timeSpan;
            // A stored expiry blocks a new schedule, and ReCountdown deletes it first.
            if (Convert.ToInt64(PlayerPrefs.GetString("waitCashTimer", "0")) == 0)
            {
                // 计算出经过多长后，欲触发的绝对时间点
                expiryTime = DateTime.UtcNow.AddTicks(timeSpan.Ticks);
                isActive = true;
                // 马上写到 PlayerPrefs 里
                WriteTimestamp();
            }
        }
    }
    
    private bool ReadTimestamp()
    {
      long save =  Convert.ToInt64(PlayerPrefs.GetString("saveTime", "0"));
      if (save != 0)
      {
         saveTime = DateTime.FromBinary(save);  
         // ts2 is measured from midnight of the save day, so Days > 0 on any later calendar day.
         // The count then restarts at key 0 and the stored countdown is dropped.
         TimeSpan ts2 = DateTime.Now.Subtract(new DateTime(saveTime.Year,saveTime.Month,saveTime.Day, 0,0,0));
         if (ts2.Days > 0)
         {
            key = 0;
            PlayerPrefs.SetInt("CashTimerKey", key);
            PlayerPrefs.DeleteKey("waitCashTimer");
            PlayerPrefs.DeleteKey("setTimeSpan");
            // 马上写到 PlayerPrefs 里
            PlayerPrefs.Save();
            return false;
         }
      }
      
        long timestamp = Convert.ToInt64(PlayerPrefs.GetString("waitCashTimer", "0"));
        if (timestamp == 0)
        {
            return false;
        }
    
        var tt = Convert.ToInt64(PlayerPrefs.GetString("setTimeSpan", "0"));
        if (tt == 0)
        {
            return false;
        }
    
        expiryTime = DateTime.FromBinary(timestamp);
        setTimeSpan = new TimeSpan(long.Parse(PlayerPrefs.GetString("setTimeSpan", "0")));
        return true;
    }
    
    private void WriteTimestamp()
    {
        PlayerPrefs.SetString("waitCashTimer", expiryTime.ToBinary().ToString());
        PlayerPrefs.SetString("setTimeSpan", setTimeSpan.Ticks.ToString());
        // 马上写到 PlayerPrefs 里
        PlayerPrefs.Save();
    }
    

    public void Invalidate()
    {
        isActive = false;
    }

    public void ReCountdown()
    {
        PlayerPrefs.DeleteKey("waitCashTimer");
        PlayerPrefs.DeleteKey("setTimeSpan");
        PlayerPrefs.Save();
        SetCashTimer();
    }
}
