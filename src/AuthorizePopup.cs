/*
 * Shows a permission request popup and keeps one persisted flag saying whether the last request
 * got every permission. Show reads that flag to decide which of two buttons is visible.
 * AuthorizeButton passes OnQuestPermission to PermissionTool as its callback. The callback logs
 * each of the three permissions as ok or refuse, stores the combined result, then hides this popup
 * and closes the loading popup. The flag lives in PlayerPrefs under the same key
 * AuthorizePopupIndex uses, so a result stored by either popup is read by both.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class AuthorizePopup : Popup {

    public static string url;
    public static string title;
	/// <summary>
	/// Assigned in Awake, so it points at whichever instance woke last.
	/// </summary>
	public static AuthorizePopup Instance;

	public GameObject authorizeButton;
	public GameObject authorizeButtonOK;

    void Awake (){
        Instance = this;
    }

    public override void Show()
    {
        base.Show();
		// Both buttons are turned off first and then exactly one is turned back on, so only one of
		// them is ever visible after Show.
		authorizeButton.SetActive (false);
		authorizeButtonOK.SetActive (false);
		if (authorize) {
			authorizeButtonOK.SetActive (true);
		} else {
			authorizeButton.SetActive (true);
		}

		FlowerStatEvent.LogStatPageEvent("authorize", null);
    }

    public void AuthorizeButton()
    {
		PermissionTool.Instance.questPermission (OnQuestPermission);
    }
	/// <summary>
	/// info must hold keys named by the three PERMISSION members' ToString; the Dictionary indexer
	/// throws KeyNotFoundException if any of them is missing.
	/// </summary>
	public void OnQuestPermission(System.Collections.Generic.Dictionary<string,bool> info){
		if (info [PERMISSION.IMEI.ToString ()]) {
			FlowerStatEvent.LogStatEvent ("imei", "ok","200",null,null);
		} else {
			FlowerStatEvent.LogStatEvent ("imei", "refuse","200",null,null);
		}
		if (info [PERMISSION.GPS.ToString ()]) {
			FlowerStatEvent.LogStatEvent ("gps", "ok","200",null,null);
		} else {
			FlowerStatEvent.LogStatEvent ("gps","refuse","200",null,null);
		}
		if (info [PERMISSION.STRORAGE.ToString ()]) {
			FlowerStatEvent.LogStatEvent ("storage", "ok","200",null,null);
		} else {
			FlowerStatEvent.LogStatEvent ("storage", "refuse","200",null,null);
		}
			
		// True only when all three are granted. For example, GPS and storage granted but IMEI
		// refused stores 0, so the next Show displays authorizeButton again.
		authorize = (info [PERMISSION.GPS.ToString ()] && info [PERMISSION.STRORAGE.ToString ()] && info [PERMISSION.IMEI.ToString ()]);
		Hide ();
		LoadingPopup.Instance.Close ();
	}

	/// <summary>
	/// Stored as 1 or 0; a key that was never written reads as 0, so the flag starts out false.
	/// </summary>
	public static bool authorize{
		get{
			return PlayerPrefs.GetInt ("PERMISSION-show", 0) == 1;
		}
		set{
			PlayerPrefs.SetInt ("PERMISSION-show", value?1:0);
		}
	}

    public void CloseButton()
    {
        // Closing leaves the stored flag unchanged.
        Hide();
		LoadingPopup.Instance.Close ();
        SoundBase.PlayOneShot (SoundBase.Instance.click);
		FlowerStatEvent.LogStatEvent ("authorize", "close","200",null,null);
    }

	public void PrivacyButton(){
		PrivacyPopup.Instance.Show ();
		SoundBase.PlayOneShot (SoundBase.Instance.click);
		FlowerStatEvent.LogStatEvent ("authorize", "private","200",null,null);
	}

	public void ServicetButton(){
		ServicetPopup.Instance.Show ();
		SoundBase.PlayOneShot (SoundBase.Instance.click);
		FlowerStatEvent.LogStatEvent ("authorize", "agreement","200",null,null);
	}
}
