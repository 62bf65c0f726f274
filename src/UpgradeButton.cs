using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The buy and upgrade button of a shop row (PlantButton): its state and its price.
/// </summary>
public class UpgradeButton : MonoBehaviour {
    public UpgradeButtonState state;
    public Text label;
}
