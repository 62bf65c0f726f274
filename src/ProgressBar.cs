using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar filled to an amount from 0 to 1.
/// </summary>
public class ProgressBar : MonoBehaviour {
    public Image fill;

    public void SetAmount(float amount) {
        fill.fillAmount = amount;
    }
}
