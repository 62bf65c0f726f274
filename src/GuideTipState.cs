/// <summary>
/// Which tip of the finished novice guide is showing.
/// </summary>
public enum GuideTipState {
    NoGuideTip,
    LevelShopTip,
    AunshineTip
}
