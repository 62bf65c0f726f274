/*
 * The feedback popup: it logs its page view, opens the platform's user message screen, and on
 * closing logs the level and plant count.
 */
using UnityEngine;

public class FeedBackPopup : Popup
{
    public static FeedBackPopup Instance;

    void Awake()
    {
        Instance = this;
    }

    public override void Show()
    {
        base.Show();
        FlowerStatEvent.LogStatPageEvent("feedback");
    }

    /// <summary>
    /// Opens the feedback page.
    /// </summary>
    public void FeedBackButton()
    {
        // Hands off to the platform layer and only plays the click sound here.
        PlatformTool.platformSendUserMessage();
        SoundBase.PlayOneShot(SoundBase.Instance.click);
    }

    public void CloseButton()
    {
        Hide();
        SoundBase.PlayOneShot(SoundBase.Instance.click);
        FlowerStatEvent.LogStatEvent("feedback", "close", "200", ODI.StrToObj("level:" + Main.level + ",flower:" + Main.GetPlantCount()), null);
    }
}
