using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Forced update from /app/version: shows the server's alert and download address, and opens it.
/// It has no close, so the game does not start.
/// </summary>
public class UpdatePopup : Popup {
    public static UpdatePopup Instance;
    public Text labels;
    private string url;

    void Awake() {
        Instance = this;
    }

    public void ShowForUrl(string alert, string download) {
        labels.text = alert + "\n" + download;
        url = download;
        Show();
    }

    public void UpdateButton() {
        SoundBase.PlayOneShot(SoundBase.Instance.click);
        Application.OpenURL(url);
    }
}
