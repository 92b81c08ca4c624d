/*
 * Drives a gaze reticle that grows when a focusable target is looked at and fills over time to
 * fire that target's action. Callers place it with SetPosition or ResetPosition and switch targets
 * with StartFocus and CancelFocus. Update then advances the fill while the target is inside its
 * trigger distance and drains it while outside. One tweened Visibility value drives the reticle
 * colour, its scale and the action icon's alpha together. While out of range, a distance indicator
 * is shown, and after a delay a "Get Closer" message appears once per focus.
 */
using DG.Tweening;
using OmniVirt;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// Implements the gaze pointer with reticle animation
/// </summary>
public class GazePointer : MonoBehaviour {
  private const float RETICLE_SCALE = 0.15f;
  private const float ANIM_TIME = 0.5f;
  private const float RANGE_FEEDBACK_DELAY = 1f;

  [SerializeField] private GazeRaycaster gazeRaycaster;
  [SerializeField] private SpriteAtlas atlas;
  [SerializeField] private CanvasGroup animRoot;
  [SerializeField] private CanvasGroup actionGroup;
  [SerializeField] private Image reticle;
  [SerializeField] private Image fill;
  [SerializeField] private Image icon;
  [SerializeField] private DistanceIndicator distanceIndicator;

  private Color reticleColor;
  private float visibility;
  private Tweener visibilityTweener;

  private GazeFocusable focused;
  private float actionTrigger;
  private float triggerFillAmount;

  private float initDistance;
  private Vector3 initScale;

  private bool inTriggerRange;
  private bool rangeFeedbackShown;
  private float rangeFeedbackStartTime;

  [Inject] private IFeedback feedback;

  // ================================================================================

  #region Initialization

  private void Awake() {
    reticleColor = reticle.color;
    reticle.color = Color.white;
    animRoot.transform.localScale = Vector3.one * RETICLE_SCALE;
    actionGroup.alpha = 0;

    // Baseline for distance scaling in SetPosition, taken from the scene layout at startup.
    initDistance = Vector3.Distance(transform.position, gazeRaycaster.transform.position);
    initScale = transform.localScale;

    distanceIndicator.SetActive(false);
  }

  #endregion

  // ================================================================================

  #region Reticle Position

  public void SetPosition(RaycastHit hit) {
    transform.position = hit.point;
    // Scale grows in proportion to hit distance, so a hit at twice initDistance doubles the scale
    // and the reticle keeps the same apparent size.
    transform.localScale = initScale * hit.distance / initDistance;
  }

  public void ResetPosition() {
    transform.localPosition = Vector3.zero;
    transform.localScale = initScale;
  }

  #endregion

  // ================================================================================

  #region Action Animation

  public void StartFocus(GazeFocusable focused) {
    this.focused = focused;

    UpdateTriggerRange();

    if (focused.Instant && inTriggerRange) {
      focused.ExecuteAction();
      // Ends focus here as Update does after an action, so the next Update doesn't fire it again.
      if (!focused.HoldAction) {
        CancelFocus();
      }
    } else {
      actionTrigger = 0;
      triggerFillAmount = 1;
      IconRotation = 0;
      // The sprite name comes from the lowercased action type, so an action type printing as
      // "Open" looks up "action_open".
      icon.sprite = atlas.GetSprite(string.Format("action_{0}", focused.ActionType.ToString().ToLower()));

      SetVisible(true);
    }
  }

  public void CancelFocus() {
    focused = null;
    // Resets the range state, so a target focused next in the same frame is measured afresh.
    UpdateTriggerRange();
    actionTrigger = 0;
    triggerFillAmount = 0;
    SetVisible(false);
  }

  private void SetVisible(bool visible) {
    if (visibilityTweener != null) {
      // Kill(false) stops the running tween without jumping to its end value, so the new tween
      // continues from the current visibility.
      visibilityTweener.Kill(false);
    }

    visibilityTweener = DOTween.To(() => Visibility, v => Visibility = v, visible ? 1 : 0, ANIM_TIME).SetEase(Ease.InOutCubic);
  }

  private float Visibility {
    get { return visibility; }
    set {
      visibility = value;

      reticle.color = Color.Lerp(Color.white, reticleColor, visibility);
      animRoot.transform.localScale = Vector3.one * Mathf.Lerp(RETICLE_SCALE, 1, visibility);
      actionGroup.alpha = visibility;
    }
  }

  public float TriggerFillAmount {
    get { return triggerFillAmount; }
    // Negative values are allowed so the fill can run backwards and drain.
    set { triggerFillAmount = Mathf.Clamp(value, -1, 1); }
  }

  public float IconRotation {
    set { icon.transform.localRotation = Quaternion.Euler(Vector3.forward * value); }
  }

  private void Update() {
    UpdateTriggerRange();

    // Worked example at 60 fps: TriggerTime 2 and fill amount 1 add 1/120 per frame, which fills
    // in 2 s; out of range the same amount is subtracted. After CancelFocus the fill amount is 0,
    // so nothing moves.
    var multiplier = inTriggerRange ? 1 : -1;
    var triggerTime = focused != null ? focused.TriggerTime : 1;

    actionTrigger += TriggerFillAmount * multiplier * Time.deltaTime / triggerTime;
    actionTrigger = Mathf.Clamp01(actionTrigger);

    // Instant targets fire as soon as the viewer comes within range, even after focusing from too
    // far away.
    if (focused != null && inTriggerRange && focused.Instant) {
      actionTrigger = 1;
    }

    fill.fillAmount = actionTrigger;

    // Clamp01 returns exactly 1 once the sum passes 1, so this equality check is reached.
    if (actionTrigger == 1) {
      focused.ExecuteAction();

      if (!focused.HoldAction) {
        CancelFocus();
      } else if (focused.Retrigger) {
        actionTrigger = 0;
      }
    }
  }

  private void UpdateTriggerRange() {
    // With no target or no distance limit, everything counts as in range and the message flag is
    // cleared.
    if (focused == null || focused.TriggerDistance <= 0) {
      inTriggerRange = true;
      rangeFeedbackShown = false;
      distanceIndicator.SetActive(false);
      return;
    }

    var distance = Vector3.Distance(focused.transform.position, gazeRaycaster.transform.position);
    var inRange = distance < focused.TriggerDistance;

    // The indicator changes only on a range transition; leaving range records the time used for
    // the message delay.
    if (inRange != inTriggerRange) {
      distanceIndicator.SetActive(!inRange);

      if (!inRange) {
        distanceIndicator.SetPosition(focused.transform.position);
        distanceIndicator.SetDistance(focused.TriggerDistance);

        rangeFeedbackStartTime = Time.time;
      }
    }

    // Example: leaving range at t=5 shows the message on the first frame after t=6, and only once.
    var showRangeFeedback = !rangeFeedbackShown && !inRange && Time.time - rangeFeedbackStartTime > RANGE_FEEDBACK_DELAY;
    if (showRangeFeedback) {
      feedback.ShowMessage("Get Closer");
      rangeFeedbackShown = true;
    }

    inTriggerRange = inRange;
  }

  #endregion
}
