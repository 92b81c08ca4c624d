/*
 * Tests for the service layer. They cover DependencyInjector filling inject fields from scene
 * components or fixed service types, and DontDestroyOnLoad across scene loads. They also compare
 * how the three action checkers store ids and call their listeners, and check that the
 * identified-items repository reads from Resources.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ServicesTests : SceneTest
{
    [Fact]
    public void SceneLoadLinksSceneComponentsAndFixedServicesIntoInjectFields()
    {
        CoroutineDispatcher dispatcher = null;
        RoomDoor door = null;
        IdentifiedItem item = null;
        AdTrigger ad = null;
        Gem gem = null;
        Load(() =>
        {
            // The scene has no IFeedback component, so the door's feedback field must stay null
            // and a warning is logged.
            GameObject services = new GameObject("Services");
            services.AddComponent<DependencyInjector>();
            dispatcher = services.AddComponent<CoroutineDispatcher>();
            door = new GameObject("Door").AddComponent<RoomDoor>();
            item = new GameObject("Item").AddComponent<IdentifiedItem>();
            ad = new GameObject("Ad").AddComponent<AdTrigger>();
            gem = new GameObject("Gem").AddComponent<Gem>();
        }, rig: false);

        Assert.Same(dispatcher, Field(door, "coroutineDispatcher"));
        // With no scene component for these interfaces, the fixed service types are expected to be
        // injected.
        Assert.IsType<RuntimeActionChecker>(Field(item, "actionChecker"));
        Assert.IsType<ResourcesIdentifiedRepository>(Field(item, "identifiedRepository"));
        Assert.IsType<OmniVirtAdProvider>(Field(ad, "adProvider"));
        Assert.IsType<BasicGemValueCalculator>(Field(gem, "valueCalculator"));
        Assert.Null(Field(door, "feedback"));
        Assert.Contains("Warning: There is no component of type IFeedback", Log);
    }

    [Fact]
    public void DontDestroyOnLoadKeepsItsObjectAcrossSceneLoads()
    {
        Load(() =>
        {
            new GameObject("Kept").AddComponent<DontDestroyOnLoad>();
            new GameObject("Left");
        }, rig: false);
        // No Host.Step follows this load, yet the checks expect the new scene to be built already.
        Host.RegisterScene("Next", () => new GameObject("New"));
        SceneManager.LoadScene("Next");

        Assert.NotNull(GameObject.Find("Kept"));
        Assert.Null(GameObject.Find("Left"));
        Assert.NotNull(GameObject.Find("New"));
    }

    [Fact]
    public void PlayerPrefsActionCheckerKeepsIdsAndCallsEachListenerOncePerId()
    {
        var checker = new PlayerPrefsActionChecker();
        int calls = 0;
        checker.AddActionListener("key1", () => calls++);

        // A repeated id calls the listener once. The empty id is refused with a log line and never
        // saved.
        checker.SaveAction("key1");
        checker.SaveAction("key1");
        checker.SaveAction("");
        checker.SaveAction("gem1");

        Assert.Equal(1, calls);
        Assert.Contains("Trying to save action with empty id.", Log);
        // A second checker sees both ids through PlayerPrefs, which in the stub is a static
        // in-memory dictionary.
        var next = new PlayerPrefsActionChecker();
        Assert.True(next.Check("key1") && next.Check("gem1"));
        Assert.False(next.Check(""));
    }

    [Fact]
    public void RuntimeCheckerRemembersInMemoryAndNonPersistentCheckerNeverDoes()
    {
        var runtime = new RuntimeActionChecker();
        var never = new NonPersistentActionChecker();
        int calls = 0;
        runtime.AddActionListener("key1", () => calls++);
        never.AddActionListener("key1", () => calls++);

        runtime.SaveAction("key1");
        runtime.SaveAction("key1");
        never.SaveAction("key1");

        // 3 calls: the runtime listener runs on both saves of the same id, and the non-persistent
        // one runs once.
        Assert.Equal(3, calls);
        Assert.True(runtime.Check("key1"));
        Assert.False(never.Check("key1"));
        // A new runtime checker starts empty, so ids live only in the instance that saved them.
        Assert.False(new RuntimeActionChecker().Check("key1"));
    }

    [Fact]
    public void IdentifiedItemsCollectionLoadsFromResources()
    {
        var repository = new ResourcesIdentifiedRepository();

        Assert.Equal("Key", repository.GetItem("key1").name);
        Assert.Equal("Gem", IdentifiedItemsCollection.LoadFromResources().GetItem("gem1").name);
        // An id missing from the collection gives null.
        Assert.Null(repository.GetItem("nothing"));
    }
}
