using TMPro;
using UnityEngine;

/// <summary>
/// The lock on the first closed floor. A tap opens the floor once the player's level reaches
/// levelReq (Formula.GetFloorReLevel); the top floor keeps its lock, as the guide's tips read it.
/// </summary>
public class FloorLock : MonoBehaviour {
    public TextMeshPro label;
    public int levelReq;

    public void Unlock() {
        if (Main.floors >= FloorBase.Instance.floors.Length) {
            return;
        }
        if (Main.level < levelReq) {
            List.Instance.ShowPlus("账号需达到" + levelReq + "级");
            return;
        }
        Main.floors++;
        SoundBase.PlayOneShot(SoundBase.Instance.unlockFloor);
        Main.Instance.SaveData();
        FlowerConnect.SendUpdateGameInfo(OnUpdateGameInfo);
    }

    void OnUpdateGameInfo(GameDataInfo info) {
        List.Instance.SetCashRedPack();
    }
}
