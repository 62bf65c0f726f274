using DG.Tweening;
using UnityEngine;

/// <summary>
/// The floors, stacked floorHeight apart. The first Main.floors are shown: all of them open but the
/// last, which shows its lock. It sets the saved flowers on their places.
/// </summary>
public class FloorBase : MonoBehaviour {
    public static FloorBase Instance;

    public Floor[] floors;
    public float floorHeight = 3.03f;

    void Awake() {
        Instance = this;
        for (int j = 0; j < floors.Length; j++) {
            floors[j].floorLock.levelReq = Formula.GetFloorReLevel(j);
            for (int i = 0; i < floors[j].places.Length; i++) {
                floors[j].places[i].floor = j;
                floors[j].places[i].number = i;
            }
        }
    }

    void Start() {
        foreach (PlantData data in Main.plants.list) {
            floors[data.floor].places[data.plantNumber].SetPlant(data);
        }
    }

    void Update() {
        for (int j = 0; j < floors.Length; j++) {
            FloorLock floorLock = floors[j].floorLock;
            floors[j].gameObject.SetActive(j < Main.floors);
            floorLock.gameObject.SetActive(j == Main.floors - 1);
            floorLock.label.text = Main.level >= floorLock.levelReq ? "解锁4块空地" : floorLock.levelReq + "级解锁";
        }
    }

    public bool IsUnlocked(int floor) {
        return floor < Main.floors - 1;
    }

    public Place GetFreePlace() {
        for (int j = 0; j < floors.Length && IsUnlocked(j); j++) {
            foreach (Place place in floors[j].places) {
                if (!place.HavePlant()) {
                    return place;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Scrolls the floors so that the given floor is in view.
    /// </summary>
    public void ToClickSunshine(int floor) {
        transform.DOKill();
        transform.DOLocalMoveY(-Mathf.Max(0, floor - 1) * floorHeight, 0.5f);
    }

    public void ToGuideTIP() {
        ToClickSunshine(Main.floors - 1);
    }
}
