/*
 * Orients this transform from the compass heading and gravity, as a camera (inverse rotation) or
 * as the world. Heading is measured from the first reading taken by any instance, because the
 * start heading and ready flag are static. Updates begin about 1.5 seconds after Start.
 */
using System.Collections;
using UnityEngine;

public class CompassController : MonoBehaviour 
{
    public enum Mode
    {
        Camera,
        World
    }

    public Mode mode;

    public float smoothTime = 0.1f;

    private static float initHeading = 0;
    private Vector3 dir;
    private Vector3 up;

    private static bool initialized;

	IEnumerator Start () 
    {	
        yield return new WaitForSeconds(1f);

        Debug.Log("Compass Controller Enabled.");
        Input.compass.enabled = true;
        Input.compensateSensors = true;

        yield return new WaitForSeconds(0.5f);

        // Only the first instance to reach this point sets the shared reference heading.
        if(!initialized)
        {
            initialized = true;
            initHeading = -Input.compass.trueHeading;
        }
    }
	
	void Update () 
    {   
        if(!initialized)
                    return;

        var acc = new Vector3(Input.acceleration.x, Input.acceleration.y, -Input.acceleration.z);
        var rot = Quaternion.Euler(0f, -Input.compass.trueHeading - initHeading, 0f) * Vector3.forward;

        rot.Normalize();
        acc.Normalize();

        Vector3 U = Vector3.Cross(acc, rot);
        U.Normalize();
        Vector3 V = Vector3.Cross(U, acc);
        V.Normalize();
        Vector3 Uprime = Vector3.Cross(U, V);
        Uprime.Normalize();

        this.dir = Vector3.Lerp(this.dir, V, Time.deltaTime / smoothTime);
        this.up = Vector3.Lerp(this.up, Uprime, Time.deltaTime / smoothTime);

        if(this.mode == Mode.Camera)
        {
            transform.rotation = Quaternion.Inverse(Quaternion.LookRotation(dir, up));
        }
        else
        {
            transform.rotation = Quaternion.LookRotation(dir, up);
        }

        // Cancels the first child's local rotation so that this child, not this transform, ends up
        // with the computed rotation; a child must exist.
        transform.rotation *= Quaternion.Inverse(transform.GetChild(0).localRotation);
	}
}
