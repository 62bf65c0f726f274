using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bar at the top: the player's level, its progress, the level-up button that shows once the
/// progress is full, and the debug log of the server traffic.
/// </summary>
public class TopBar : MonoBehaviour {
    public static TopBar Instance;

    public RectTransform bar;
    public Text levelLabel;
    public ProgressBar levelProgress;
    public GameObject levelUpButton;
    public Text debugLog;

    void Awake() {
        Instance = this;
    }

    void Update() {
        levelLabel.text = Main.level.ToString();
        levelProgress.SetAmount((float)(Main.levelValue / Main.levelValueMax));
        levelUpButton.SetActive(Main.levelValue >= Main.levelValueMax);
    }

    /// <summary>
    /// The level-up button: the level rises and LevelUpPopup offers its reward.
    /// </summary>
    public void LevelUp() {
        if (Main.levelValue < Main.levelValueMax) {
            return;
        }
        Main.levelValue -= Main.levelValueMax;
        Main.level++;
        Main.levelValueMax = Formula.GetLevelNextValueMax(Main.level);
        Main.Instance.SaveData();
        SoundBase.PlayOneShot(SoundBase.Instance.levelUp);
        LevelUpPopup.Instance.Show();
    }

    /// <summary>
    /// Only an open debug panel collects the log; it keeps the last 4000 characters.
    /// </summary>
    public void ShowDebugLog(string log) {
        if (!debugLog.gameObject.activeInHierarchy) {
            return;
        }
        string text = debugLog.text + log;
        debugLog.text = text.Length > 4000 ? text.Substring(text.Length - 4000) : text;
    }

    public void MakeSpaceForiPhoneX() {
        bar.anchoredPosition += new Vector2(0, -60);
    }
}
