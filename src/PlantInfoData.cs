/*
 * Unity component exposing a public, serialized PlantInfo array; no behavior.
 */
using UnityEngine;

public class PlantInfoData : MonoBehaviour
{
    public PlantInfo[] UpdatePlantDate;
}
