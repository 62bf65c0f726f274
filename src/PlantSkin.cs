/*
 * Animates a plant built from four stacked sprite layers using DOTween. It drops and fades the
 * plant in when placed, cross-fades to a duplicate layer set on level-up, and tints it gray for
 * highlighting. The "_animated" twins are used only by the level-up: they receive the current
 * sprites, then fade out while the main layers fade in. UnHighlight restores the planter tint that
 * Highlight saved in origin.
 */
using UnityEngine;
using DG.Tweening;

public class PlantSkin : MonoBehaviour
{
    public SpriteRenderer background;
    public SpriteRenderer planter;
    public SpriteRenderer highlight;
    public SpriteRenderer foreground;

    public SpriteRenderer background_animated;
    public SpriteRenderer planter_animated;
    public SpriteRenderer highlight_animated;
    public SpriteRenderer foreground_animated;

    /// <summary>
    /// Planter tint captured by Highlight; until Highlight runs it holds the default Color, which
    /// is transparent black.
    /// </summary>
    private Color origin;

    public void PlaceAnimation()
    {
        // With From, the plant starts at local Y = 2 and bounces down to its current Y over 0.5
        // seconds.
        transform.DOLocalMoveY(2.0f, 0.5f).From().SetEase(Ease.OutBounce);

        background.DOFade(0.0f, 0.25f).From();
        planter.DOFade(0.0f, 0.25f).From();
        highlight.DOFade(0.0f, 0.25f).From();
        foreground.DOFade(0.0f, 0.25f).From();
    }

    public void LevelUpAnimation()
    {
        background_animated.sprite = background.sprite;
        planter_animated.sprite = planter.sprite;
        highlight_animated.sprite = highlight.sprite;
        foreground_animated.sprite = foreground.sprite;

        // Lifts the twin to the planter's height, dividing pixels by 100; a 150-pixel planter
        // gives y = 1.5.
        background_animated.transform.localPosition = new Vector3(background_animated.transform.localPosition.x, planter_animated.sprite.rect.height / 100.0f, background_animated.transform.localPosition.z);
        foreground_animated.transform.localPosition = new Vector3(foreground_animated.transform.localPosition.x, planter_animated.sprite.rect.height / 100.0f, foreground_animated.transform.localPosition.z);

        background_animated.color = Color.white;
        planter_animated.color = planter.color;
        highlight_animated.color = Color.white;
        foreground_animated.color = Color.white;

        // The main layers become transparent white so the fades below reveal them from nothing,
        // while the planter keeps its tint.
        Color alpha = Color.white;
        alpha.a = 0.0f;
        background.color = alpha;
        planter.color = planter.color;
        highlight.color = alpha;
        foreground.color = alpha;

        // Stopping earlier fades or tints keeps them from fighting the level-up fades.
        background.DOKill();
        planter.DOKill();
        highlight.DOKill();
        foreground.DOKill();

        background_animated.DOKill();
        planter_animated.DOKill();
        highlight_animated.DOKill();
        foreground_animated.DOKill();

        float duration = 1.0f;
        background.DOFade(1.0f, duration);
        planter.DOFade(1.0f, duration);
        highlight.DOFade(1.0f, duration);
        foreground.DOFade(1.0f, duration);

        background_animated.DOFade(0.0f, duration);
        planter_animated.DOFade(0.0f, duration);
        highlight_animated.DOFade(0.0f, duration);
        foreground_animated.DOFade(0.0f, duration);
    }

    public void Highlight()
    {
        // Completing running tweens first makes an unfinished fade snap to its end value before
        // the planter color is saved.
        background.DOKill(true);
        planter.DOKill(true);
        highlight.DOKill(true);
        foreground.DOKill(true);

        origin = planter.color;

        background.DOColor(Color.gray, 0.25f);
        planter.DOColor(Color.gray, 0.25f);
        highlight.DOColor(Color.gray, 0.25f);
        foreground.DOColor(Color.gray, 0.25f);
    }

    public void UnHighlight()
    {
        // Killing without completing leaves the gray part-way, so the return tween starts from
        // that partial color.
        background.DOKill();
        planter.DOKill();
        highlight.DOKill();
        foreground.DOKill();

        background.DOColor(Color.white, 0.25f);
        planter.DOColor(origin, 0.25f);
        highlight.DOColor(Color.white, 0.25f);
        foreground.DOColor(Color.white, 0.25f);
    }
}
