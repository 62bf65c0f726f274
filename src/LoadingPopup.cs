/*
 * Shows a loading overlay through a static instance and mutes audio while it is up. Hiding resets
 * the shared comm parameters, logs a page event and restores audio.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoadingPopup : MonoBehaviour
{
	public static LoadingPopup Instance;

	public CanvasGroup popup;

	public Image shadow;

	private void Awake()
	{
		LoadingPopup.Instance = this;
	}

	public void Show()
	{
		this.popup.gameObject.SetActive(true);
		FlowerStatEvent.LogStatPageEvent("origin", null);
		SoundBase.Instance.SetAudioDisabled();
	}

	public virtual void ShowForWaitTime(int time = 3)
	{
		this.Show();
		// Hide is called by its name after time seconds, so renaming it breaks the timed close
		// without a compile error.
		base.Invoke("Hide", time);
	}

	public void Hide()
	{
		FlowerConnect.commParam = new CommParamInfo();
		FlowerConnect.commParam.init();
		FlowerStatEvent.LogStatPageEvent("index", null);
		SoundBase.Instance.SetAudioEnabled();
		this.popup.gameObject.SetActive(false);
	}

	public void Close()
	{
		this.Hide();
	}
}
