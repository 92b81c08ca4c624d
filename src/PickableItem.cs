/*
 * Base class for collectible items: on the gaze action it calls the OnPicked hook and destroys the
 * object. At start it destroys items whose id the action checker already records, so picked items
 * stay gone. Subclasses that override Start must call base.Start first, since it sets focusable
 * and identifiedItem.
 */
using UnityEngine;

[RequireComponent(typeof(GazeFocusable))]
[RequireComponent(typeof(IdentifiedItem))]
public class PickableItem : MonoBehaviour
{
  [Inject]
  private IActionChecker actionChecker;

  protected GazeFocusable focusable;
  protected IdentifiedItem identifiedItem;

  protected virtual void Start()
  {
    focusable = GetComponent<GazeFocusable>();
    identifiedItem = GetComponent<IdentifiedItem>();

    if (identifiedItem != null && actionChecker.Check(identifiedItem.ID))
    {
      Destroy(gameObject);
      return;
    }

    focusable.OnAction += OnAction;
  }

  private void OnAction(GazeFocusable sender)
  {
    OnPicked();
    Destroy(gameObject);
  }

  protected virtual void OnPicked()
  {
  }
}
