/*
 * Fires the animator's Play trigger once and then stops the object taking focus. This happens
 * either on the gaze action or at start, when the action checker already records this item's id.
 */
using UnityEngine;

[RequireComponent(typeof(GazeFocusable))]
[RequireComponent(typeof(IdentifiedItem))]
public class AnimTrigger : MonoBehaviour
{
    [SerializeField]
    private Animator animator;

    private GazeFocusable focusable;

    [Inject]
    private IActionChecker actionChecker;

    private void Start()
    {
        focusable = GetComponent<GazeFocusable>();
        IdentifiedItem identifiedItem = GetComponent<IdentifiedItem>();

        // Playing at start lets an item actioned earlier show its played state without being
        // actioned again.
        if (actionChecker.Check(identifiedItem.ID))
        {
            animator.SetTrigger("Play");
            focusable.CanFocus = false;
            return;
        }

        focusable.OnAction += OnAction;
    }

    private void OnAction(GazeFocusable sender)
    {
        animator.SetTrigger("Play");
        focusable.CanFocus = false;
    }
}
