using DG.Tweening;
using UnityEngine;

/// <summary>
/// Blob shadow under a character.
/// </summary>
public class ShadowCaster : MonoBehaviour
{
    /// <summary>
    /// Shrinks the shadow to nothing over the duration.
    /// </summary>
    public void AnimCollapse(float duration, Ease ease)
    {
        Vector3 scale = transform.localScale;

        DOTween.To(() => 1f, f => transform.localScale = scale * f, 0f, duration).SetEase(ease);
    }
}
