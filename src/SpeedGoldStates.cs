/// <summary>
/// Phases of a free booster: ready to use, boosting, cooling down. FreeBoostersActivator saves
/// the member's name.
/// </summary>
public enum SpeedGoldStates {
    stateOfReady,
    stateOfAccelerate,
    stateOfCooling
}
