/*
 * Drives a group of child projectors as one indicator. The distance becomes each projector's
 * orthographic size, while position and visibility apply to the whole object.
 */
using System.Collections.Generic;
using UnityEngine;

public class DistanceIndicator : MonoBehaviour
{
    private List<Projector> projectors;
    
    private void Awake()
    {
        projectors = new List<Projector>(GetComponentsInChildren<Projector>());
    }

    public void SetDistance(float distance)
    {
        projectors.ForEach(p => p.orthographicSize = distance);
    }

    public void SetPosition(Vector3 pos)
    {
        transform.position = pos;
    }
    
    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
