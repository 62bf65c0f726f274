/*
 * Reward popup that pays either cash (bonus_type 1) or sunshine (any other type). SetTextForShow
 * fills the view from a server reply and opens a banner ad, which CloseWindow later closes. The
 * red-packet path runs OpenRedCash, then OnGetCashVideo, an optional video ad and SendGetCashPack,
 * and finally OnGetCashPack1, which calls SetTextForShow. Payout happens once through
 * CollectSuccess, or after a rewarded video through CollectX2, OnShowAD and OnGetCashPackX2, which
 * lead into CollectSuccessX2.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NewRewardCashPopup : Popup
{
	public static NewRewardCashPopup Instance;

	public Text labels;

	public Text cashLabels;

	public Text totalCashLabels;

	/// <summary>
	/// For cash this is the server's bonus; for sunshine it is recomputed locally from the plant
	/// price and the per-second yield.
	/// </summary>
	public double earnings;

	public GameObject cashUIView;

	public GameObject goldUIView;

	public GameObject openUIView;

	public GameObject[] collect;

	public GameObject[] collectx2;

	/// <summary>
	/// Only the value 1 selects the cash branches; every other value takes the sunshine branches.
	/// </summary>
	private int bonusType;

	/// <summary>
	/// Holds the latest server or ad reply; on a cash collect its money becomes the new Main.cash
	/// balance.
	/// </summary>
	private GameDataInfo gameDataInfo;

	/// <summary>
	/// Non-null means a banner ad is open and CloseWindow must close it before clearing this field.
	/// </summary>
	private GameDataInfo gameADInfo;

	private void Awake()
	{
		NewRewardCashPopup.Instance = this;
	}

	public void SetTextForShow(GameDataInfo gdinfo)
	{
		this.gameDataInfo = gdinfo;
		this.earnings = gdinfo.bonus;
		this.bonusType = gdinfo.bonus_type;
		Main.incentiveVideoType = 0;
		this.cashUIView.SetActive(false);
		this.goldUIView.SetActive(false);
		this.openUIView.SetActive(false);
		this.collect[0].SetActive(false);
		this.collectx2[0].SetActive(false);
		this.collect[1].SetActive(false);
		this.collectx2[1].SetActive(false);
		// The x2 buttons show only when the server offers a positive bonus_half; otherwise the
		// plain collect buttons show.
		if (gdinfo.bonus_half > 0.0)
		{
			this.collectx2[0].SetActive(true);
			this.collectx2[1].SetActive(true);
		}
		else
		{
			this.collect[0].SetActive(true);
			this.collect[1].SetActive(true);
		}
		// When cash is hidden the x2 buttons stay off even if bonus_half is positive, and the plain
		// collect buttons show in their place.
		if (Main.isCashHide)
		{
			this.collectx2[0].SetActive(false);
			this.collectx2[1].SetActive(false);
			this.collect[0].SetActive(true);
			this.collect[1].SetActive(true);
		}
		if (this.bonusType == 1)
		{
			this.cashUIView.SetActive(true);
			this.cashLabels.text = this.earnings.ToString();
			this.totalCashLabels.text = "余额：" + Main.cash + "元";
			FlowerConnect.ShowAD("pic", "bonus_cash", this.OnShowADBanner, this.OnServerAD);
			FlowerStatEvent.LogStatPageEvent("reward_money", null);
		}
		else
		{
			Main.GetSunshineCount();
			// Sunshine uses the per-second yield times shinelack if that beats the price q, else
			// 2.2 times q. With q = 100: a product of 150 gives 150, and 80 gives 220. A q of 0
			// always uses the product.
			double quickUpMaxPriceButton = List.Instance.plants.GetQuickUpMaxPriceButton();
			if (quickUpMaxPriceButton != 0.0)
			{
				if (Main.oneSecondBubbles * GamePlay.shinelack > quickUpMaxPriceButton)
				{
					this.earnings = Main.oneSecondBubbles * GamePlay.shinelack;
				}
				else
				{
					this.earnings = quickUpMaxPriceButton * 2.0 * 1.1f;
				}
			}
			else
			{
				this.earnings = Main.oneSecondBubbles * GamePlay.shinelack;
			}
			this.goldUIView.SetActive(true);
			this.labels.text = "恭喜获得" + this.earnings.ToCurrency() + "阳光奖励";
			FlowerConnect.ShowAD("pic", "bonus_sunshine", this.OnShowADBanner, this.OnServerAD);
			FlowerStatEvent.LogStatPageEvent("reward_hongbao", null);
		}
	}

	public void OnServerAD(GameDataInfo info)
	{
		// Both ad callbacks replace gameDataInfo as well, so a later cash collect takes its
		// balance from the ad reply.
		this.gameDataInfo = info;
		this.gameADInfo = info;
	}

	public void OnShowADBanner(GameDataInfo info)
	{
		this.gameDataInfo = info;
		this.gameADInfo = info;
	}

	/// <summary>
	/// Starts on the unopened view; SetTextForShow later hides it and shows the cash or gold view.
	/// </summary>
	public override void Show()
	{
		this.cashUIView.SetActive(false);
		this.goldUIView.SetActive(false);
		this.openUIView.SetActive(true);
		base.Show();
	}

	public void CloseButton()
	{
		this.CollectSuccess();
	}

	public void CollectX2()
	{
		if (this.bonusType == 1)
		{
			FlowerConnect.ShowAD("video", "cashx2", this.OnShowAD, null);
		}
		else
		{
			FlowerConnect.ShowAD("video", "countdown_sunshinex2", this.OnShowAD, null);
		}
	}

	public void OnShowAD(GameDataInfo info)
	{
		// Without a valid ad nothing is requested and the popup stays open.
		if (info.ad_valid == 1)
		{
			FlowerConnect.SendGetCashPackX2(info, this.OnGetCashPackX2);
		}
	}

	public void OnGetCashPackX2(GameDataInfo info)
	{
		// A null reply keeps the earlier bonus type and earnings and still pays out. For type 2
		// the sunshine formula runs again; any other type takes bonus_half.
		if (info != null)
		{
			this.bonusType = info.bonus_type;
			this.gameDataInfo = info;
			if (this.bonusType == 2)
			{
				double quickUpMaxPriceButton = List.Instance.plants.GetQuickUpMaxPriceButton();
				if (quickUpMaxPriceButton != 0.0)
				{
					if (Main.oneSecondBubbles * GamePlay.shinelack > quickUpMaxPriceButton)
					{
						this.earnings = Main.oneSecondBubbles * GamePlay.shinelack;
					}
					else
					{
						this.earnings = quickUpMaxPriceButton * 2.0 * 1.1f;
					}
				}
				else
				{
					this.earnings = Main.oneSecondBubbles * GamePlay.shinelack;
				}
			}
			else
			{
				this.earnings = info.bonus_half;
			}
		}
		Debug.Log("阳光奖励测试" + this.earnings + "bonusType" + this.bonusType);
		this.CollectSuccessX2();
	}

	public void CollectSuccess()
	{
		// Closing first hides the popup and closes any open banner ad before the balance changes.
		this.CloseWindow();
		if (this.bonusType == 1)
		{
			if (this.gameDataInfo != null)
			{
				Main.cash = this.gameDataInfo.money;
			}
			BubbleBar.Instance.AddImmediatelyCash(this.earnings);
			FlowerStatEvent.LogStatEvent("reward_money", "close", "200", ODI.StrToObj("balance:" + Main.cash + ",profit:" + this.earnings), null);
		}
		else
		{
			Main.bubbles += this.earnings;
			BubbleBar.Instance.AddImmediately(this.earnings);
			FlowerStatEvent.LogStatEvent("reward_sun", "close", "200", ODI.StrToObj("sun:" + Main.bubbles + ",profit:" + this.earnings), null);
		}
		SoundBase.PlayOneShot(SoundBase.Instance.collect);
	}

	public void OpenRedCash()
	{
		if (Main.redType == 0)
		{
			// A redType of 0 passes 0; any other redType passes 1.
			FlowerConnect.GetCashVideo(this.OnGetCashVideo, 0);
		}
		else
		{
			FlowerConnect.GetCashVideo(this.OnGetCashVideo, 1);
		}
		FlowerStatEvent.LogStatEvent("hongbao", "get", "200", null, null);
		SoundBase.PlayOneShot(SoundBase.Instance.click, 0.2f);
	}

	public void CollectSuccessX2()
	{
		this.CloseWindow();
		if (this.bonusType == 1)
		{
			if (this.gameDataInfo != null)
			{
				Main.cash = this.gameDataInfo.money;
			}
			BubbleBar.Instance.AddImmediatelyCash(this.earnings);
			FlowerStatEvent.LogStatEvent("reward_money", "video", "200", ODI.StrToObj("balance:" + Main.cash + ",profit:" + this.earnings), null);
		}
		else
		{
			// Sunshine is doubled here, so earnings of 220 add 440, while the logged profit stays
			// 220. Cash is paid as received.
			Main.bubbles += this.earnings * 2.0;
			BubbleBar.Instance.AddImmediately(this.earnings * 2.0);
			FlowerStatEvent.LogStatEvent("reward_sun", "video", "200", ODI.StrToObj("sun:" + Main.bubbles + ",profit:" + this.earnings), null);
		}
		SoundBase.PlayOneShot(SoundBase.Instance.collect);
	}

	public void CloseWindow()
	{
		this.cashUIView.SetActive(false);
		this.goldUIView.SetActive(false);
		this.openUIView.SetActive(false);
		this.Hide();
		if (this.gameADInfo != null)
		{
			FlowerConnect.CloseAD(this.gameADInfo, delegate(GameDataInfo a)
			{
				Debug.Log("关闭banner广告");
			});
			this.gameADInfo = null;
		}
	}

	public void closeOpenUI()
	{
		this.cashUIView.SetActive(false);
		this.goldUIView.SetActive(false);
		this.openUIView.SetActive(false);
		FlowerStatEvent.LogStatEvent("hongbao", "close", "200", null, null);
		this.Hide();
	}

	public void OnGetCashPack1(GameDataInfo info)
	{
		this.SetTextForShow(info);
		// Only the timed red packet (redType 1) restarts its countdown.
		if (Main.redType == 1)
		{
			TimrCashPackBar.Instance.timeCashTimer.ReCountdown();
		}
		List.Instance.CheckAll();
	}

	public void OnGetCashVideo(GameDataInfo info)
	{
		// The video plays only when the server asks for it on the get_bonus slot. Its callback
		// requests the pack without checking the ad result; otherwise the pack is requested at
		// once.
		if (info.ad_show == 1 && info.ad_slot == "get_bonus")
		{
			Main.incentiveVideoType = 1;
			FlowerConnect.ShowAD("video", "get_bonus", delegate(GameDataInfo a)
			{
				if (Main.redType == 0)
				{
					FlowerConnect.SendGetCashPack(this.OnGetCashPack1, 0);
				}
				else
				{
					FlowerConnect.SendGetCashPack(this.OnGetCashPack1, 1);
				}
			}, null);
		}
		else if (Main.redType == 0)
		{
			FlowerConnect.SendGetCashPack(this.OnGetCashPack1, 0);
		}
		else
		{
			FlowerConnect.SendGetCashPack(this.OnGetCashPack1, 1);
		}
	}

	public void videoShow(GameDataInfo _info)
	{
	}
}
