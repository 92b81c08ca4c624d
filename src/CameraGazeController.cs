/*
 * Rotates the root transform to follow the viewer's head when no XR headset drives it. In the
 * editor it uses a mouse drag with Shift or Alt held, on devices with a gyroscope it uses the gyro
 * attitude, and otherwise it uses compass heading plus gravity. Outside the editor with XR
 * enabled, Update leaves the root alone.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.XR;

public class CameraGazeController : MonoBehaviour
{
    [SerializeField]
    private Transform root;

    [SerializeField]
    private float mouseSpeed = 3f;
    [SerializeField]
    private float smoothTime = 0.1f;

    private float initHeading;
    private Vector3 dir;
    private Vector3 up;

    private bool gyroAvailable = false;

    IEnumerator Start () 
    {
        this.gyroAvailable = SystemInfo.supportsGyroscope;

        if(this.gyroAvailable)
        {
            Input.gyro.enabled = true;
        }
        else
        {
            Input.compass.enabled = true;
            yield return new WaitForSeconds(0.5f);
            Input.location.Start();
            yield return new WaitForSeconds(0.5f);
            // Storing the negated start heading makes the later yaw term, start minus current,
            // read zero at launch.
            initHeading = -Input.compass.trueHeading;
        }
    }
    
    void Update () 
    {
        if(Application.isEditor)
        {
            UpdateMouseController();
        }
        else if(!XRSettings.enabled)
        {
            Input.compensateSensors = true;

            if(this.gyroAvailable)
            {
                UpdateGyroController();
            }
            else
            {    
                UpdateCompassController();
            }           
        }       
    }

    private void UpdateMouseController()
    {
        if(!Input.GetKey(KeyCode.LeftShift) 
            && !Input.GetKey(KeyCode.RightShift)
            && !Input.GetKey(KeyCode.LeftAlt)
            && !Input.GetKey(KeyCode.RightAlt))
                return;

        // Scaled by 1000 / Screen.height: speed 3, axis value 1 and a 1000-pixel-high screen give
        // 3 degrees.
        var verticalMove = -Input.GetAxis("Mouse Y") * mouseSpeed * 1000 / Screen.height;
        var horizontalMove = Input.GetAxis("Mouse X") * mouseSpeed * 1000 / Screen.height;

        root.Rotate(verticalMove, 0f, 0f);
        // Pitch turns about the local axis and yaw about world up, so turning sideways never tilts
        // the horizon.
        root.Rotate(0f, horizontalMove, 0f, Space.World);
    }

    private void UpdateGyroController()
    {
        Quaternion rot = Input.gyro.attitude;

        // Negating x and y moves the gyro's right-handed attitude into Unity's left-handed frame,
        // and the 90° x rotation then tilts the result.
        rot = Quaternion.Euler(-rot.eulerAngles.x, -rot.eulerAngles.y, rot.eulerAngles.z);
        rot = Quaternion.Euler(90f, 0f, 0f) * rot;

        root.localRotation = rot;
    }

    private void UpdateCompassController()
    {
        Debug.Log("COMPASS");

        Debug.Log("True Heading: " + Input.compass.trueHeading);
        Debug.Log("Mag Heading: " + Input.compass.magneticHeading);
        Debug.Log("Raw Vector: " + Input.compass.rawVector);

        var acc = new Vector3(Input.acceleration.x, Input.acceleration.y, -Input.acceleration.z);
        var rot = Quaternion.Euler(0f, -Input.compass.trueHeading - initHeading, 0f) * Vector3.forward;

        rot.Normalize();
        acc.Normalize();

        // U is perpendicular to gravity and heading, V is the forward axis perpendicular to
        // gravity, and Uprime is the matching up axis, which together form an orthonormal frame.
        Vector3 U = Vector3.Cross(acc, rot);
        U.Normalize();
        Vector3 V = Vector3.Cross(U, acc);
        V.Normalize();
        Vector3 Uprime = Vector3.Cross(U, V);
        Uprime.Normalize();

        // The blend factor is deltaTime / smoothTime, for example 0.016 / 0.1 = 0.16 per frame; a
        // factor of 1 or more snaps to the target.
        this.dir = Vector3.Lerp(this.dir, V, Time.deltaTime / smoothTime);
        this.up = Vector3.Lerp(this.up, Uprime, Time.deltaTime / smoothTime);

        root.rotation = Quaternion.Inverse(Quaternion.LookRotation(dir, up));
    }

    void OnApplicationPause(bool pauseStatus) 
    {
        InputTracking.Recenter();
    }
}
