/*
 * Fades a full-view overlay through its CanvasGroup, which Awake makes transparent. FadeIn tweens
 * the alpha linearly from its current value to 1 over one second and then calls onComplete;
 * FadeOut tweens it back to 0 with no callback.
 */
using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Black overlay in front of the view, faded through its CanvasGroup.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class ScreenFade : MonoBehaviour, IScreenFade
{
    private const float FADE_TIME = 1f;

    private CanvasGroup group;

    private void Awake()
    {
        group = GetComponent<CanvasGroup>();
        group.alpha = 0f;
    }

    public void FadeIn(Action onComplete)
    {
        Fade(1f).OnComplete(() => onComplete());
    }

    public void FadeOut()
    {
        Fade(0f);
    }

    private Tweener Fade(float alpha)
    {
        return DOTween.To(() => group.alpha, a => group.alpha = a, alpha, FADE_TIME).SetEase(Ease.Linear);
    }
}
