/*
 * Builds the game's scenes in code and registers them with Host by name. "Room1" runs Kept and
 * then FirstRoom; "Room2" runs only SecondRoom, so it builds no services or player rig of its own.
 * Make and Thing create the objects, and Set fills serialized private fields by name, chained
 * because it returns the component. Kept wires the player rig so its parts refer to each other:
 * the camera's raycaster gets the pointer and the walk, and the pointer gets the raycaster. Floor
 * gives each room a wide box on the layer that the walk's mask accepts.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;
using UnityEngine.Playables;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// What the scene files would hold: the kept services and player rig, and the two rooms, built with the
/// game's own classes and their serialized field values.
/// </summary>
public static class Rooms
{
    /// <summary>
    /// Floor objects go on this layer, and Kept sets the walk mask to 1 &lt;&lt; 8 = 256, so
    /// GazeRaycaster offers the walk only on hits against a Floor.
    /// </summary>
    public const int FLOOR_LAYER = 8;

    /// <summary>
    /// Kept assigns these on every Room1 build; Program reads Camera to aim the gaze and Player to
    /// print its position.
    /// </summary>
    public static GameObject Player;
    public static Camera Camera;
    public static GazePointer Pointer;
    public static TextMeshProUGUI FeedbackLabel;

    public static void Register()
    {
        // Kept runs before FirstRoom, so the services and rig exist before the room's items are
        // added.
        Host.RegisterScene("Room1", () =>
        {
            Kept();
            FirstRoom();
        });
        Host.RegisterScene("Room2", SecondRoom);
    }

    public static GameObject Make(string name, Transform parent = null, Vector3 localPosition = default)
    {
        var go = new GameObject(name);
        // The parent is set before the position, so localPosition is relative to the parent; with
        // parent null it is a world position.
        go.transform.SetParent(parent);
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>
    /// A gaze target with a box collider, and an identified item when it has an id.
    /// </summary>
    public static GameObject Thing(string name, Vector3 position, Vector3 size, string id = null, float triggerTime = 2f)
    {
        GameObject go = Make(name, null, position);
        go.AddComponent<BoxCollider>().size = size;
        // Set fills a serialized field by its name, so each string must match a field name in the
        // target class.
        go.AddComponent<GazeFocusable>().Set("triggerTime", triggerTime);
        if (id != null)
            go.AddComponent<IdentifiedItem>().Set("id", id);
        return go;
    }

    /// <summary>
    /// Where the headset looks to gaze at a thing: the middle of its collider.
    /// </summary>
    public static Vector3 Center(GameObject thing) =>
        thing.transform.position + (thing.GetComponent<BoxCollider>()?.center ?? Vector3.zero);

    public static void Floor()
    {
        GameObject floor = Make("Floor");
        floor.layer = FLOOR_LAYER;
        var collider = floor.AddComponent<BoxCollider>();
        // A centre 0.5 below the origin and a height of 1 put the top face at y = 0, the plane the
        // agent walks on; 40 by 40 covers x and z from -20 to 20.
        collider.center = new Vector3(0, -0.5f, 0);
        collider.size = new Vector3(40, 1, 40);
    }

    /// <summary>
    /// The services (DependencyInjector first) and the player rig, kept across rooms.
    /// </summary>
    public static void Kept()
    {
        GameObject services = Make("Services");
        services.AddComponent<DependencyInjector>();
        services.AddComponent<DontDestroyOnLoad>();
        services.AddComponent<CoroutineDispatcher>();
        services.AddComponent<ScreenFade>();
        FeedbackLabel = Make("FeedbackLabel", services.transform).AddComponent<TextMeshProUGUI>();
        services.AddComponent<Feedback>().Set("label", FeedbackLabel);
        services.AddComponent<AudioManager>()
            .Set("normalSnapshot", new AudioMixerSnapshot { name = "Normal" })
            .Set("adSnapshot", new AudioMixerSnapshot { name = "Ad" });

        GameObject indicator = Make("DistanceIndicator");
        indicator.AddComponent<DontDestroyOnLoad>();
        Make("Projector", indicator.transform).AddComponent<Projector>();
        var distanceIndicator = indicator.AddComponent<DistanceIndicator>();

        Player = Make("Player");
        Player.AddComponent<DontDestroyOnLoad>();
        Player.AddComponent<NavMeshAgent>();
        Player.AddComponent<LineRenderer>();
        Player.AddComponent<AudioSource>();
        Player.AddComponent<GazeFocusable>().Set("holdAction", true).Set("triggerTime", 1f).ActionType = GazeFocusable.ActionTypes.Walk;
        var walk = Player.AddComponent<WalkBehaviour>()
            .Set("stepClips", new List<AudioClip> { new AudioClip { name = "step1" }, new AudioClip { name = "step2" } });
        walk.LayerMask = 1 << FLOOR_LAYER;

        // The camera is a child of the player, 1.6 above its origin, so moving the player carries
        // the view with it.
        Camera = Make("Camera", Player.transform, new Vector3(0, 1.6f, 0)).AddComponent<Camera>();
        // The pointer hangs 2 units ahead of the camera under an anchor, so it turns with the
        // gaze.
        GameObject pointer = Make("GazePointer", Make("PointerAnchor", Camera.transform, new Vector3(0, 0, 2)).transform);
        GameObject animRoot = Make("AnimRoot", pointer.transform);
        GameObject actionGroup = Make("ActionGroup", pointer.transform);
        Pointer = pointer.AddComponent<GazePointer>()
            .Set("atlas", new SpriteAtlas())
            .Set("animRoot", animRoot.AddComponent<CanvasGroup>())
            .Set("actionGroup", actionGroup.AddComponent<CanvasGroup>())
            .Set("reticle", Make("Reticle", animRoot.transform).AddComponent<Image>())
            .Set("fill", Make("Fill", actionGroup.transform).AddComponent<Image>())
            .Set("icon", Make("Icon", actionGroup.transform).AddComponent<Image>())
            .Set("distanceIndicator", distanceIndicator);
        walk.Set("pointer", Pointer);
        // Pointer, walk and raycaster refer to each other, so the pointer is built first and gets
        // its raycaster only once the walk and the pointer both exist.
        Pointer.Set("gazeRaycaster", Camera.gameObject.AddComponent<GazeRaycaster>().Set("pointer", Pointer).Set("walk", walk));

        GameObject beam = Make("AttackBeam", Camera.transform, new Vector3(0.3f, -0.3f, 0.5f));
        beam.AddComponent<AttackBeam>()
            .Set("lineRenderer", beam.AddComponent<LineRenderer>())
            .Set("beamImpactGroup", Make("BeamImpact", beam.transform).transform);
    }

    /// <summary>
    /// A key, the door it unlocks, a chest with a gem, a skeleton, a lever, an altar with a timeline and
    /// an ad totem.
    /// </summary>
    public static void FirstRoom()
    {
        Floor();
        // The id key1 matches the door's neededPickableId below.
        Thing("Key", new Vector3(2, 1, 3), Vector3.one * 0.3f, "key1", 1f).AddComponent<PickableItem>();

        GameObject door = Thing("Door", new Vector3(0, 1.5f, 8), new Vector3(2, 3, 0.2f));
        door.AddComponent<Unlockable>().neededPickableId = "key1";
        door.AddComponent<RoomDoor>().sceneName = "Room2";

        GameObject chest = Thing("Chest", new Vector3(-3, 0.5f, 3), Vector3.one, "chest1");
        // The gem starts at the chest's position and is given to the chest as its loot.
        GameObject gem = Thing("Gem", chest.transform.position, Vector3.one * 0.4f, "gem1", 1f);
        GameObject label = Make("GemLabel", gem.transform, new Vector3(0, 0.5f, 0));
        gem.AddComponent<Gem>()
            .Set("particlesSource", Make("GemSparkles", null, new Vector3(0, -50, 0)))
            .Set("labelGroup", label.transform)
            .Set("label", Make("Value", label.transform).AddComponent<TextMeshProUGUI>());
        chest.AddComponent<Chest>()
            .Set("lidRoot", Make("Lid", chest.transform, new Vector3(0, 0.5f, -0.5f)).transform)
            .Set("lootRoot", Make("LootRoot", chest.transform).transform)
            .Set("loot", gem.transform);

        GameObject skeleton = Thing("Skeleton", new Vector3(4, 0, 7), new Vector3(1, 2, 1), "skeleton1", 1.5f);
        // Raising the centre by 1 makes the box span y 0 to 2, so Center gives (4, 1, 7), where
        // Program aims the gaze.
        skeleton.GetComponent<BoxCollider>().center = Vector3.up;
        skeleton.GetComponent<GazeFocusable>().ActionType = GazeFocusable.ActionTypes.Attack;
        Make("Shadow", skeleton.transform).AddComponent<ShadowCaster>();
        skeleton.AddComponent<Skeleton>();
        skeleton.AddComponent<AttackEffectTarget>();

        GameObject lever = Thing("Lever", new Vector3(-2, 1, 1), Vector3.one * 0.5f, "lever1");
        lever.AddComponent<AnimTrigger>().Set("animator", lever.AddComponent<Animator>());
        GameObject altar = Thing("Altar", new Vector3(3, 0.5f, -1), Vector3.one, "altar1");
        altar.AddComponent<PlayableTrigger>().Set("playable", altar.AddComponent<PlayableDirector>());
        // The totem has no id, so it gets no IdentifiedItem; its AdTrigger carries its own id.
        Thing("AdTotem", new Vector3(-4, 1, -1), Vector3.one, null, 1f).AddComponent<AdTrigger>().Set("id", "totem").Set("delay", 1f);
    }

    public static void SecondRoom()
    {
        Floor();
        // This door leads back to Room1, whose build runs Kept again and so reassigns the static
        // fields.
        Thing("Door", new Vector3(-6, 1.5f, 9), new Vector3(2, 3, 0.2f)).AddComponent<RoomDoor>().sceneName = "Room1";
    }
}
