/// <summary>
/// Index of a booster in Main.boosters.
/// </summary>
public enum BoosterType {
    SunshineX2 = 1,
    SpeedX2 = 2
}
