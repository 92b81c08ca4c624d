/*
 * Tests for items in the first room. They cover picking the key, opening the chest, and raising
 * and picking the gem. They also check that animation and timeline triggers play once, and that
 * saved action ids restore the items' end state when the scene is rebuilt. Finally, they check
 * that an item missing from the collection is warned about and not recorded.
 */
using UnityEngine;
using Xunit;

public class ItemTests : SceneTest
{
    /// <summary>
    /// A new instance runs for each test, so every test starts from a freshly loaded first room.
    /// </summary>
    public ItemTests()
    {
        Load(Rooms.FirstRoom);
    }

    [Fact]
    public void PickedKeyIsRecordedAndRemoved()
    {
        Gaze("Key", 1.2f);

        Assert.True(Service<IActionChecker>().Check("key1"));
        Assert.Null(GameObject.Find("Key"));
    }

    [Fact]
    public void ChestOpensRaisesTheGemAndTheGemIsPickableOnceItsLabelShows()
    {
        Transform lid = GameObject.Find("Lid").transform;
        // The gem is reached through the chest's private loot field.
        var gem = ((Transform)Field(GameObject.Find("Chest").GetComponent<Chest>(), "loot")).GetComponent<GazeFocusable>();

        Gaze("Chest", 2.1f);
        // One second after opening, the gem still cannot be focused. After 1.5 s more the lid is
        // at 120 degrees, the loot is raised to 2.5 and the value label is fully shown.
        Gaze("Chest", 1f);
        Assert.False(gem.CanFocus);

        Gaze("Chest", 1.5f);
        Assert.True(Quaternion.Angle(Quaternion.Euler(120, 0, 0), lid.localRotation) < 0.1f);
        Assert.Equal(2.5f, GameObject.Find("LootRoot").transform.localPosition.y, 3);
        Assert.Equal(1f, GameObject.Find("Value").GetComponent<TMPro.TextMeshProUGUI>().alpha, 3);
        Assert.True(gem.CanFocus && Focusable("Chest").CanFocus == false);

        Gaze("Gem", 1.2f);
        Assert.Null(GameObject.Find("Gem"));
        // Picking the gem must spawn a sparkles clone and record "gem1".
        Assert.NotNull(GameObject.Find("GemSparkles(Clone)"));
        Assert.True(Service<IActionChecker>().Check("gem1"));
    }

    [Fact]
    public void AnimationAndTimelineTriggersPlayOnceAndStopFocus()
    {
        // Each trigger is gazed at well past its firing, yet it must log only one play.
        Gaze("Lever", 4.5f);
        Gaze("Altar", 4.5f);

        Assert.Equal(1, Count(Log, "Lever animator: Play"));
        Assert.Equal(1, Count(Log, "Altar timeline played"));
        Assert.False(Focusable("Lever").CanFocus || Focusable("Altar").CanFocus);
    }

    [Fact]
    public void ActionedItemsAreGoneOpenOrReplayedAtStart()
    {
        // With every id saved, "Again" rebuilds the room alone. Picked items and the skeleton must
        // be gone, the chest must already be open, and the lever and altar must replay once.
        foreach (string id in new[] { "key1", "gem1", "chest1", "lever1", "altar1", "skeleton1" })
            Service<IActionChecker>().SaveAction(id);

        UnityEngine.SceneManagement.SceneManager.LoadScene("Again");
        Host.Step();

        Assert.Null(GameObject.Find("Key"));
        Assert.Null(GameObject.Find("Gem"));
        Assert.Null(GameObject.Find("Skeleton"));
        Assert.Equal(2.5f, GameObject.Find("LootRoot").transform.localPosition.y);
        Assert.True(Quaternion.Angle(Quaternion.Euler(120, 0, 0), GameObject.Find("Lid").transform.localRotation) < 0.1f);
        Assert.False(Focusable("Chest").CanFocus || Focusable("Lever").CanFocus || Focusable("Altar").CanFocus);
        Assert.Equal(1, Count(Log, "Lever animator: Play"));
        Assert.Equal(1, Count(Log, "Altar timeline played"));
    }

    [Fact]
    public void ItemMissingFromTheCollectionIsWarnedAndNotRecorded()
    {
        // "idol" is not in the collection, so picking it warns and leaves nothing recorded.
        Host.RegisterScene("Unknown", () => Rooms.Thing("Idol", new Vector3(0, 1.6f, 3), Vector3.one, "idol", 1f));
        UnityEngine.SceneManagement.SceneManager.LoadScene("Unknown");
        Host.Step();

        Gaze("Idol", 1.2f);

        Assert.Contains("Warning: Identified Item \"Idol\" is not on the Collection!", Log);
        Assert.False(Service<IActionChecker>().Check("idol"));
    }
}
