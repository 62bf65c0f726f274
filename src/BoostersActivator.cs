using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button of one booster of Main.boosters (index = BoosterType): its name, its label with the time
/// left, and Gold2x, the boost that GoldEffectPopup runs on it. FreeBoostersActivator fills in the
/// states.
/// </summary>
public abstract class BoostersActivator : MonoBehaviour {
    public int index;
    public Text label;
    public Text nameLable;
    public Image lableBG;

    public abstract void Check();
    public abstract void UpateTitleText();
    public abstract void UpdateLabels();
    public abstract void SetReady();
    public abstract void SetCharging();

    public void OnTimerUpdate() {
        TimeSpan timeLeft = Main.boosters[index].timer.GetTimeLeft();
        label.text = String.Format("{0:D2}:{1:D2}:{2:D2}", timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
    }

    /// <summary>
    /// Boosts for GamePlay.goldDuration more seconds; when the boost ends the labels are set again.
    /// </summary>
    public void Gold2x() {
        Main.boosters[index].Boost(GamePlay.goldDuration);
        Main.boosters[index].timer.OnComplete -= UpdateLabels;
        Main.boosters[index].timer.OnComplete += UpdateLabels;
        SoundBase.PlayOneShot(SoundBase.Instance.goldEffect);
        SetCharging();
    }
}
