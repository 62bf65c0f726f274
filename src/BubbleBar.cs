using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the sunshine (Main.bubbles) and the cash balance; a reward added to them floats up as a
/// PlusText.
/// </summary>
public class BubbleBar : MonoBehaviour {
    public static BubbleBar Instance;

    public Text label;
    public Text cashLabel;

    void Awake() {
        Instance = this;
    }

    void Update() {
        label.text = Main.bubbles.ToCurrency();
        cashLabel.text = Main.cash + "元";
        cashLabel.gameObject.SetActive(!Main.isCashHide);
    }

    public void AddImmediately(double amount) {
        label.text = Main.bubbles.ToCurrency();
        List.Instance.ShowPlus("+" + amount.ToCurrency());
    }

    public void AddImmediatelyCash(double amount) {
        cashLabel.text = Main.cash + "元";
        List.Instance.ShowPlus("+" + amount + "元");
    }
}
