/*
 * Drives the injected attack effect from gaze events on the same object: entering or staying in
 * focus aims it at the raycast hit point, and losing focus or triggering the action hides it.
 */
using UnityEngine;

[RequireComponent(typeof(GazeFocusable))]
public class AttackEffectTarget : MonoBehaviour
{
    [Inject]
    private IAttackEffect attackEffect;

    private GazeFocusable focusable;

    private void Awake()
    {
        this.focusable = this.GetComponent<GazeFocusable>();

        this.focusable.OnFocusEnter += this.OnFocusEnter;
        this.focusable.OnFocusStay += this.OnFocusStay;
        this.focusable.OnFocusExit += this.OnFocusExit;
        this.focusable.OnAction += this.OnAction;
    }

    private void OnFocusEnter(GazeFocusable sender, RaycastHit hit)
    {
        this.attackEffect.Show(hit.point);
    }

    private void OnFocusStay(GazeFocusable sender, RaycastHit hit)
    {
        // This runs repeatedly while focused, so the beam follows the moving hit point, and Show
        // only switches visibility on at the first call.
        this.attackEffect.Show(hit.point);
    }

    private void OnFocusExit(GazeFocusable sender)
    {
        this.attackEffect.Hide();
    }

    private void OnAction(GazeFocusable sender)
    {
        this.attackEffect.Hide();
    }
}
