using UnityEngine;

/// <summary>
/// Casts the gaze ray along the camera's forward each frame and moves focus between focusables; a floor
/// hit focuses the walk when the walk can be prepared there.
/// </summary>
public class GazeRaycaster : MonoBehaviour
{
    [SerializeField]
    private GazePointer pointer;
    [SerializeField]
    private WalkBehaviour walk;
    [SerializeField]
    private float maxDistance = 100f;

    private GazeFocusable focused;

    private void Update()
    {
        RaycastHit hit;
        bool hasHit = Physics.Raycast(this.transform.position, this.transform.forward, out hit, this.maxDistance);
        GazeFocusable candidate = hasHit ? this.GetCandidate(hit) : null;

        // Compared by reference, so a focused object that was destroyed still loses focus.
        if ((object)candidate != this.focused)
        {
            if ((object)this.focused != null)
            {
                this.focused.FocusExit();
                this.pointer.CancelFocus();
            }

            this.focused = candidate;

            if (candidate != null)
            {
                candidate.FocusEnter(hit);
                this.pointer.StartFocus(candidate);
            }
        }
        else if (candidate != null)
        {
            candidate.FocusStay(hit);
        }

        if (hasHit)
            this.pointer.SetPosition(hit);
        else
            this.pointer.ResetPosition();
    }

    private GazeFocusable GetCandidate(RaycastHit hit)
    {
        GazeFocusable focusable = hit.collider.GetComponent<GazeFocusable>();

        if (focusable != null && focusable.CanFocus)
            return focusable;

        bool onWalkLayer = this.walk != null && (this.walk.LayerMask & (1 << hit.collider.gameObject.layer)) != 0;

        if (onWalkLayer && this.walk.CanPrepareGazeWalk(hit.point) && this.walk.Focusable.CanFocus)
            return this.walk.Focusable;

        return null;
    }
}
