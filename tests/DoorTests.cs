/*
 * Tests for doors and unlockables. They cover the "Locked" feedback, unlocking a door with a
 * picked key, and the fade into the next room while the services and player are kept. They also
 * check that unlock state is restored at scene start from the saved action ids.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DoorTests : SceneTest
{
    [Fact]
    public void LockedDoorOpensWithItsKeyIntoTheNextRoomBehindAFade()
    {
        Rooms.Register();
        SceneManager.LoadScene("Room1");
        Host.Step();
        Rooms.Player.transform.position = new Vector3(0, 0, 5);
        var fade = GameObject.Find("Services").GetComponent<CanvasGroup>();

        // Gazing at the door before the key is picked only gives "Locked" feedback.
        Gaze("Door", 2.1f);
        Assert.Equal("Locked", Rooms.FeedbackLabel.text);
        Gaze("Key", 1.2f);
        Gaze("Door", 2.1f);
        // After the unlocked door fires, another 0.9 s has the fade almost opaque while Room2 has
        // still not loaded.
        Gaze("Door", 0.9f);
        Assert.True(fade.alpha > 0.8f);
        Assert.DoesNotContain("Scene loaded: Room2", Log);

        // Looking up at empty space for 2.5 s gives the load and the fade back to 0 time to
        // finish.
        Gaze(new Vector3(0, 10, 5), 2.5f);
        Assert.Contains("Scene loaded: Room2", Log);
        Assert.Equal(0f, fade.alpha);
        // Chest exists only in Room1, so its absence shows the room was replaced. Services must
        // survive the change, and the player keeps its position.
        Assert.Null(GameObject.Find("Chest"));
        Assert.NotNull(GameObject.Find("Services"));
        Assert.Equal(new Vector3(0, 0, 5), Rooms.Player.transform.position);
        RoomDoor next = GameObject.Find("Door").GetComponent<RoomDoor>();
        // The new room's door must be injected with the Feedback component on the kept Services
        // object.
        Assert.Same(GameObject.Find("Services").GetComponent<Feedback>(), Field(next, "feedback"));
    }

    [Fact]
    public void DoorWithoutSceneSaysLocked()
    {
        Load(() => Rooms.Thing("Door", new Vector3(0, 1.5f, 3), new Vector3(2, 3, 0.2f)).AddComponent<RoomDoor>());

        Gaze("Door", 2.1f);

        Assert.Equal("Locked", Rooms.FeedbackLabel.text);
    }

    [Fact]
    public void UnlockableIsUnlockedAtStartByAKeyPickedEarlierOrAnUnknownOne()
    {
        Unlockable byKey = null, byUnknown = null;
        Load(() =>
        {
            byKey = Rooms.Thing("Gate", Vector3.zero, Vector3.one).AddComponent<Unlockable>();
            byKey.neededPickableId = "key1";
            byUnknown = Rooms.Thing("Grate", Vector3.zero, Vector3.one).AddComponent<Unlockable>();
            byUnknown.neededPickableId = "nothing";
            // Hatch needs "gem1", which is never saved, so it must stay locked after the reload.
            Rooms.Thing("Hatch", Vector3.zero, Vector3.one).AddComponent<Unlockable>().neededPickableId = "gem1";
        });
        // "Again" reruns build, which reassigns byKey and byUnknown, so the checks below test the
        // rebuilt objects.
        Service<IActionChecker>().SaveAction("key1");
        SceneManager.LoadScene("Again");
        Host.Step();

        Assert.False(byKey.Locked || byUnknown.Locked);
        // An id missing from the collection unlocks the object anyway, but logs this warning.
        Assert.Contains("Warning: The needed Pickable Item for the Unlockable Item Grate is not on the Collection!", Log);
        Assert.Equal(GazeFocusable.ActionTypes.Unlock, byKey.GetComponent<GazeFocusable>().ActionType);
        // Changing UnlockedActionType on an unlocked Unlockable updates its GazeFocusable at once.
        byKey.UnlockedActionType = GazeFocusable.ActionTypes.Walk;
        Assert.Equal(GazeFocusable.ActionTypes.Walk, byKey.GetComponent<GazeFocusable>().ActionType);
        Assert.True(GameObject.Find("Hatch").GetComponent<Unlockable>().Locked);
    }
}
