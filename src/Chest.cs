/*
 * Opens a chest on the gaze action: the lid tweens open with a bounce while the loot holder rises
 * after a short delay. The first triggerable component found in the loot fires as that rise
 * begins. At start the loot is reparented under the holder so it moves with it. Chests whose id
 * the action checker already records start fully open with the loot raised instead.
 */
using System.Linq;
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(GazeFocusable))]
[RequireComponent(typeof(IdentifiedItem))]
public class Chest : MonoBehaviour
{
  private const float LOOT_HEIGHT = 2.5f;
  /// <summary>
  /// The loot starts rising after OPEN_TIME times this factor: 2 s × 0.3 = 0.6 s into the lid
  /// opening.
  /// </summary>
  private const float LOOT_DELAY_FACTOR = 0.3f;
  private const float LOOT_TIME = 1f;
  private const Ease LOOT_EASE = Ease.OutExpo;

  private const float OPEN_ROT = 120f;
  private const float OPEN_TIME = 2f;
  private const Ease OPEN_EASE = Ease.OutBounce;

  [SerializeField]
  private Transform lidRoot;

  [SerializeField]
  private Transform lootRoot;

  [SerializeField]
  private Transform loot;

  private GazeFocusable focusable;

  [Inject]
  private IActionChecker actionChecker;

  private void Start()
  {
    focusable = GetComponent<GazeFocusable>();
    IdentifiedItem identifiedItem = GetComponent<IdentifiedItem>();

    // The loot is optional; when set, it is snapped to the holder's origin so the rise tween
    // carries it along.
    if (loot != null)
    {
      loot.SetParent(lootRoot);
      loot.localPosition = Vector3.zero;
    }

    if (actionChecker.Check(identifiedItem.ID))
    {
      // Already-actioned chests start open, loot raised, and do not subscribe to OnAction, so they
      // never reopen.
      lootRoot.localPosition = Vector3.up * LOOT_HEIGHT;
      lidRoot.localRotation = Quaternion.Euler(Vector3.right * OPEN_ROT);
      focusable.CanFocus = false;
      return;
    }

    lootRoot.gameObject.SetActive(false);
    lootRoot.localPosition = Vector3.zero;
    lidRoot.localRotation = Quaternion.identity;

    focusable.OnAction += OnAction;
  }

  private void OnAction(GazeFocusable sender)
  {
    lidRoot.DOLocalRotate(Vector3.right * OPEN_ROT, OPEN_TIME).SetEase(OPEN_EASE);

    lootRoot.gameObject.SetActive(true);

    Tweener lootTween = lootRoot
        .DOLocalMoveY(LOOT_HEIGHT, LOOT_TIME)
        .SetEase(LOOT_EASE)
        .SetDelay(OPEN_TIME * LOOT_DELAY_FACTOR);

    // Searches the holder and all its children, and only the first ITriggerable found is fired.
    ITriggerable triggerable = lootRoot.GetComponentsInChildren<Component>()
        .OfType<ITriggerable>()
        .FirstOrDefault();

    if (triggerable != null)
    {
      lootTween.OnStart(triggerable.Trigger);
    }

    focusable.CanFocus = false;
  }
}
