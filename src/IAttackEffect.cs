/*
 * Shows an attack effect at a world position and hides it.
 */
using UnityEngine;

[SceneInjectable]
public interface IAttackEffect
{
    void Show(Vector3 targetPos);

    void Hide();
}
