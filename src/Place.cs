using UnityEngine;

/// <summary>
/// A place on a floor, with the flower planted there (data) and its looks (skin). A tap gives the
/// flower's sunshine; holding it for a second picks the flower up (LongPress, PlantMover). A full
/// level flower runs its cash packet countdown (redEnvelope).
/// </summary>
public class Place : MonoBehaviour {
    public PlantSkin skin;
    public FullLevelRedEnvrlopeCenter redEnvelope;
    [HideInInspector]
    public int floor;
    [HideInInspector]
    public int number;
    public PlantData data;

    public bool HavePlant() {
        return data != null;
    }

    public void SetPlant(PlantData plantData) {
        data = plantData;
        skin.gameObject.SetActive(data != null);
        redEnvelope.isCanUpdate = false;
        redEnvelope.fullCashTimer = new FullCashTimer();
        redEnvelope.TimerButton.SetActive(false);
        redEnvelope.HarvestButton.SetActive(false);
        if (data != null) {
            data.plant = this;
            data.floor = floor;
            data.plantNumber = number;
            ShowLook();
        }
    }

    public void LevelUp() {
        skin.LevelUpAnimation();
        ShowLook();
    }

    void ShowLook() {
        PlantInfo info = GamePlay.Instance.plantInfos[data.index];
        skin.foreground.sprite = info.looks[(data.level - 1) * info.looks.Length / info.maxLevel];
    }

    void Update() {
        // The countdown starts once the server has named its lengths.
        if (data != null && data.level >= GamePlay.Instance.plantInfos[data.index].maxLevel && !redEnvelope.isCanUpdate && GamePlay.flowerCashTimer != null) {
            redEnvelope.fullCashTimer.index = data.index;
            redEnvelope.beginTimeCash();
        }
    }

    void OnMouseDown() {
        PlantMover.Instance.over = this;
        if (HavePlant()) {
            PlantMover.Instance.from = this;
            LongPress.Instance.Show(floor * 4 + number, transform.position, transform.position);
        }
    }

    void OnMouseEnter() {
        PlantMover.Instance.over = this;
    }

    void OnMouseUp() {
        // Letting go before the ring is full is a tap.
        if (LongPress.Instance.isLongPress) {
            LongPress.Instance.Hide();
            Collect();
        } else {
            PlantMover.Instance.Drop();
        }
    }

    void Collect() {
        Main.bubbles += data.value;
        List.Instance.ShowPlus("+" + data.value.ToCurrency());
        SoundBase.PlayOneShotTimeLock(SoundBase.Instance.tapPlant, 0.1f);
        if (NoviceGuidePopup.Instance.myTipState == GuideTipState.AunshineTip) {
            NoviceGuidePopup.Instance.stopWaitAunshineTip();
        }
        // The guide's land step (5) moves on to all the functions.
        if (NoviceGuidePopup.Instance.isNovice && PlayerPrefs.GetInt("noviceGuideProgress") == 5) {
            NoviceGuidePopup.Instance.beginProgressSeven();
        }
    }
}
