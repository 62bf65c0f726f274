/*
 * Base class for popups. A static set records which popups are open, and isActive mirrors whether
 * any are. Show and ShowImmidiately add the popup to the set and display it with its shadow. Hide
 * removes it and clears the shadow and isActive only when the set becomes empty. Subclasses call
 * base.Show, so every popup shares this bookkeeping and the NoviceGuidePopup hooks.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class Popup : MonoBehaviour{
    /// <summary>
    /// Shared by all subclasses and created lazily. Because it is a HashSet, showing an open popup
    /// twice still counts it once.
    /// </summary>
    public static HashSet<Popup> activePopups;
    public static bool isActive;

    public CanvasGroup popup;
    public Image shadow;

    public virtual void Show(){
        isActive = true;

        if (activePopups == null) {
            activePopups = new HashSet<Popup> ();
        }

        activePopups.Add (this);


        popup.gameObject.SetActive (true);
        // The shadow is faded in only when it is off, so it is not re-faded while a popup that
        // shares it is already open.
        if (!shadow.enabled) {
            shadow.enabled = true;
            shadow.color = Color.clear;
            DOTweenModuleUI.DOFade (shadow, 0.5f, 0.25f);
        }

        DOTweenModuleUI.DOFade (popup, 1f, 0.5f);
        // From() makes the popup start at scale 0.5 and grow back to its current scale.
        popup.transform.DOScale (0.5f, 0.5f).From().SetEase (Ease.OutBack);
        SoundBase.PlayOneShot (SoundBase.Instance.whoosh, 0.75f);

        if (NoviceGuidePopup.Instance.isNovicEnd) {
            NoviceGuidePopup.Instance.stopMianUI();
        }
    }
         
    public virtual void ShowImmidiately(){
        isActive = true;

        if (activePopups == null) {
            activePopups = new HashSet<Popup> ();
        }

        activePopups.Add (this);

        popup.gameObject.SetActive (true);
        if (!shadow.enabled) {
            shadow.enabled = true;
            shadow.color = new Color(0,0,0, 0.5f);
        }
		Debug.Log ("ShowImmidiately");
    }

    public virtual void Hide(){
        activePopups.Remove (this);

        // With two popups open, hiding one leaves Count at 1, so both values are kept; hiding the
        // last one sets both to false.
        shadow.enabled &= activePopups.Count != 0;
        isActive &= activePopups.Count != 0;

        popup.gameObject.SetActive (false);

		SoundBase.PlayOneShot (SoundBase.Instance.whoosh, 0.75f);

		if (NoviceGuidePopup.Instance.isNovicEnd) {
			NoviceGuidePopup.Instance.novicIconSet ();
		}

    }

	/// <summary>
	/// 列表中是否没有窗口显示。
	/// </summary>
	/// <returns><c>true</c>, if no popup is shown, <c>false</c> otherwise.</returns>
	public static bool IsNotWindowShow(){
		// Before any Show the set does not exist yet, which counts as no popup open.
		if (activePopups == null) {
			return true;
		}
		return activePopups.Count <= 0;
	}
}
