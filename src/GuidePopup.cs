/*
 * The guide popup: it logs its page view on Show and, on closing, plays a click and logs the level
 * and plant count.
 */
using UnityEngine;

public class GuidePopup : Popup
{
    public static GuidePopup Instance;

    void Awake()
    {
        Instance = this;
    }

    public override void Show()
    {
        base.Show();
        FlowerStatEvent.LogStatPageEvent("guid");
    }

    public void CloseButton()
    {
        Hide();
        SoundBase.PlayOneShot(SoundBase.Instance.click);
        FlowerStatEvent.LogStatEvent("guid", "close", "200", ODI.StrToObj("level:" + Main.level + ",flower:" + Main.GetPlantCount()), null);
    }
}
