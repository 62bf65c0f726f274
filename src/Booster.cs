using System;
using UnityEngine;

/// <summary>
/// One of Main.boosters (index = BoosterType). While it boosts, Main multiplies the sunshine per
/// second; its timer counts the boost down and, for a free booster, the cooling after it. The timer
/// is kept in PlayerPrefs, so a boost or a cooling goes on after a restart.
/// </summary>
public class Booster {
    public Timer timer = new Timer();

    int index;
    // Boosting while the timer runs; false while cooling.
    bool isActive;
    // The timer is ticked (Main.Update) only while waiting.
    bool waiting;

    public Booster(int index) {
        this.index = index;
        isActive = PlayerPrefs.GetInt(index + "BoosterActive", 0) == 1;
        timer.expiryTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(index + "BoosterExpiry", "0")));
        timer.setTimeSpan = new TimeSpan(Convert.ToInt64(PlayerPrefs.GetString(index + "BoosterTimeSpan", "0")));
        timer.isActive = DateTime.UtcNow < timer.expiryTime;
        waiting = timer.isActive;
    }

    public bool IsBoosting() {
        return isActive && timer.isActive;
    }

    public void Activate() {
        isActive = true;
        Save();
        SoundBase.PlayBoosterFor((float)timer.GetTimeLeft().TotalSeconds);
    }

    public void StartWaiting() {
        waiting = true;
    }

    public void Stop() {
        isActive = false;
        waiting = false;
        timer.isActive = false;
        Save();
    }

    /// <summary>
    /// Ready: the free boost starts for speed_conf.speed_time. Cooling: the boost ends and the
    /// cooling runs for speed_conf.colling_time. The seconds already gone are taken off.
    /// </summary>
    public void ResetActivate(SpeedGoldStates state, int seconds = 0) {
        if (state == SpeedGoldStates.stateOfCooling) {
            isActive = false;
            Run(Main.speed_conf.colling_time - seconds);
        } else {
            Run(Main.speed_conf.speed_time - seconds);
            Activate();
        }
    }

    /// <summary>
    /// Adds the seconds to a running boost, or starts a boost of that length.
    /// </summary>
    public void Boost(int seconds) {
        if (IsBoosting()) {
            timer.expiryTime = timer.expiryTime.AddSeconds(seconds);
            timer.setTimeSpan += TimeSpan.FromSeconds(seconds);
        } else {
            Run(seconds);
        }
        Activate();
    }

    public void Tick() {
        if (waiting) {
            timer.Tick();
        }
    }

    void Run(int seconds) {
        timer.setTimeSpan = TimeSpan.FromSeconds(seconds);
        timer.expiryTime = DateTime.UtcNow.Add(timer.setTimeSpan);
        // Even a length of 0 runs, so the next tick completes it.
        timer.isActive = true;
        waiting = true;
        Save();
    }

    void Save() {
        PlayerPrefs.SetInt(index + "BoosterActive", isActive ? 1 : 0);
        PlayerPrefs.SetString(index + "BoosterExpiry", timer.expiryTime.ToBinary().ToString());
        PlayerPrefs.SetString(index + "BoosterTimeSpan", timer.setTimeSpan.Ticks.ToString());
        PlayerPrefs.Save();
    }
}
