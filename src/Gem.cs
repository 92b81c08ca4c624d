/*
 * A pickable gem whose value is drawn at start from the injected calculator for its id and type.
 * The value label shows only for values above one, and it stays transparent until Trigger fades it
 * in. Picking the gem spawns a particle effect at its position before the base class destroys it.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GazeFocusable))]
public class Gem : PickableItem, ITriggerable
{
  [SerializeField]
  private GemType type;

  [SerializeField]
  private GameObject particlesSource;

  [SerializeField]
  private Transform labelGroup;

  [SerializeField]
  private TextMeshProUGUI label;

  [Inject]
  private IGemValueCalculator valueCalculator;

  private int value;

  protected override void Start()
  {
    base.Start();

    value = valueCalculator.GetValue(identifiedItem.ID, type);
    labelGroup.gameObject.SetActive(value > 1);
    label.text = string.Format("<size=70%>x</size><space=0.3em>{0}", value);
    label.alpha = 0f;
  }

  protected override void OnPicked()
  {
    base.OnPicked();
    Instantiate(particlesSource, transform.position, Quaternion.identity);
  }

  private void Update()
  {
    if (!labelGroup.gameObject.activeInHierarchy)
    {
      return;
    }

    labelGroup.LookAt(Camera.main.transform);
  }

  public void Trigger()
  {
    // Stops any running fade before restarting, and blocks focus until the one-second fade
    // completes.
    label.DOKill();
    label.alpha = 0f;
    focusable.CanFocus = false;

    label.DOFade(1f, 1f)
      .SetEase(Ease.OutExpo)
      .OnComplete(() =>
      {
        focusable.CanFocus = true;
      });
  }
}
