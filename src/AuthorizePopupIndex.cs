/*
 * Asks for the same three permissions as AuthorizePopup, but its Show only opens the popup and
 * logs the page view, with no button swapping. The button handler passes OnQuestPermission to
 * PermissionTool as its callback. That callback logs each permission, writes the shared flag,
 * hides this popup and closes the loading popup. Because it uses the same PlayerPrefs key as
 * AuthorizePopup, a result stored here also decides which button AuthorizePopup shows.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class AuthorizePopupIndex : Popup {

    public static string url;
    public static string title;
    public static AuthorizePopupIndex Instance;

    void Awake (){
        Instance = this;
    }

    public override void Show()
    {
        base.Show();

		FlowerStatEvent.LogStatPageEvent("authorize", null);
    }

    public void AuthorizeButton()
    {
		PermissionTool.Instance.questPermission (OnQuestPermission);
    }
	/// <summary>
	/// Each of the three PERMISSION names must be a key in info, or the indexer throws before
	/// anything is stored.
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

		// Stores 1 only if GPS, storage and IMEI are all granted; a single refusal stores 0.
		authorize = (info [PERMISSION.GPS.ToString ()] && info [PERMISSION.STRORAGE.ToString ()] && info [PERMISSION.IMEI.ToString ()]);
		Hide ();
		LoadingPopup.Instance.Close ();
	}

	/// <summary>
	/// The key matches AuthorizePopup.authorize, so the two properties read and write one value.
	/// </summary>
	public static bool authorize  {
		get{
			return PlayerPrefs.GetInt ("PERMISSION-show", 0) == 1;
		}
		set{
			PlayerPrefs.SetInt ("PERMISSION-show", value?1:0);
		}
	}


	public void CloseButton()
	{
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
