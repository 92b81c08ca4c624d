/*
 * Tests for the camera-facing controllers and a Process await. Each camera test loads a scene
 * holding only a root object with a CameraGazeController, without the player rig. It then sets
 * fake mouse, gyroscope, compass, acceleration or XR state, steps frames through Host and checks
 * the root's rotation. The last test awaits started shell processes for their exit codes, so it
 * needs sh on the machine.
 */
using System.Diagnostics;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.XR;
using Xunit;

public class CameraTests : SceneTest
{
    private Transform root;

    private void LoadCamera()
    {
        Load(() =>
        {
            root = new GameObject("Root").transform;
            root.gameObject.AddComponent<CameraGazeController>().Set("root", root);
        }, rig: false);
    }

    [Fact]
    public void InTheEditorTheMouseTurnsTheViewOnlyWhileShiftOrAltIsHeld()
    {
        Application.isEditor = true;
        LoadCamera();
        Host.SetAxis("Mouse X", 1f);
        Host.SetAxis("Mouse Y", 1f);
        Host.Run(0.5f);
        Assert.Equal(Quaternion.identity, root.rotation);

        Host.SetKey(KeyCode.RightAlt, true);
        Host.Step();
        // Expected turn for the one stepped frame with both mouse axes at 1: 3 * 1000 / 1080 (the
        // stub's fixed Screen.height) ≈ 2.78 degrees. It shows as a negative x pitch and a
        // positive y yaw.
        float turn = 3f * 1000 / Screen.height;
        Assert.True(Quaternion.Angle(Quaternion.Euler(-turn, turn, 0), root.rotation) < 0.01f);
    }

    [Fact]
    public void OnADeviceWithoutXrTheGyroOrElseTheCompassTurnsTheView()
    {
        SystemInfo.supportsGyroscope = true;
        LoadCamera();
        Host.Step();
        // With the gyroscope reported as supported and the stub attitude left at identity, the
        // test expects the root to face straight down.
        Assert.Equal(new Vector3(0, -1, 0), root.forward);

        Host.Reset();
        // Acceleration is set before the second load, so the compass path runs with gravity
        // pointing straight down.
        Input.acceleration = new Vector3(0, -1, 0);
        LoadCamera();
        Host.Run(3f);
        Quaternion facing = root.rotation;
        Input.compass.trueHeading = 90f;
        Host.Run(3f);
        // A 90 degree heading change must turn the view by 90 degrees, checked to one decimal,
        // while keeping it level (forward.y is 0 to three places).
        Assert.Equal(90f, Quaternion.Angle(facing, root.rotation), 1);
        Assert.Equal(0f, root.forward.y, 3);
    }

    [Fact]
    public void WithXrOnTheHeadsetTurnsTheViewAndPauseRecenters()
    {
        XRSettings.enabled = true;
        SystemInfo.supportsGyroscope = true;
        LoadCamera();
        Host.Run(0.5f);
        Assert.Equal(Quaternion.identity, root.rotation);

        // Pausing with true must reach InputTracking.Recenter, which the stub only logs.
        root.SendMessage("OnApplicationPause", true);
        Assert.Contains("Tracking recentered", Log);
    }

    [Fact]
    public void CompassControllerModesGiveInverseRotationsAndFlatDirGroupKeepsOnlyYaw()
    {
        CompassController camera = null, world = null;
        FlatDirGroup flat = null;
        Input.acceleration = new Vector3(0.3f, -1, 0.2f);
        Load(() =>
        {
            camera = new GameObject("CameraMode").AddComponent<CompassController>();
            world = new GameObject("WorldMode").AddComponent<CompassController>();
            world.mode = CompassController.Mode.World;
            new GameObject("Child").transform.SetParent(camera.transform);
            new GameObject("Child").transform.SetParent(world.transform);
            flat = new GameObject("Flat").AddComponent<FlatDirGroup>();
        }, rig: false);
        flat.transform.rotation = Quaternion.Euler(30, 45, 10);
        Input.compass.trueHeading = 40f;
        Host.Run(4f);

        Assert.True(Quaternion.Angle(Quaternion.identity, camera.transform.rotation) > 5f);
        // The World mode rotation must equal the inverse of the Camera mode one, after the first
        // check shows that rotation is not trivial.
        Assert.True(Quaternion.Angle(Quaternion.Inverse(camera.transform.rotation), world.transform.rotation) < 0.1f);
        // The group was tilted to (30, 45, 10); after the run only the 45 degree yaw remains.
        Assert.True(Quaternion.Angle(Quaternion.Euler(0, 45, 0), flat.transform.rotation) < 0.01f);
    }

    [Fact]
    public async Task AwaitingAProcessGivesItsExitCode()
    {
        // The first process has exited before it is awaited and the second is still sleeping. This
        // covers both an already finished and a pending await.
        Process exited = Process.Start("sh", "-c \"exit 3\"");
        exited.WaitForExit();
        Assert.Equal(3, await exited);
        Assert.Equal(4, await Process.Start("sh", "-c \"sleep 0.2; exit 4\""));
    }
}
