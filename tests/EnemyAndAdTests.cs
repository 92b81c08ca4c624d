/*
 * Tests in the first room for the skeleton and the ad totem. The skeleton tests cover walking to a
 * target, dying under gaze, sinking with its shadow shrinking, and removal. They also cover
 * halting on gaze until the hit animation ends, and the attack beam that follows the gaze point.
 * The ad tests cover the fade, the audio snapshots and the walk lock around a shown ad, and the
 * case where no ad is ready.
 */
using UnityEngine;
using Xunit;

public class EnemyAndAdTests : SceneTest
{
    private readonly Skeleton skeleton;

    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts with a freshly loaded first
    /// room.
    /// </summary>
    public EnemyAndAdTests()
    {
        Load(Rooms.FirstRoom);
        skeleton = GameObject.Find("Skeleton").GetComponent<Skeleton>();
    }

    [Fact]
    public void SkeletonWalksToItsTargetThenDiesSinksAndIsRemoved()
    {
        skeleton.SetTarget(new Vector3(4, 0, 3));
        Host.Run(1f);
        // The skeleton is expected to settle at z 3.5, short of the target's z of 3.
        Assert.InRange(skeleton.transform.position.z, 4.5f, 6.5f);
        Host.Run(2f);
        Assert.Equal(3.5f, skeleton.transform.position.z, 1);

        Rooms.Player.transform.position = new Vector3(2, 0, 1);
        // The player is moved to (2, 0, 1) before the 1.6 s gaze that kills the skeleton.
        Gaze("Skeleton", 1.6f);
        Assert.Contains("Skeleton animator: Death = True", Log);
        // After 7.5 s the body is partly sunk and the shadow nearly gone; it is removed 2.6 s
        // later, about 10.1 s after death.
        Host.Run(7.5f);
        Assert.InRange(skeleton.transform.position.y, -2f, -0.2f);
        Assert.True(GameObject.Find("Shadow").transform.localScale.x < 0.1f);
        Host.Run(2.6f);
        Assert.Null(GameObject.Find("Skeleton"));
    }

    [Fact]
    public void GazeHaltsTheSkeletonUntilTheHitAnimationFinishes()
    {
        skeleton.SetTarget(new Vector3(4, 0, 0));
        Gaze("Skeleton", 0.2f);
        Vector3 halted = skeleton.transform.position;
        // The halt persists after the gaze moves away and lasts until the HitFinished message
        // arrives.
        Gaze(new Vector3(-4, 1.6f, 0), 1f);
        Assert.Equal(halted, skeleton.transform.position);

        skeleton.SendMessage("HitFinished");
        Host.Run(1f);
        Assert.True(skeleton.transform.position.z < halted.z - 0.5f);
    }

    [Fact]
    public void AttackBeamShowsAtTheGazePointWhileFocusedAndHidesOnExitAndAction()
    {
        Rooms.Player.transform.position = new Vector3(2, 0, 4);
        GameObject beam = ((AttackBeam)Service<IAttackEffect>()).gameObject;

        Gaze("Skeleton", 0.5f);
        Assert.True(beam.activeSelf);
        Transform eye = Rooms.Camera.transform;
        Physics.Raycast(eye.position, eye.forward, out RaycastHit hit);
        // Expected impact point: the ray's hit point moved one unit back toward the beam's origin.
        Vector3 impact = hit.point + (beam.transform.position - hit.point).normalized;
        Assert.True(Vector3.Distance(impact, GameObject.Find("BeamImpact").transform.position) < 0.01f);
        Gaze(new Vector3(-4, 1.6f, 0), 0.1f);
        Assert.False(beam.activeSelf);

        Gaze("Skeleton", 1.6f);
        Assert.Contains("Death = True", Log);
        Assert.False(beam.activeSelf);
    }

    [Fact]
    public void AdTriggerShowsAReadyAdBehindAFadeWithTheAdMixAndWalkingPaused()
    {
        var walk = Rooms.Player.GetComponent<WalkBehaviour>();
        var fade = GameObject.Find("Services").GetComponent<CanvasGroup>();
        Host.Run(2f);

        Gaze("AdTotem", 1.1f);
        // 2.1 s after the totem fires, the fade is fully opaque and the ad has started with the Ad
        // mix.
        Host.Run(2.1f);
        Assert.Equal(1f, fade.alpha);
        Assert.Contains("Audio snapshot: Ad", Log);
        Assert.Contains("Ad 1347 playing", Log);
        Assert.False(walk.CanWalk);

        // The stub ad completes 5 s after Show, so after 5.1 s normal audio and walking are back,
        // and the fade clears 2.1 s later.
        Host.Run(5.1f);
        Assert.Contains("Audio snapshot: Normal", Log);
        Assert.True(walk.CanWalk);
        Host.Run(2.1f);
        Assert.Equal(0f, fade.alpha);
        // Two Ready changes are expected: the ad is loaded again after the completed showing.
        Assert.Equal(2, Count(Log, "Ad State Changed: Ready"));
    }

    [Fact]
    public void AdTriggerDoesNothingWhenNoAdIsReady()
    {
        // With the trigger's private delay set to 0, the test expects no ad to be ready when the
        // totem fires.
        GameObject.Find("AdTotem").GetComponent<AdTrigger>().Set("delay", 0f);

        Gaze("AdTotem", 1.1f);
        Host.Run(8f);

        Assert.DoesNotContain("playing", Log);
        Assert.Equal(0f, GameObject.Find("Services").GetComponent<CanvasGroup>().alpha);
    }
}
