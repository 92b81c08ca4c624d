/*
 * Tests for gaze focus on a single test target. They cover the trigger time, instant and held
 * retriggering targets, and draining the fill when out of range. They also cover the distance
 * indicator and projector, the single "Get Closer" message per target, and losing focus when
 * CanFocus is cleared. Each OnAction call is counted in actions.
 */
using UnityEngine;
using Xunit;

public class GazeTests : SceneTest
{
    private int actions;

    /// <summary>
    /// The hold flag sets both the private holdAction and retrigger fields.
    /// </summary>
    private GazeFocusable Target(Vector3 position, float triggerTime, bool hold = false)
    {
        GazeFocusable target = null;
        Load(() =>
        {
            target = Rooms.Thing("Target", position, Vector3.one, null, triggerTime).GetComponent<GazeFocusable>();
            target.Set("holdAction", hold).Set("retrigger", hold);
        });
        target.OnAction += sender => actions++;
        return target;
    }

    [Fact]
    public void HoldingTheGazeFiresTheActionAfterTheTriggerTime()
    {
        Target(new Vector3(0, 1.6f, 3), 2f);

        // At 60 steps per second, 1.9 s is 114 steps, short of the 2 s trigger (120 steps). The
        // next 0.2 s crosses it.
        Gaze("Target", 1.9f);
        Assert.Equal(0, actions);
        Gaze("Target", 0.2f);
        Assert.Equal(1, actions);

        // Looking away between two 1.5 s gazes must reset progress, so the partial gazes never add
        // up to a second action.
        Gaze(new Vector3(0, 1.6f, -3), 0.1f);
        Gaze("Target", 1.5f);
        Gaze(new Vector3(0, 1.6f, -3), 0.1f);
        Gaze("Target", 1.5f);
        Assert.Equal(1, actions);
    }

    [Fact]
    public void InstantFocusableFiresOnFocusAndHeldOneRetriggers()
    {
        Target(new Vector3(3, 1.6f, 0), 0f);
        // A single step is enough for a zero trigger time, and keeping the gaze does not fire it
        // again.
        Gaze("Target", 1f / 60);
        Assert.Equal(1, actions);
        Gaze("Target", 0.5f);
        Assert.Equal(1, actions);

        actions = 0;
        Host.Reset();
        Target(new Vector3(0, 1.6f, 3), 1f, hold: true);
        // A held target with a 1 s trigger fires twice in 2.1 s.
        Gaze("Target", 2.1f);
        Assert.Equal(2, actions);
    }

    [Fact]
    public void OutOfRangeTheFillDrainsTheIndicatorShowsAndGetCloserIsSaidOnce()
    {
        GazeFocusable target = Target(new Vector3(0, 1.6f, 4), 2f);
        var fill = (UnityEngine.UI.Image)Field(Rooms.Pointer, "fill");
        Gaze("Target", 1f);
        float half = fill.fillAmount;

        // Moved to 8 units away; the test treats this as out of range.
        target.transform.position = new Vector3(0, 1.6f, 8);
        Gaze("Target", 0.5f);
        Assert.True(fill.fillAmount < half);
        GameObject indicator = GameObject.Find("DistanceIndicator");
        Assert.Equal(target.transform.position, indicator.transform.position);
        // The indicator must sit on the target, and the projector size is expected to be 5.
        Assert.Equal(5f, GameObject.Find("Projector").GetComponent<Projector>().orthographicSize);

        Gaze("Target", 3f);
        // Over 3.5 s out of range, "Get Closer" is said once and the action never fires. A new
        // out-of-range target makes it said again.
        Assert.Equal(1, Count(Log, "FeedbackLabel text: Get Closer"));
        Assert.Equal(0, actions);

        GameObject next = Rooms.Thing("Next", new Vector3(1, 1.6f, 8), Vector3.one);
        Gaze("Next", 1.5f);
        Assert.Equal(next.transform.position, indicator.transform.position);
        Assert.Equal(2, Count(Log, "FeedbackLabel text: Get Closer"));
    }

    [Fact]
    public void FocusableThatStopsCanFocusLosesFocus()
    {
        GazeFocusable target = Target(new Vector3(0, 1.6f, 3), 2f);
        Gaze("Target", 0.5f);
        Assert.True(target.IsFocused);

        target.CanFocus = false;
        Gaze("Target", 2f);
        Assert.False(target.IsFocused);
        Assert.Equal(0, actions);
    }
}
