/*
 * After all other updates each frame, keeps only this object's yaw and drops its pitch and roll.
 */
using UnityEngine;
using UnityEngine.XR;

public class FlatDirGroup : MonoBehaviour
{
    private void LateUpdate()
    {
        float y = this.transform.rotation.eulerAngles.y;
        this.transform.rotation = Quaternion.Euler(Vector3.up * y);
    }
}
