/// <summary>
/// Outcome of PlantListSection.QuickLevelUp.
/// </summary>
public enum QuickUpgradeState {
    NoUpgrade,
    CanUpgradeNoMoney,
    Success
}
