using System.Collections.Generic;

/// <summary>
/// The planted flowers, as Main keeps and saves them.
/// </summary>
public class PlantDataList {
    public List<PlantData> list = new List<PlantData>();
}
