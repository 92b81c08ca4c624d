/*
 * Holds per-object gaze settings and raises focus and action events. Callers drive it through
 * FocusEnter, FocusStay, FocusExit and ExecuteAction, and components such as triggers and pickups
 * subscribe to OnAction and OnFocusEnter. IsFocused stays true from a focus enter until the next
 * exit.
 */
using UnityEngine;

public class GazeFocusable : MonoBehaviour
{
    public enum ActionTypes
    {
        Default,
        Walk,
        Unlock,
        Attack
    }

    public delegate void FocusableHitHandler(GazeFocusable sender, RaycastHit hit);
    /// <summary>
    /// Each event starts with an empty delegate, so raising it needs no null check even when
    /// nothing has subscribed.
    /// </summary>
    public event FocusableHitHandler OnFocusEnter = delegate {};
    public event FocusableHitHandler OnFocusStay = delegate {};
    public event FocusableHandler OnFocusExit = delegate {};
    
    public delegate void FocusableHandler(GazeFocusable sender);
    public event FocusableHandler OnAction = delegate {};

    public ActionTypes ActionType = ActionTypes.Default;

    [SerializeField]
    private float triggerTime = 2f;
    [SerializeField]
    private bool holdAction;
    [SerializeField]
    private bool retrigger;

    [SerializeField]
    private float triggerDistance = 5f;

    public bool CanFocus { get; set; } = true;

    public float TriggerTime
    {
        get { return triggerTime; }
    }
    
    public bool Instant
    {
        // A trigger time of zero or less counts as instant.
        get { return triggerTime <= 0; }
    }

    public bool HoldAction
    {
        get { return holdAction; }
    }

    public bool Retrigger
    {
        get { return retrigger; }
    }

    public float TriggerDistance
    {
        get { return triggerDistance; }
    }

    public bool IsFocused { get; private set; }

    public void FocusEnter(RaycastHit hit)
    {
        IsFocused = true;
        OnFocusEnter(this, hit);
    }

    public void FocusStay(RaycastHit hit)
    {
        OnFocusStay(this, hit);
    }
    
    public void FocusExit()
    {
        IsFocused = false;
        OnFocusExit(this);
    }

    public void ExecuteAction()
    {
        OnAction(this);
    }
}
