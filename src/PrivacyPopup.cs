/*
 * Popup with static url and title fields; closing it plays a click sound and logs a back event.
 */
using UnityEngine;

public class PrivacyPopup : Popup{
    public static PrivacyPopup Instance;
    public static string url;
    public static string title;
    private void Awake() {
        Instance = this;
    }
    public override void Show() {
        base.Show();
    }
    public void CloseButton(){
        Hide();
        SoundBase.PlayOneShot(SoundBase.Instance.click);
        FlowerStatEvent.LogStatEvent("private","back","200");
    }
}
