/*
 * Drives one shop row: UpdateButton reads the saved PlantData of this kind and sets the labels and
 * the button state. Buy either plants the flower on a free place or raises its level. Both paths
 * take sunshine through Pay and then call Done, which recounts sunshine, rechecks every row and
 * saves. The server is only told afterwards, and its reply just refreshes the cash red pack.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop row of one flower kind. Its button buys the flower onto a free place, then upgrades it
/// level by level up to its full level; prices and values come from Formula, and the sunshine
/// spent fills the player's level progress.
/// </summary>
public class PlantButton : CheckButton {
    public PlantInfo info;
    public Text nameLabel;
    public Text levelLabel;
    public UpgradeButton buyButton;

    /// <summary>
    /// Looked up anew on each read as the position of info in GamePlay.plantInfos, so it is -1 if
    /// info is not in that list.
    /// </summary>
    public int index {
        get { return GamePlay.Instance.plantInfos.IndexOf(info); }
    }

    public override void Check() {
        UpdateButton();
    }

    public void UpdateButton() {
        PlantData data = GetPlantData();
        nameLabel.text = info.name;
        levelLabel.text = data == null ? "" : "Lv." + data.level;
        // The price is written before the state is set, so at full level it is replaced by the
        // full-level text.
        buyButton.label.text = GetUplevePrice().ToCurrency();
        if (data == null) {
            buyButton.state = UpgradeButtonState.Buy;
        } else if (data.level >= info.maxLevel) {
            buyButton.state = UpgradeButtonState.MaxLevel;
            buyButton.label.text = "满级";
        } else {
            // For example, 120 sunshine against a price of 100 gives UpgradeAvailable, while 80
            // gives UpgradeNotAvailable.
            buyButton.state = Main.bubbles >= GetUplevePrice() ? UpgradeButtonState.UpgradeAvailable : UpgradeButtonState.UpgradeNotAvailable;
        }
    }

    public PlantData GetPlantData() {
        // Null means no flower of this kind is planted, and every caller reads null as not yet
        // bought.
        return Main.plants.list.Find(data => data.index == index);
    }

    /// <summary>
    /// Price of the next level; level 0, the buying, while the flower is not planted.
    /// </summary>
    public double GetUplevePrice() {
        PlantData data = GetPlantData();
        return Formula.GetPlantPrice(index, data == null ? 0 : data.level);
    }

    public double GetDifferencePlantValue() {
        PlantData data = GetPlantData();
        int level = data == null ? 0 : data.level;
        // At level 0 this is the value of level 1 minus the value of level 0, which is the gain
        // that buying would add.
        return Formula.GetPlantValue(index, level + 1) - Formula.GetPlantValue(index, level);
    }

    public bool CanBuy() {
        return GetPlantData() == null && Main.bubbles >= GetUplevePrice() && FloorBase.Instance.GetFreePlace() != null;
    }

    public void Highlight() {
        // Completing any running tween first returns the scale to its end value, so From then
        // grows from 1.1 back to that value.
        transform.DOKill(true);
        transform.DOScale(1.1f, 0.25f).From();
    }

    /// <summary>
    /// The row's button.
    /// </summary>
    public void Buy() {
        if (GetPlantData() == null) {
            Plant();
        } else {
            UplevePlant();
        }
    }

    public void QuickUplevePlant() {
        UplevePlant();
        FlowerConnect.SendQuickLevel(OnServer);
    }

    void Plant() {
        Place place = FloorBase.Instance.GetFreePlace();
        // The free place is checked before Pay, so a full floor costs no sunshine.
        if (place == null) {
            NoviceGuidePopup.Instance.levelTip();
            return;
        }
        if (!Pay()) {
            return;
        }
        PlantData data = new PlantData();
        data.index = index;
        data.level = 1;
        // The flower is added before Done, so the recount and the save include it.
        Main.plants.list.Add(data);
        place.SetPlant(data);
        place.skin.PlaceAnimation();
        SoundBase.PlayOneShot(SoundBase.Instance.placePlant);
        FlowerConnect.SendPlantFlower(data.index, data.level, OnServer);
        Done();
        // The guide's planting step (4) moves on to the land.
        if (NoviceGuidePopup.Instance.isNovice && PlayerPrefs.GetInt("noviceGuideProgress") == 4) {
            NoviceGuidePopup.Instance.beginProgressSix();
        }
    }

    void UplevePlant() {
        PlantData data = GetPlantData();
        // The full-level check comes before Pay, and the level rises only after paying, because
        // Pay prices the current level.
        if (data.level >= info.maxLevel || !Pay()) {
            return;
        }
        data.level++;
        data.plant.LevelUp();
        SoundBase.PlayOneShotTimeLock(SoundBase.Instance.tapPlant, 0.1f);
        Done();
    }

    bool Pay() {
        double price = GetUplevePrice();
        if (Main.bubbles < price) {
            List.Instance.ShowPlus("阳光不足");
            return false;
        }
        // The same amount is both spent and counted toward the player's level progress.
        Main.bubbles -= price;
        Main.levelValue += price;
        return true;
    }

    void Done() {
        Main.GetSunshineCount();
        List.Instance.CheckAll();
        Main.Instance.SaveData();
    }

    void OnServer(GameDataInfo reply) {
        List.Instance.SetCashRedPack();
    }
}
