/*
 * Shows a level-up sunshine reward. Show works out earnings, opens the popup and asks for a banner
 * ad whose reply is kept for closing. Collect pays earnings once, while Collectx2 plays a video
 * and, if it is valid, pays three times earnings. Both go through CloseWindow, and a plain collect
 * may then trigger a forced ad when the booster and video checks allow.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpPopup : Popup
{
	/// <summary>
	/// Set in Awake, so it points to the most recently awakened popup.
	/// </summary>
	public static LevelUpPopup Instance;

	public Text labels;

	public double earnings;

	private GameDataInfo gameDataInfo;

	public GameObject collectx2;

	private void Awake()
	{
		Instance = this;
	}

	public override void Show()
	{
		if (Main.isCashHide)
		{
			collectx2.SetActive(false);
		}
		Main.GetSunshineCount();
		double quickUpMaxPriceButton = List.Instance.plants.GetQuickUpMaxPriceButton();
		// A zero price means the reward is simply per-second output times shinelack.
		if (quickUpMaxPriceButton != 0.0)
		{
			if (Main.oneSecondBubbles * GamePlay.shinelack > quickUpMaxPriceButton)
			{
				earnings = Main.oneSecondBubbles * GamePlay.shinelack;
			}
			else
			{
				// For example, a price of 100 with an output product of 50 gives about 100 × 2 ×
				// 1.1 = 220.
				earnings = quickUpMaxPriceButton * 2.0 * 1.1f;
			}
		}
		else
		{
			earnings = Main.oneSecondBubbles * GamePlay.shinelack;
		}
		labels.text = "恭喜获得奖励" + earnings.ToCurrency() + "阳光";
		base.Show();
		FlowerConnect.ShowAD("pic", "upgrade_bonus", OnShowADBanner, OnServerAD);
		FlowerStatEvent.LogStatPageEvent("reward_level", null);
	}

	public void Collect()
	{
		CloseWindow();
		Main.bubbles += earnings;
		BubbleBar.Instance.AddImmediately(earnings);
		SoundBase.PlayOneShot(SoundBase.Instance.collect);
		FlowerConnect.SendUpdateGameInfo(OnUpdateGameInfo);
		FlowerStatEvent.LogStatEvent("reward_level", "close", "200", ODI.StrToObj("sun:" + Main.bubbles + ",profit:" + earnings), null);
	}

	public void OnServerAD(GameDataInfo info)
	{
		gameDataInfo = info;
	}

	public void OnShowADBanner(GameDataInfo info)
	{
		gameDataInfo = info;
	}

	public void OnUpdateGameInfo(GameDataInfo info)
	{
		// A forced ad is shown only if the server enables it for the "level" slot and both state
		// checks pass.
		if (info.ad_show != 0 && info.ad_slot == "level" && getSpeedStates() && getVideoEndStates())
		{
			FlowerConnect.ShowAD(info.ad_type, info.ad_slot, delegate
			{
				// Only levels 5, 10, 15 and 20 reopen the plant list here.
				if (Main.level <= 20 && (Main.level == 5 || Main.level == 10 || Main.level == 15 || Main.level == 20))
				{
					List.Instance.ShowPlants();
					Invoke("inspect", 0.75f);
				}
				Debug.Log("强制广告");
			}, null);
		}
	}

	private bool getSpeedStates()
	{
		if (Main.speed_radical_ab == 0)
		{
			// In mode 0, any active booster blocks the forced ad.
			if (Main.boosters[(int)BoosterType.SunshineX2].timer.isActive || Main.boosters[(int)BoosterType.SpeedX2].timer.isActive)
			{
				return false;
			}
			return true;
		}
		if (Main.speed_radical_ab == 1)
		{
			// In mode 1, only a booster whose set time span equals the configured speed_time
			// blocks the ad.
			if ((Main.boosters[(int)BoosterType.SunshineX2].timer.isActive && Main.boosters[(int)BoosterType.SunshineX2].timer.setTimeSpan.TotalSeconds == Main.speed_conf.speed_time) || (Main.boosters[(int)BoosterType.SpeedX2].timer.isActive && Main.boosters[(int)BoosterType.SpeedX2].timer.setTimeSpan.TotalSeconds == Main.speed_conf.speed_time))
			{
				return false;
			}
			return true;
		}
		return true;
	}

	private bool getVideoEndStates()
	{
		// At least 30 seconds must have passed since the last video playback.
		if ((DateTime.Now - Main.videoPlaybackTime).TotalSeconds >= 30.0)
		{
			return true;
		}
		return false;
	}

	public void OnUpdateGameInfo2x(GameDataInfo info)
	{
	}

	public void Collectx2()
	{
		FlowerConnect.ShowAD("video", "levelx2", OnShowAD, null);
	}

	public void OnShowAD(GameDataInfo info)
	{
		if (info.ad_valid == 1)
		{
			Collectx2Success();
		}
	}

	public void Collectx2Success()
	{
		CloseWindow();
		DOVirtual.DelayedCall(0.3f, delegate
		{
			// The payout is three times earnings, but the log below records the base earnings as
			// profit.
			Main.bubbles += earnings * 3.0;
			BubbleBar.Instance.AddImmediately(earnings * 3.0);
			SoundBase.PlayOneShot(SoundBase.Instance.collect);
			FlowerStatEvent.LogStatEvent("reward_level", "video", "200", ODI.StrToObj("sun:" + Main.bubbles + ",profit:" + earnings), null);
			FlowerConnect.SendUpdateGameInfo(OnUpdateGameInfo2x);
		}, true);
	}

	public void CloseWindow()
	{
		if (NoviceGuidePopup.Instance.isNovice)
		{
			NoviceGuidePopup.Instance.beginProgressShop();
		}
		if (Main.level <= 20 && (Main.level == 5 || Main.level == 10 || Main.level == 15 || Main.level == 20))
		{
			List.Instance.ShowPlants();
			// After 0.75 seconds, inspect reopens the list again if the plants object still
			// exists.
			Invoke("inspect", 0.75f);
		}
		// Stays null until an ad callback arrives, and then there is no banner to close.
		if (gameDataInfo != null)
		{
			FlowerConnect.CloseAD(gameDataInfo, delegate
			{
				Debug.Log("关闭banner广告");
			});
		}
		Hide();
	}

	private void inspect()
	{
		if (List.Instance.plants.gameObject)
		{
			List.Instance.ShowPlants();
		}
	}
}
