/// <summary>
/// Service agreement page, the twin of PrivacyPopup.
/// </summary>
public class ServicetPopup : Popup {
    public static ServicetPopup Instance;

    private void Awake() {
        Instance = this;
    }

    public void CloseButton() {
        Hide();
        SoundBase.PlayOneShot(SoundBase.Instance.click);
        FlowerStatEvent.LogStatEvent("agreement", "back", "200");
    }
}
