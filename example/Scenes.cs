/*
 * Builds either scene from scratch after Host.Clear: assets first, then objects through Make. Make
 * leaves every root inactive and records it in Roots, so Activate switches them all on only after
 * each serialized field is set. Set and Get reach private fields by reflection. Game puts a live
 * Hall in the scene and builds every room again under an inactive Prefabs holder, which the level
 * data points to. Demo lays four items in a row under the scroll parent.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AllIn1SpriteShader;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Unity's part in loading a scene: makes the assets, builds the objects inactive with their serialized
/// fields set as the inspector would, keeps prefabs under an inactive holder, then activates the scene.
/// </summary>
public static class Scenes
{
    public const string OpeningText = "Where am I? The doors only lead on one way.\n\n(Press 'E' to close the dialog.)";
    public const string PageText = "The torch opens the gate. Go north, then east, then north.";

    /// <summary>
    /// Holds the roots made since the last Activate, in the order they were made; Activate empties
    /// it.
    /// </summary>
    private static readonly List<GameObject> Roots = new List<GameObject>();

    /// <summary>
    /// Level 0: Hall (in the scene, a page) north to Gallery (a torch that opens a gate, ambient
    /// additions) east to Chapel (a save room) north to level 1: Crypt (a ghost) east to End, north to Crypt again.
    /// </summary>
    public static void Game()
    {
        Host.Clear();
        AudioClip theme = Clip("theme", 60), wind = Clip("wind", 30), pickup = Clip("pickup", 1);
        RoomAudioData defaultAudio = Audio(theme, wind, false);
        RoomAudioData galleryAudio = Audio(theme, Clip("drips", 30), false, Clip("creak", 12), Clip("whisper", 15));
        // The chapel has no ambient clip and is the only room flagged as a save room.
        RoomAudioData chapelAudio = Audio(Clip("hymn", 60), null, true);
        RoomAudioData cryptAudio = Audio(Clip("dread", 60), wind, false, Clip("moan", 4));
        var page = ScriptableObject.CreateInstance<PageItem>();
        Set(page, "_text", PageText);
        var torch = ScriptableObject.CreateInstance<TorchItem>();

        GameObject managers = Make("GameManager");
        GameObject camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.localPosition = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraController>();

        var dialogBox = Make("Canvas").AddComponent<DialogBox>();
        dialogBox.DialogHolder = Make("DialogHolder", dialogBox.transform);
        dialogBox.DialogHolder.AddComponent<Image>();
        dialogBox.Dialog = Make("Text", dialogBox.DialogHolder.transform).AddComponent<Text>();
        // The holder is a child, so Make leaves it active and the opening text shows on the first
        // screen.
        dialogBox.Dialog.text = OpeningText;

        GameObject player = Make("Player");
        player.tag = "Player";
        dialogBox.Player = player.AddComponent<Player>();
        player.AddComponent<CircleCollider2D>().radius = 0.4f;
        Set(dialogBox.Player, "_walkingSound", Clip("walk", 0.5f));

        // This Hall is a live root in the scene; the Hall built below under Prefabs, with the same
        // page asset, is the one the level data points to.
        Hall(null, page, pickup);
        Transform prefabs = Make("Prefabs").transform;
        // Taken out of Roots, so Activate never switches it on. Its rooms stay inactive in the
        // hierarchy, so Host neither wakes them nor tests their colliders, while a copy made by
        // Host.Clone keeps their activeSelf of true.
        Roots.Remove(prefabs.gameObject);
        var levels = new List<LevelData>
        {
            Level(0, Data(Direction.North, defaultAudio, Hall(prefabs, page, pickup)),
                Data(Direction.East, galleryAudio, Gallery(prefabs, torch, pickup)),
                Data(Direction.North, chapelAudio, Room("Chapel", prefabs, Direction.North, Direction.East, Direction.South))),
            Level(1, Data(Direction.East, cryptAudio, Crypt(prefabs)),
                Data(Direction.North, cryptAudio, Room("End", prefabs, Direction.North, Direction.East, Direction.South))),
        };
        Set(managers.AddComponent<GameManager>(), "_levels", levels);
        Set(managers.AddComponent<AudioManager>(), "_defaultRoomAudio", defaultAudio);
        Activate();
    }

    /// <summary>
    /// The sprite-shader demo: four items shown one at a time under an auto-scroll parent.
    /// </summary>
    public static void Demo()
    {
        Host.Clear();
        GameObject camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>().fieldOfView = 30;
        Make("Global Time").AddComponent<SetGlobalTime>();
        var scroll = Make("Items").AddComponent<Demo2AutoScroll>();
        scroll.totalTime = 10;
        scroll.sceneDescription = Make("Scene Description");
        string[] names = { "Glow", "Outline", "Dissolve", "Hologram" };
        for (int i = 0; i < names.Length; i++)
        {
            // Items sit at x 0, 3, 6 and 9 under the scroll parent.
            GameObject item = Make(names[i], scroll.transform, i * 3);
            item.AddComponent<DemoItem>();
            // Facing +x, each item's forward starts as (1, 0, 0) on the screen.
            item.transform.rotation = Quaternion.LookRotation(new Vector3(1, 0, 0));
        }

        Activate();
    }

    /// <summary>
    /// Sets a serialized field, private ones of base classes too.
    /// </summary>
    public static void Set(object target, string field, object value) => Field(target, field).SetValue(target, value);

    /// <summary>
    /// Reads a field, private ones of base classes too.
    /// </summary>
    public static T Get<T>(object target, string field) => (T)Field(target, field).GetValue(target);

    /// <summary>
    /// Walks from the object's own type toward object until some type declares the name. If none
    /// does, the loop steps past object to a null type and throws a NullReferenceException.
    /// </summary>
    private static FieldInfo Field(object target, string name)
    {
        FieldInfo field = null;
        for (var type = target.GetType(); field == null; type = type.BaseType)
        {
            // Without DeclaredOnly, a public or protected field is found at the first step, while
            // a base class's private field is found only at that base's step.
            field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }

        return field;
    }

    /// <summary>
    /// Only roots are made inactive and listed; children keep activeSelf true and follow their
    /// root. The x and y values are local to the parent.
    /// </summary>
    private static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var obj = new GameObject(name);
        obj.transform.SetParent(parent);
        obj.transform.localPosition = new Vector3(x, y, 0);
        if (parent == null)
        {
            obj.SetActive(false);
            Roots.Add(obj);
        }

        return obj;
    }

    private static void Activate()
    {
        Roots.ForEach(root => root.SetActive(true));
        Roots.Clear();
    }

    /// <summary>
    /// Mono at 44100 Hz, with seconds times 44100 truncated to whole samples: 0.5 s gives 22050
    /// samples, so the clip's length comes back as 0.5.
    /// </summary>
    private static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    private static RoomAudioData Audio(AudioClip music, AudioClip ambient, bool saveRoom, params AudioClip[] additions)
    {
        var audio = ScriptableObject.CreateInstance<RoomAudioData>();
        audio.Music = music;
        audio.Ambient = ambient;
        audio.IsSaveRoom = saveRoom;
        audio.AmbientAdditions = additions;
        // Every RoomAudioData made here gets the same 1 and 3 second bounds.
        audio.MinSecondsBetweenAmbientAddition = 1;
        audio.MaxSecondsBetweenAmbientAddition = 3;
        return audio;
    }

    private static LevelData Level(int number, params RoomData[] rooms)
    {
        var level = ScriptableObject.CreateInstance<LevelData>();
        level.Level = number;
        level.Rooms = rooms.ToList();
        return level;
    }

    private static RoomData Data(Direction next, RoomAudioData audio, GameObject prefab)
    {
        var data = ScriptableObject.CreateInstance<RoomData>();
        data.NextRoomDirection = next;
        data.RoomPrefab = prefab;
        data.RoomAudio = audio;
        return data;
    }

    /// <summary>
    /// A room 20 x 16 with door triggers inside its edges, placed so that a way in never crosses a door
    /// of the room entered.
    /// </summary>
    private static GameObject Room(string name, Transform parent, params Direction[] doors)
    {
        GameObject room = Make(name, parent);
        room.AddComponent<Room>();
        foreach (Direction direction in doors)
        {
            bool northSouth = direction == Direction.North || direction == Direction.South;
            int sign = direction == Direction.North || direction == Direction.East ? 1 : -1;
            // Traced: North sits at (3, 7.5) and South at (-3, -7.5) with 2 x 1 boxes; East sits
            // at (9.5, 3) and West at (-9.5, -3) with 1 x 2 boxes. Each is 0.5 inside the edges
            // and offset 3 from the middle line.
            GameObject door = Make(direction + " door", room.transform, sign * (northSouth ? 3 : 9.5f), sign * (northSouth ? 7.5f : 3));
            door.AddComponent<BoxCollider2D>().size = northSouth ? new Vector2(2, 1) : new Vector2(1, 2);
            Set(door.AddComponent<Door>(), "_direction", direction);
        }

        return room;
    }

    private static GameObject Hall(Transform parent, PageItem page, AudioClip pickup)
    {
        GameObject room = Room("Hall", parent, Direction.North, Direction.East, Direction.South, Direction.West);
        Collectable(room.transform, "Page", -4, 2, page, pickup);
        return room;
    }

    private static GameObject Gallery(Transform parent, TorchItem torch, AudioClip pickup)
    {
        GameObject room = Room("Gallery", parent, Direction.North, Direction.East, Direction.West);
        // The gate stands at (7, 3), beside the east door at (9.5, 3), with its panels at local x
        // -1 and 1.
        var gate = Make("Gate", room.transform, 7, 3).AddComponent<DoorController>();
        gate.Left = Make("Left", gate.transform, -1).transform;
        gate.Right = Make("Right", gate.transform, 1).transform;
        // The torch's fresh UnityEvent gets gate.Open. Host.Clone remaps listeners on cloned
        // objects, so a copy's torch opens the copy's gate.
        Get<UnityEvent>(Collectable(room.transform, "Torch", -5, 4, torch, pickup), "_onItemCollected").AddListener(gate.Open);
        return room;
    }

    private static GameObject Crypt(Transform parent)
    {
        GameObject room = Room("Crypt", parent, Direction.North, Direction.East, Direction.South, Direction.West);
        var ghost = Make("Ghost", room.transform, -5, -4).AddComponent<Ghost>();
        // Host's physics pairs two colliders only when at least one is a trigger and one side has
        // a Rigidbody2D.
        ghost.GetComponent<CircleCollider2D>().isTrigger = true;
        // The sprite child starts at the ghost's origin; Screen reports its local y as the bob.
        Set(ghost, "_sprite", Make("Sprite", ghost.transform).AddComponent<SpriteRenderer>());
        Set(ghost, "_screams", new[] { Clip("scream", 1.5f), Clip("shriek", 1) });
        return room;
    }

    private static Collectable Collectable(Transform room, string name, float x, float y, Item item, AudioClip sound)
    {
        var collectable = Make(name, room, x, y).AddComponent<Collectable>();
        collectable.GetComponent<CircleCollider2D>().radius = 1;
        collectable.PressText = Make("Press", collectable.transform, 0, 1).AddComponent<SpriteRenderer>();
        // Prompts start hidden; Screen lists one only once its renderer is enabled.
        collectable.PressText.enabled = false;
        Set(collectable, "_item", item);
        Set(collectable, "_collectedSfx", sound);
        // Set here so that Gallery can read it back and add the gate's listener.
        Set(collectable, "_onItemCollected", new UnityEvent());
        return collectable;
    }
}
