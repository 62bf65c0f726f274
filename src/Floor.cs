using UnityEngine;

/// <summary>
/// One floor of FloorBase: its four places and the lock it shows while it is closed.
/// </summary>
public class Floor : MonoBehaviour {
    public Place[] places;
    public FloorLock floorLock;
}
