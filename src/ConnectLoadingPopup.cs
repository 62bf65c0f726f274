/*
 * A loading popup that hides itself after 15 s, and on hiding may start the free speed-up tip of
 * the novice guide.
 */
using UnityEngine;

public class ConnectLoadingPopup : Popup
{
    public static ConnectLoadingPopup Instance;

    void Awake()
    {
        Instance = this;
    }

    public override void Show()
    {
        base.Show();
        // Cancelling first means each Show restarts the 15 s countdown instead of adding a second
        // one.
        CancelInvoke("Hide");
        Invoke("Hide", 15);
    }

    public override void Hide()
    {
        base.Hide();
        // The tip is shown only for free speed-up mode 2 while QuickUpgradeGetSunshine reports it
        // cannot upgrade. Variant 1 of speed_radical_ab gets the AB tip and returns; the others
        // get the plain tip.
        if (Main.freeQuickenType == 2 && QuickUpgradeGetSunshine.Instance.isCanUp == false)
        {
            if(Main.speed_radical_ab == 1)
            {
                NoviceGuidePopup.Instance.setFreeTipAB();
                return;
            }
            
            if (Main.freeQuickenType == 2)
            {
                NoviceGuidePopup.Instance.setFreeTip();
            }
           
        }
    }
}
