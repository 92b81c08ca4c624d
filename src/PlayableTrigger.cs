/*
 * Plays a timeline director once and then stops the object taking focus. This happens either on
 * the gaze action or at start, when the action checker already records the item's id.
 */
using UnityEngine;
using UnityEngine.Playables;

[RequireComponent(typeof(GazeFocusable))]
[RequireComponent(typeof(IdentifiedItem))]
public class PlayableTrigger : MonoBehaviour
{
    [SerializeField]
    private PlayableDirector playable;

    private GazeFocusable focusable;

    [Inject]
    private IActionChecker actionChecker;

    private void Start()
    {
        focusable = GetComponent<GazeFocusable>();
        IdentifiedItem identifiedItem = GetComponent<IdentifiedItem>();

        // Playing at start lets an item actioned earlier reach its played state again when the
        // scene loads.
        if (actionChecker.Check(identifiedItem.ID))
        {
            playable.Play();
            focusable.CanFocus = false;
            return;
        }

        focusable.OnAction += OnAction;
    }

    private void OnAction(GazeFocusable sender)
    {
        playable.Play();
        focusable.CanFocus = false;
    }
}
