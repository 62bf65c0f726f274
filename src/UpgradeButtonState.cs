/// <summary>
/// State of a shop row's button: Buy while the flower is not planted, then its upgrade with or
/// without enough sunshine, then MaxLevel at its full level.
/// </summary>
public enum UpgradeButtonState {
    Buy,
    UpgradeAvailable,
    UpgradeNotAvailable,
    MaxLevel
}
