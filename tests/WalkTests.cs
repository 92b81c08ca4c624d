/*
 * Xunit tests that build a scene with a floor and a box-collided wall on the floor layer, then
 * drive the player through gaze, controller axes and keys. Each test advances the host and checks
 * the player's position, its LineRenderer preview and the walk behaviour's focus state.
 */
using UnityEngine;
using Xunit;

public class WalkTests : SceneTest
{
    private WalkBehaviour walk;

    public WalkTests()
    {
        Load(() =>
        {
            Rooms.Floor();
            Rooms.Make("Wall", null, new Vector3(3, 1.5f, 0)).AddComponent<BoxCollider>().gameObject.layer = Rooms.FLOOR_LAYER;
        });
        walk = Rooms.Player.GetComponent<WalkBehaviour>();
    }

    [Fact]
    public void GazeAtTheFloorPreviewsThePathAndWalksThere()
    {
        var target = new Vector3(0, 0, 4);
        Gaze(target, 0.5f);
        // Half a second of gaze already draws a preview of more than 30 points, while the player
        // has not yet moved.
        Assert.True(Rooms.Player.GetComponent<LineRenderer>().positionCount > 30);
        Assert.Equal(Vector3.zero, Rooms.Player.transform.position);

        Gaze(target, 2.5f);
        Assert.True(Vector3.Distance(target, Rooms.Player.transform.position) < 0.01f);
        Assert.Contains("Player plays step", Log);
        LineRenderer preview = Rooms.Player.GetComponent<LineRenderer>();
        Assert.Equal(target, preview.GetPosition(preview.positionCount - 1));

        // A gaze point at height 1.5 leaves the walk behaviour unfocused.
        Gaze(new Vector3(3, 1.5f, 4), 0.5f);
        Assert.False(walk.Focusable.IsFocused);
    }

    [Fact]
    public void ControllerMovesAlongTheFlatViewAndLeftShiftSprints()
    {
        // With the camera facing +x, the forward axis must move the player along x only.
        Rooms.Camera.transform.LookAt(new Vector3(10, 0, 0));
        Host.SetAxis("Vertical", 1f);
        Host.Run(1f);
        Vector3 walked = Rooms.Player.transform.position;
        Assert.Equal(0f, walked.y, 3);
        Assert.Equal(0f, walked.z, 3);

        Host.SetKey(KeyCode.LeftShift, true);
        Host.Run(1f);
        // The total is six times one walking second, so the sprinting second covered five times as
        // far, e.g. 1 then 5.
        Assert.Equal(6 * walked.x, Rooms.Player.transform.position.x, 2);
    }

    [Fact]
    public void FastTurningGazeDoesNotFill()
    {
        // The view sweeps 90 degrees in 0.5-degree steps at a downward pitch of 20.
        for (int i = 0; i < 180; i++)
        {
            Rooms.Camera.transform.rotation = Quaternion.Euler(20f, i * 0.5f, 0f);
            Host.Step();
        }

        Assert.True(walk.Focusable.IsFocused);
        Assert.Equal(Vector3.zero, Rooms.Player.transform.position);
    }

    [Fact]
    public void SpaceTogglesWalking()
    {
        // One press and release counts as one toggle.
        Host.SetKey(KeyCode.Space, true);
        Host.Step();
        Host.SetKey(KeyCode.Space, false);
        Host.Step();
        Assert.False(walk.CanWalk || walk.Focusable.CanFocus);

        Host.SetKey(KeyCode.Space, true);
        Host.Step();
        Host.SetKey(KeyCode.Space, false);
        Host.Step();
        Assert.True(walk.CanWalk && walk.Focusable.CanFocus);
    }
}
