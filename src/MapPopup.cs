/*
 * Map popup reached through a static instance. Showing it logs a page event, and the close button
 * hides it, plays a click and logs the current level and plant count.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MapPopup : Popup
{
	public static MapPopup Instance;

	private void Awake()
	{
		MapPopup.Instance = this;
	}

	public override void Show()
	{
		base.Show();
		FlowerStatEvent.LogStatPageEvent("map", null);
	}

	public void CloseButton()
	{
		this.Hide();
		SoundBase.PlayOneShot(SoundBase.Instance.click);
		FlowerStatEvent.LogStatEvent("map", "close", "200", ODI.StrToObj("level:" + Main.level + ",flower:" + Main.GetPlantCount()), null);
	}
}
