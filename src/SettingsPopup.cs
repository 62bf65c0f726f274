/// <summary>
/// Sound and music switches; SoundBase keeps each choice. While it is open the inherited
/// isActive stays on, so the back key does not open the exit popup.
/// </summary>
public class SettingsPopup : Popup {
    public static SettingsPopup Instance;
    public SwitcherButton sound;
    public SwitcherButton music;

    void Awake() {
        Instance = this;
    }

    public override void Show() {
        sound.Set(SoundBase.Instance.hasSound);
        music.Set(SoundBase.Instance.hasMusic);
        base.Show();
    }

    public void SoundButton() {
        SoundBase.Instance.hasSound = !SoundBase.Instance.hasSound;
        sound.Set(SoundBase.Instance.hasSound);
        SoundBase.PlayOneShot(SoundBase.Instance.click);
    }

    public void MusicButton() {
        SoundBase.Instance.hasMusic = !SoundBase.Instance.hasMusic;
        music.Set(SoundBase.Instance.hasMusic);
        SoundBase.PlayOneShot(SoundBase.Instance.click);
    }

    public void CloseButton() {
        Hide();
        SoundBase.PlayOneShot(SoundBase.Instance.click);
    }
}
