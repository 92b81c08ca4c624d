/*
 * An enemy that walks on a nav mesh toward a set target and stops while its hit animation plays
 * after gaze focus enters. On the gaze action it dies: focus, the agent and the collider are
 * switched off, and after a delay it sinks while its shadow collapses, then it is destroyed.
 * OnAnimatorMove copies the agent's next position onto the transform. An enemy whose id is already
 * recorded is destroyed at start.
 */
using UnityEngine;
using UnityEngine.AI;
using DG.Tweening;

[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(GazeFocusable))]
public class Skeleton : MonoBehaviour
{
  [Inject]
  private IActionChecker actionChecker;

  /// <summary>
  /// Maps normalized speed to agent speed: a target speed of 0.5 gives 0.5 × 5 = 2.5 units per
  /// second.
  /// </summary>
  private const float ANIM_SPEED_FACTOR = 5f;
  private const float ON_HIT_DECELERATION = 0.5f;
  private const float SPEED_SMOOTH_TIME = 0.25f;
  private const float DISSAPEAR_DIST = 3f;
  private const float DISSAPEAR_DELAY = 5f;
  private const float DISSAPEAR_TIME = 5f;

  private NavMeshAgent agent;
  private Animator animator;
  private GazeFocusable focusable;
  private Collider collider;
  private ShadowCaster shadowCaster;
  private float currentSpeed;
  private float targetSpeed = 0.5f;

  private bool playingHit;

  private void Start()
  {
    agent = GetComponent<NavMeshAgent>();
    animator = GetComponent<Animator>();
    focusable = GetComponent<GazeFocusable>();
    collider = GetComponent<Collider>();
    shadowCaster = GetComponentInChildren<ShadowCaster>();

    IdentifiedItem item = GetComponent<IdentifiedItem>();

    if (item != null && actionChecker.Check(item.ID))
    {
      Destroy(gameObject);
      return;
    }

    focusable.OnFocusEnter += OnFocusEnter;
    focusable.OnAction += OnAction;
  }

  public void SetTarget(Vector3 position)
  {
    agent.SetDestination(position);
  }

  private void OnFocusEnter(GazeFocusable sender, RaycastHit hit)
  {
    animator.SetTrigger("Hit");
    playingHit = true;
  }

  // Called by animation event
  private void HitFinished()
  {
    playingHit = false;
    // Zeroing the smoothed speed makes the walk animation ramp up again from rest after the hit.
    currentSpeed = 0f;
  }

  private void OnAction(GazeFocusable sender)
  {
    animator.SetBool("Death", true);
    focusable.CanFocus = false;
    agent.enabled = false;
    collider.enabled = false;

    // Sinks 3 units below the current height over 5 s, starting 5 s after death; the shadow
    // collapses during the first 2.5 s of the sink.
    transform.DOMoveY(-DISSAPEAR_DIST, DISSAPEAR_TIME)
        .SetRelative()
        .SetEase(Ease.InCirc)
        .SetDelay(DISSAPEAR_DELAY)
        .OnStart(() =>
        {
          shadowCaster.AnimCollapse(DISSAPEAR_TIME * 0.5f, Ease.InCirc);
        })
        .OnComplete(() =>
        {
          Destroy(gameObject);
        });
  }

  private void Update()
  {
    if (!agent.enabled)
    {
      return;
    }

    // True while still farther than radius plus stopping distance from the goal.
    bool approaching = agent.remainingDistance > agent.radius + agent.stoppingDistance;
    float normSpeed = approaching ? targetSpeed : 0f;
    // Example: approaching, not hit and focused gives 0.5 × 1 × 0.5 = 0.25, so the agent speed is
    // 1.25.
    normSpeed *= playingHit ? 0 : 1;
    normSpeed *= focusable.IsFocused ? ON_HIT_DECELERATION : 1;
    // Eases the animator speed toward the target: with a 0.05 s frame, each frame closes 0.05 /
    // 0.25 = 20% of the remaining gap.
    currentSpeed = Mathf.Lerp(currentSpeed, normSpeed, Time.deltaTime / SPEED_SMOOTH_TIME);

    animator.SetFloat("MoveSpeed", currentSpeed);
    agent.speed = normSpeed * ANIM_SPEED_FACTOR;
  }

  // Called by Animator
  private void OnAnimatorMove()
  {
    transform.position = agent.nextPosition;
  }
}
