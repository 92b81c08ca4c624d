using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows a short message to the player on a label, then hides it.
/// </summary>
public class Feedback : MonoBehaviour, IFeedback
{
    private const float SHOW_TIME = 3f;
    private const float HIDE_TIME = 0.5f;

    [SerializeField]
    private TextMeshProUGUI label;

    private void Awake()
    {
        label.alpha = 0f;
    }

    public void ShowMessage(string message)
    {
        label.DOKill();
        label.text = message;
        label.alpha = 1f;
        label.DOFade(0f, HIDE_TIME).SetDelay(SHOW_TIME);
    }
}
