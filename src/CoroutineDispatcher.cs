using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for objects that do not live long enough to run them; it sits on a kept object, so a
/// routine outlives the scene that started it.
/// </summary>
[SceneInjectable]
public class CoroutineDispatcher : MonoBehaviour
{
    public void HostCoroutine(IEnumerator routine)
    {
        StartCoroutine(routine);
    }
}
