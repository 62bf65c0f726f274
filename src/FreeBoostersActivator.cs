/*
 * Moves a free booster button through three states saved per booster index: Ready, Accelerate
 * while the booster runs, and Cooling until it can be used again. A tap in Ready starts the
 * booster. Timer events then move Accelerate to Cooling and Cooling back to Ready, updating the
 * label, the fill image and the speed video button. If the timer is found inactive while a state
 * is still open, GetTimeOfState works out which state the elapsed time has reached.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FreeBoostersActivator : BoostersActivator
{
   public Image countDown;

   public SpeedGoldStates btnStates
   {
      get
      {
         // An unset key reads as stateOfReady. Enum.Parse throws on a stored string that names no
         // SpeedGoldStates value.
         return (SpeedGoldStates) Enum.Parse(typeof(SpeedGoldStates), PlayerPrefs.GetString($"{index}SpeedGoldStates", "stateOfReady"));
      }
      set
      {
         PlayerPrefs.SetString($"{index}SpeedGoldStates", value.ToString());
      }
   }
   
    void Start()
    {
       StartCoroutine(waitNetGet());

       // The speed video button starts hidden, and entering Cooling shows it.
       List.Instance.SpeedVideo.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
       StartCoroutine(waitNetGet());
    }

    private IEnumerator waitNetGet()
    {
       // Main.boosters[index] is only read after this half-second delay. Start and OnEnable both
       // get here, so the handlers are taken off first and stand once.
       yield return new WaitForSeconds(0.5f);
       Main.boosters[index].timer.OnUpdate -= OnTimerUpdates;
       Main.boosters[index].timer.OnComplete -= OnTimerCompletes;
       Main.boosters[index].timer.OnUpdate += OnTimerUpdates;
       Main.boosters[index].timer.OnComplete += OnTimerCompletes;
        UpdateLabels();
    }

    private void OnDisable()
    {
       // Mirrors the subscription in waitNetGet, so a disabled button gets no timer events.
       Main.boosters[index].timer.OnUpdate -= OnTimerUpdates;
       Main.boosters[index].timer.OnComplete -= OnTimerCompletes;
    }

    public override void Check()
    {
    }

    public override void UpateTitleText()
    {
       if (index == (int)BoosterType.SunshineX2)
       {
          nameLable.text = "阳光x" + GamePlay.goldBase;
       }else if (index == (int)BoosterType.SpeedX2)
       {
          nameLable.text = "速度x" + GamePlay.speedBase;
       }
    }

    public override void UpdateLabels()
    {
       // A running timer resumes the saved state, while an inactive one goes through SetReady. A
       // running timer with a Ready state changes nothing.
       if (Main.boosters[index].timer.isActive)
       {
          if (btnStates == SpeedGoldStates.stateOfAccelerate)
          {
             SetCharging();
             // Accelerate both activates the booster and starts its wait, while Cooling only
             // waits.
             Main.boosters[index].Activate();
             Main.boosters[index].StartWaiting();
          }
          else if(btnStates == SpeedGoldStates.stateOfCooling)
          {
             SetCharging();
             Main.boosters[index].StartWaiting();
             List.Instance.SpeedVideo.gameObject.SetActive(true);
          }
         
       }
       else
       {
          SetReady();
       }
    }

    public override void SetReady()
    {
       if (btnStates == SpeedGoldStates.stateOfReady)
       {
          label.transform.parent.gameObject.SetActive(true);
          label.text = "免费加速";
          countDown.fillAmount = 0;
          Main.boosters[index].Stop();
       }
       else if (btnStates == SpeedGoldStates.stateOfAccelerate || btnStates == SpeedGoldStates.stateOfCooling)
       {
          // An open state with an inactive timer means OnTimerCompletes did not move the state on,
          // so GetTimeOfState settles it from the time since expiry.
          GetTimeOfState();
       }
    }

    public void GetTimeOfState()
    {
       // This is how long ago the timer ended.
       TimeSpan elapsedTime = DateTime.UtcNow - Main.boosters[index].timer.expiryTime;
       if (btnStates == SpeedGoldStates.stateOfAccelerate)
       {
          // If the whole cooldown has also passed, Cooling is skipped. With colling_time 300, 400
          // s since expiry goes straight to Ready.
          if (elapsedTime.TotalSeconds >= Main.speed_conf.colling_time)
          {
             btnStates = SpeedGoldStates.stateOfReady;
             label.transform.parent.gameObject.SetActive(true);
             label.text = "免费加速";
             countDown.fillAmount = 0;
             Main.boosters[index].Stop();
          }
          else
          {
             btnStates = SpeedGoldStates.stateOfCooling;
             // The whole time elapsed: 90 s elapsed passes 90.
             Main.boosters[index].ResetActivate(btnStates, (int)elapsedTime.TotalSeconds);
             Check();
             Vibrations.DoHaptic(VibrationsHaptic.Light);
             List.Instance.SpeedVideo.gameObject.SetActive(true);
          }
       }else if (btnStates == SpeedGoldStates.stateOfCooling)
       {
          // A finished Cooling always returns to Ready.
          btnStates = SpeedGoldStates.stateOfReady;
          label.transform.parent.gameObject.SetActive(true);
          label.text = "免费加速";
          countDown.fillAmount = 0;
          Main.boosters[index].Stop();
       }
    }

    public override void SetCharging()
    {
       OnTimerUpdate();
    }

    public void OnTimerUpdates()
    {
       if (Main.boosters[index].timer.isActive)
       {
          if (btnStates == SpeedGoldStates.stateOfAccelerate)
          {
             TimeSpan TimeLeft = Main.boosters[index].timer.GetTimeLeft();
             label.transform.parent.gameObject.SetActive(false);
             // For example, 30 s left of a 120 s span gives a fill of 1 - 30/120 = 0.75.
             countDown.fillAmount = 1 - (float)TimeLeft.Ticks / Main.boosters[index].timer.setTimeSpan.Ticks;
          }
          else
          {
             TimeSpan TimeLeft = Main.boosters[index].timer.GetTimeLeft();
             // Cooling shows the remaining time as a countdown over a full fill, not as a growing
             // fill.
             label.text = String.Format("{0:D2}:{1:D2}:{2:D2}", TimeLeft.Hours, TimeLeft.Minutes, TimeLeft.Seconds);

             lableBG.gameObject.SetActive(true);
             label.transform.parent.gameObject.SetActive(true);
             countDown.fillAmount = 1;
          }
       }
    }

    public void OnTimerCompletes()
    {
       // Acts only once the timer is inactive. Check and the video refresh run after either
       // transition.
       if (!Main.boosters[index].timer.isActive)
       {
          if (btnStates == SpeedGoldStates.stateOfAccelerate)
          {
             btnStates = SpeedGoldStates.stateOfCooling;
             // Here ResetActivate receives the new Cooling state.
             Main.boosters[index].ResetActivate(btnStates);
             Check();
             Vibrations.DoHaptic(VibrationsHaptic.Light);
             List.Instance.SpeedVideo.gameObject.SetActive(true);
          }else if (btnStates == SpeedGoldStates.stateOfCooling)
          {
             btnStates = SpeedGoldStates.stateOfReady;
             label.transform.parent.gameObject.SetActive(true);
             label.text = "免费加速";
             countDown.fillAmount = 0;
          }
          Check();
          List.Instance.setRefrechVideo();
       }
    }

    public void clickGetSpeedGold()
    {
       if (btnStates == SpeedGoldStates.stateOfReady)
       {
          // ResetActivate runs before the state becomes Accelerate, so it receives stateOfReady.
          Main.boosters[index].ResetActivate(btnStates);
          Check();
          Vibrations.DoHaptic(VibrationsHaptic.Light);
          btnStates = SpeedGoldStates.stateOfAccelerate;
          NoviceGuidePopup.Instance.stopTip();
          // The guide's speed x2 step (8): the speed is got and the guide ends.
          if (index == (int)BoosterType.SpeedX2 && PlayerPrefs.GetInt("noviceGuideProgress") == 8)
          {
             NoviceGuidePopup.Instance.changeFingers_2(true);
             NoviceGuidePopup.Instance.beginProgressEnd();
          }
          // The stat event type is 0 for a free start and 1 for a tap during Cooling. A tap during
          // Accelerate does nothing.
          if (index == (int)BoosterType.SunshineX2)
          {
             FlowerStatEvent.LogStatEvent("index", "sun_double", "200",
                ODI.StrToObj("type:" + 0));
          }
          else if (index == (int)BoosterType.SpeedX2)
          {
             FlowerStatEvent.LogStatEvent("index", "speed_double", "200",
                ODI.StrToObj("type:" + 0));
          }
       } else if (btnStates == SpeedGoldStates.stateOfCooling)
       {
          if (index == (int)BoosterType.SunshineX2)
          {
             FlowerStatEvent.LogStatEvent("index", "sun_double", "200",
                ODI.StrToObj("type:" + 1));
          }else if (index == (int)BoosterType.SpeedX2)
          {
             FlowerStatEvent.LogStatEvent("index", "speed_double", "200",
                ODI.StrToObj("type:" + 1));
          }
          List.Instance.ShowPlus("倒计时结束后可以继续免费加速");
       }
    }

    public void setRefreshState()
    {
       // Forces Ready and stops the booster, then SetReady restores the label and clears the fill.
       btnStates = SpeedGoldStates.stateOfReady;
       Main.boosters[index].Stop();
       SetReady();
    }
}
