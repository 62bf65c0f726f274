using System;

/// <summary>
/// A planted flower: its kind (index into GamePlay.plantInfos), its level, and where it stands:
/// its floor and its place on the floor (plantNumber). Main saves these.
/// </summary>
public class PlantData {
    public int index;
    public int level;
    public int plantNumber;
    public int floor;
    [NonSerialized]
    public Place plant;

    /// <summary>
    /// Sunshine per second.
    /// </summary>
    public double value {
        get { return Formula.GetPlantValue(index, level); }
    }
}
