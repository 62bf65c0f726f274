/*
 * Builds and drives a scrollable shop list with one PlantButton per entry in
 * GamePlay.Instance.plantInfos, placed at fixed vertical steps. DOTween slides show and hide the
 * panel and its shadow and log stat events. The checkButtons list, rebuilt by UpdateButtons, is
 * the shared state the other methods read: highlighting and scrolling to a row, choosing a
 * quick-upgrade target, counting buyable plants for the badge, and hiding buttons outside a
 * vertical band. Start builds the buttons and then hides the section until BackFromDeep opens it.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlantListSection : ListSection
{
	/// <summary>
	/// The first row sits at -7.5 and each next row 150 lower, so row 3 is at -7.5 + 3 * -150 =
	/// -457.5.
	/// </summary>
	float originY = -7.5f;
	float deltaY = -150;

	public GameObject plantButton_prefab;
	public RectTransform rect;
	public GameObject shadow;
	public GameObject shopContent;

	public override void Start()
	{
		UpdateButtons();
		badge.SetActive(false);
		shadow.SetActive(false);
		gameObject.SetActive(false);
	}

	public void HideDeep()
	{
		isActive = false;

		// Killing any running slide keeps two tweens from fighting; deactivation waits for
		// OnComplete so the panel stays visible while it slides down.
		rect.DOKill();
		rect.DOAnchorPosY(-666, 0.75f).SetEase(Ease.OutBack).OnComplete(delegate ()
		{
			gameObject.SetActive(false);
		});
		shadow.SetActive(false);
		FlowerStatEvent.LogStatEvent("shop", "close", "200", null, null);
	}

	public void BackFromDeep()
	{
		isActive = true;
		// Completing a pending hide tween fires its OnComplete deactivation now, before the
		// SetActive(true) below rather than after it.
		rect.DOKill(true);
		gameObject.SetActive(true);
		rect.DOAnchorPosY(0, 0.75f).SetEase(Ease.OutBack);
		shadow.SetActive(true);
		badge.SetActive(false);
		FlowerStatEvent.LogStatPageEvent("shop", null);
	}

	public void UpdateButtons()
	{
		// Destroying immediately keeps the old buttons out of the GetComponentsInChildren scan at
		// the end.
		for (int i = 0; i < checkButtons.Count; i++)
		{
			DestroyImmediate(checkButtons[i].gameObject);
		}
		checkButtons.Clear();
		int k = 0;
		for (int j = 0; j < GamePlay.Instance.plantInfos.Count; j++)
		{

			var button = Instantiate(plantButton_prefab, scrollRect.content).GetComponent<PlantButton>();
			button.info = GamePlay.Instance.plantInfos[j];
			button.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, originY + k * deltaY);
			k++;
		}
		// Inactive children are included, so buttons that DidScroll hides stay in the list, in
		// hierarchy order.
		checkButtons = new List<CheckButton>(section.GetComponentsInChildren<CheckButton>(true));
		// Content height is one row step (150) per row plus 10; Highlight relies on this to turn a
		// row index into a scroll position.
		scrollRect.content.sizeDelta = new Vector2(0, -deltaY * k + 10);
	}

	public void Highlight(int index)
	{
		// Linear search for the button whose index matches; with no match, nothing scrolls or
		// highlights.
		int row = 0;
		while (true)
		{
			if (row >= checkButtons.Count)
			{
				return;
			}
			if (((PlantButton)checkButtons[row]).index == index)
			{
				break;
			}
			row++;
		}
		// With 4 rows the height is 610, so row 2 scrolls to 1 - 300/600 = 0.5.
		scrollRect.DOVerticalNormalizedPos(1f - -deltaY * row / (scrollRect.content.sizeDelta.y - 10), 0.25f);
		((PlantButton)checkButtons[row]).Highlight();
	}

	public override void Check()
	{
		foreach (CheckButton i in checkButtons)
		{
			if ((i).gameObject.activeSelf)
			{
				i.Check();
			}
		}

	}

	/// <summary>
	/// Refreshes each button, then upgrades the affordable one with the lowest price per value
	/// gained: price 100 for gain 10 (ratio 10) beats 60 for gain 4 (ratio 15). CanUpgradeNoMoney
	/// is reported only when no button is affordable but some need money.
	/// </summary>
	public QuickUpgradeState QuickLevelUp()
	{
		QuickUpgradeState result = QuickUpgradeState.NoUpgrade;
		PlantButton button = null;
		foreach (PlantButton i in checkButtons)
		{
			i.UpdateButton();
			if (i.buyButton.state == UpgradeButtonState.UpgradeNotAvailable)
			{
				result = QuickUpgradeState.CanUpgradeNoMoney;
			}
			else if (i.buyButton.state == UpgradeButtonState.UpgradeAvailable)
			{
				if (button == null)
				{
					button = i;
				}
				else if (i.GetUplevePrice() / i.GetDifferencePlantValue() < button.GetUplevePrice() / button.GetDifferencePlantValue())
				{
					button = i;
				}
			}
		}
		if (button != null)
		{
			FlowerStatEvent.LogStatEvent("index", "quickup", "200", ODI.StrToObj("id:" + button.GetPlantData().index + ",level:" + button.GetPlantData().level + ",order:" + (button.GetPlantData().plantNumber + 1) + ",sun:" + button.GetUplevePrice()), null);
			button.QuickUplevePlant();
			result = QuickUpgradeState.Success;
		}
		return result;
	}

	/// <summary>
	/// Same choice without refreshing button states or upgrading, so it relies on states from the
	/// last UpdateButton.
	/// </summary>
	public PlantButton QuickLevelUpGetButton()
	{
		PlantButton button = null;
		foreach (PlantButton i in checkButtons)
		{
			if (i.buyButton.state == UpgradeButtonState.UpgradeAvailable)
			{
				if (button == null)
				{
					button = i;
				}
				else if (i.GetUplevePrice() / i.GetDifferencePlantValue() < button.GetUplevePrice() / button.GetDifferencePlantValue())
				{
					button = i;
				}
			}
		}
		return button;
	}

	/// <summary>
	/// Lowest absolute price among upgradeable buttons, whether affordable or not.
	/// </summary>
	public PlantButton GetQuickUpMinimumPriceButton()
	{
		PlantButton button = null;
		foreach (PlantButton i in checkButtons)
		{
			if (i.buyButton.state == UpgradeButtonState.UpgradeAvailable|| i.buyButton.state == UpgradeButtonState.UpgradeNotAvailable)
			{
				if (button == null)
				{
					button = i;
				}
				else if (i.GetUplevePrice() < button.GetUplevePrice())
				{
					button = i;
				}
			}
		}
		return button;
	}

	/// <summary>
	/// Returns the mean price of upgradeable buttons, e.g. 100 and 300 give 200.
	/// </summary>
	public double GetQuickUpMaxPriceButton()
	{
		int k = 0;
		double value = 0;
		foreach (PlantButton i in checkButtons)
		{
			if (i.buyButton.state == UpgradeButtonState.UpgradeAvailable || i.buyButton.state == UpgradeButtonState.UpgradeNotAvailable)
			{
				k++;
				value = i.GetUplevePrice() + value;
				Debug.Log("阳光数据二"+i.GetUplevePrice());
			}
		}
		// With no candidates, k is 0, and this returns 0 instead of 0/0.
		if(value == 0)
        {
			return 0;
        }
		Debug.Log("阳光数据一" + ( value / k)+"/"+value+"/"+k);
		return value / k;
	}

	/// <summary>
	/// Keeps the entry whose plant has the highest value, preferring entries that have a plant; an
	/// empty list stores null.
	/// </summary>
	public void GetQuickUpgradePlant()
    {
		PlantData best = null;
		foreach (PlantData i in Main.plants.list)
		{
			if (best == null)
			{
				best = i;
			}
			else if (i.plant != null && (best.plant == null || i.plant.data.value > best.plant.data.value))
			{
				best = i;
			}
		}
		GamePlay.plantGoodToPrice = best;
	}

	int buyCount;

	/// <summary>
	/// Only ever shows the badge, never hides it, and skips it while both the list and this section
	/// are active.
	/// </summary>
	public void CheckBuyCount(bool listActive)
	{
		buyCount = 0;
		if (checkButtons.Count == 0)
		{
			return;
		}
		foreach (PlantButton i in checkButtons)
		{
			if (i.CanBuy())
			{
				buyCount++;
			}
		}
		if (listActive && this.isActive)
		{
			return;
		}
		if (buyCount > 0)
		{
			List.Instance.ShowPlantBadge();
		}
	}

    public void DidScroll()
    {
        foreach (CheckButton b in checkButtons)
        {
            // Buttons whose y in the grandparent's space lies above 50 or below -357.5 are
            // deactivated.
            var y = b.transform.parent.parent.InverseTransformPoint(b.transform.position).y;
			if (y>50)
			{
				b.gameObject.SetActive(false);
				
				continue;
			} else if (y < -357.5f)
            {
				b.gameObject.SetActive(false);
				continue;
			}
			b.gameObject.SetActive(true);
        }
    }
}
