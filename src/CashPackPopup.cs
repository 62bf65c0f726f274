using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Flies a cash icon from a world object to the cash counter, then hides it.
/// </summary>
public class CashPackPopup : MonoBehaviour {
    public static CashPackPopup Instance;

    public Image cashPack;
    Vector2 anchoredPosition;

    public RectTransform cashIconDesRect;

    void Awake() {
        Instance = this;
        anchoredPosition = new Vector2(0, 0);
        cashPack.gameObject.SetActive(false);
    }

    public void Show(Transform transform){
        // The world point becomes a screen point, and the sprite is placed at it in its own local
        // space, reckoned from its origin even while an earlier flight is still running.
        cashPack.rectTransform.anchoredPosition = anchoredPosition;
        Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
        Vector3 localPos = cashPack.transform.InverseTransformPoint(screenPos);
        cashPack.rectTransform.anchoredPosition = new Vector2(localPos.x, localPos.y);

        // Stops any running flight so a new reward restarts from the new source.
        cashPack.transform.DOKill();
        cashPack.gameObject.SetActive(true);

        Vector3 worldPos = cashIconDesRect.transform.TransformPoint(cashPack.transform.localPosition);
        Vector3 newPos = cashPack.transform.InverseTransformPoint(worldPos);

        cashPack.rectTransform.DOAnchorPos(newPos, 0.75f).SetEase(Ease.OutQuad).OnComplete(()=>{
            cashPack.gameObject.SetActive(false);
            // Resets to the origin after each flight so the hidden icon never keeps a stale
            // position.
            cashPack.rectTransform.anchoredPosition = anchoredPosition;
        });
    }

    public virtual void Hide()
    {
        cashPack.gameObject.SetActive(false);
    }
}
