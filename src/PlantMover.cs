using UnityEngine;

/// <summary>
/// Moves a flower: a long press on a planted place (LongPress) picks it up, and letting go over
/// another open place sets it there, swapping it with a flower that stands there.
/// </summary>
public class PlantMover : MonoBehaviour {
    public static PlantMover Instance;

    // Shown while a flower is carried.
    public RectTransform panel;
    public Place from;
    public Place over;
    public bool isActive;

    void Awake() {
        Instance = this;
    }

    public void Activate() {
        isActive = true;
        panel.gameObject.SetActive(true);
        from.skin.Highlight();
    }

    public void Drop() {
        if (!isActive) {
            return;
        }
        isActive = false;
        panel.gameObject.SetActive(false);
        from.skin.UnHighlight();
        if (over == null || over == from || !FloorBase.Instance.IsUnlocked(over.floor)) {
            return;
        }
        PlantData moved = from.data;
        from.SetPlant(over.data);
        over.SetPlant(moved);
        over.skin.PlaceAnimation();
        SoundBase.PlayOneShot(SoundBase.Instance.placePlant);
        Main.Instance.SaveData();
    }

    public void MakeSpaceForiPhoneX() {
        panel.anchoredPosition += new Vector2(0, -60);
    }
}
