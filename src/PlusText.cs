/*
 * Shows a pooled floating text. It pops from zero to full scale, drifts up one unit, and fades
 * out. When the fade finishes it returns itself to EZ_PoolManager.
 */
using UnityEngine;
using EZ_Pooling;
using DG.Tweening;
using UnityEngine.UI;

public class PlusText : MonoBehaviour {
    public Text label;
    public Text labelShadow;
    private Tweener labelTween;
    private Tweener transformMoveTween;
    private Tweener transformScaleTween;

    public void Show( string value) {
        // Kill(false) stops earlier tweens without completing them, so a reused instance's old
        // OnComplete(Hide) cannot despawn it mid-show.
        if (labelTween != null) {
            labelTween.Kill (false);
        }

        if (transformMoveTween != null) {
            transformMoveTween.Kill (false);
        }

        if (transformScaleTween != null) {
            transformScaleTween.Kill (false);
        }
        label.text = value;
        label.color = Color.white;

        transform.localScale = Vector3.zero;

        transformScaleTween = transform.DOScale (1f, 0.5f).SetEase (Ease.OutBack);
        transformMoveTween = transform.DOBlendableMoveBy (Vector3.up, 1f, false).SetEase(Ease.InSine);
        // The fade starts after 0.75s and lasts 0.25s, ending together with the one-second move.
        labelTween = label.DOFade (0f, 0.25f).SetDelay (0.75f).OnComplete(Hide);
    }

    public void Hide() {
        EZ_PoolManager.Despawn (transform);
    }
}
