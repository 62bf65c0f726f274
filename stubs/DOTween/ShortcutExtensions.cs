// Stand-in for DOTween's shortcuts: the DO... extension methods on engine objects that src calls.
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static readonly Func<float, float, float, float> Lerp = (a, b, p) => a + (b - a) * p;

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            DOTween.Make(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration, Vector3.LerpUnclamped);
        /// <summary>
        /// This method ignores its snapping argument, as does every method in this file that takes
        /// one; in DOTween, true makes the tween snap its values to whole numbers.
        /// </summary>
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            DOTween.Make(target, () => target.localPosition.y, v => target.localPosition = new Vector3(target.localPosition.x, v, target.localPosition.z), endValue, duration, Lerp);

        // Adds its change to the position each frame, so it blends with other moves.
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            Vector3 done = Vector3.zero;
            return DOTween.Make(target, () => done, v => { target.position += v - done; done = v; }, byValue, duration, Vector3.LerpUnclamped);
        }

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}

public static class DOTweenModuleUI
{
    public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
        DOTween.Make(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration, ShortcutExtensions.Lerp);
    public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
        DOTween.Make(target, () => target.alpha, a => target.alpha = a, endValue, duration, ShortcutExtensions.Lerp);
    public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
        DOTween.Make(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration, ShortcutExtensions.Lerp);
    public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
        DOTween.Make(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, Vector2.LerpUnclamped);
    public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
        DOTween.Make(target, () => target.anchoredPosition.y, v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, v), endValue, duration, ShortcutExtensions.Lerp);
    public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false) =>
        DOTween.Make(target, () => target.verticalNormalizedPosition, v => target.verticalNormalizedPosition = v, endValue, duration, ShortcutExtensions.Lerp);
}

public static class DOTweenModuleSprite
{
    public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
        DOTween.Make(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration, ShortcutExtensions.Lerp);
    public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration) =>
        DOTween.Make(target, () => target.color, c => target.color = c, endValue, duration, Color.LerpUnclamped);
}
