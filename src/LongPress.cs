/*
 * Shows a radial icon that fills over one second while the player holds a press; once it fills,
 * Activate calls PlantMover.Instance.Activate and then the optional callback with "ok". Hide stops
 * the fill before it completes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LongPress : MonoBehaviour
{
    public static LongPress Instance;
    public Image icon;
    Tweener pressing;
    int index;
    Vector3 position;
    public bool isLongPress;
    public CallEventHandler callFun;
    void Awake()
    {
        Instance = this;
        isLongPress = false;
    }
    public void Show(int toShowIndex, Vector3 touchPosition, Vector3 atPosition,CallEventHandler call = null)
    {
        callFun = call;
        index = toShowIndex;
        // The icon appears half a unit above the touch point.
        touchPosition.y += 0.5f;
        position = atPosition;
        transform.position = touchPosition;
        // Kills any running fill without completing it, so a restarted press never triggers the
        // previous press's Activate.
        if (pressing != null) pressing.Kill(false);
        icon.enabled = true;
        icon.fillAmount = 0;
        pressing = icon.DOFillAmount(1, 1).OnComplete(Activate).SetEase(Ease.InSine);
        isLongPress = true;
    }
    public void Hide()
    {
        if (pressing != null) pressing.Kill(false);
        icon.enabled = false;
        isLongPress = false;
    }
    public void Activate()
    {
        isLongPress = false;
        icon.enabled = false;
        PlantMover.Instance.Activate();
        if(callFun != null)
        {
            callFun("ok");
        }
    }
}
