using System;
using UnityEngine;

/// <summary>
/// One flower kind of the shop: its name, its full level and its looks as it grows, spread evenly
/// over the levels.
/// </summary>
[Serializable]
public class PlantInfo {
    public string name;
    public int maxLevel = 50;
    public Sprite[] looks;
}
