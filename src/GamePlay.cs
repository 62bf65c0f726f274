using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's settings: the flower kinds of the shop (from PlantInfoData) and the server's booster,
/// sunshine reward and red packet settings.
/// </summary>
public class GamePlay : MonoBehaviour {
    public static GamePlay Instance;

    // Sunshine x2 and speed x2: multiplier, double count, length in seconds.
    public static int goldBase = 2;
    public static int goldDouble;
    public static int goldDuration;
    public static int speedBase = 2;
    public static int speedDouble;
    public static int speedDuration;
    // Seconds of sunshine that a short-of-sunshine reward pays.
    public static int shinelack;
    public static int shineRedBag;
    public static TimeRedCash timeRedCash;
    // Hours of each full flower's cash countdown.
    public static int[] flowerCashTimer;
    // The flower with the most sunshine, that the guide points at.
    public static PlantData plantGoodToPrice;

    public PlantInfoData plantData;
    public UpdateResoureCenter updateRes;
    public List<PlantInfo> plantInfos;

    void Awake() {
        Instance = this;
        plantInfos = new List<PlantInfo>(plantData.UpdatePlantDate);
    }
}
