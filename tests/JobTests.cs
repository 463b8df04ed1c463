/*
 * Integration tests that build a scene with Scenes.Game or Scenes.Demo, drive it with text
 * commands such as "wait", "press" and "hold", and then assert on scene state, often on private
 * fields read by name through Scenes.Get. Play opens the game and closes the opening dialog.
 * Through teleports the player onto one door of the active room and waits out the room change, so
 * chains of Through calls walk a level. The tests read static state through Host,
 * GameManager.Instance and FindObjectOfType, which is why the assembly attribute turns off
 * parallel test runs.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job, played through the example's scene and commands.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Looked up again on every use, so after a room change or restart it finds whichever Player is
    /// active then, or null if there is none.
    /// </summary>
    internal static Player Player => Object.FindObjectOfType<Player>();

    /// <summary>
    /// Reads the private field "_activeRoom" by name, so renaming that field breaks these tests
    /// only when they run, not when they compile.
    /// </summary>
    internal static Room ActiveRoom => Scenes.Get<Room>(GameManager.Instance, "_activeRoom");

    /// <summary>
    /// The name is the AudioManager field that holds the channel, as in "_music", "_ambient" or
    /// "_ambientAddition".
    /// </summary>
    internal static AudioSource Channel(string name) =>
        Scenes.Get<AudioSource>(GameManager.Instance.GetComponent<AudioManager>(), name);

    /// <summary>
    /// The game scene with the opening dialog closed.
    /// </summary>
    internal static Player Play()
    {
        Scenes.Game();
        Commands.Run("wait 0.1");
        // Pressing e here closes the opening dialog and turns player input on, which the first
        // test checks step by step.
        Commands.Run("press e");
        return Player;
    }

    /// <summary>
    /// Puts the player on a door of the active room once its doors are live, then waits for the camera.
    /// </summary>
    internal static void Through(Direction direction)
    {
        Commands.Run("wait 1");
        // The door is picked by its private "_direction" field. GetComponentsInChildren skips
        // objects that are inactive in the hierarchy, so First throws if no such door is live yet.
        // The first wait exists to avoid this. Setting the position directly skips walking.
        Player.transform.position = ActiveRoom.GetComponentsInChildren<Door>()
            .First(door => Scenes.Get<Direction>(door, "_direction") == direction).transform.position;
        Commands.Run("wait 1.1");
    }

    [Fact]
    public void StartReusesTheSceneRoomPlaysDefaultAudioAndHoldsThePlayerUntilE()
    {
        Scenes.Game();
        // Holding d before the dialog is closed must leave x at 0, which shows that input stays
        // off while the opening dialog shows.
        Commands.Run("hold d 0.5");
        var dialog = Object.FindObjectOfType<DialogBox>();
        Assert.Equal(Scenes.OpeningText, dialog.Dialog.text);
        Assert.Equal(0, Player.transform.position.x);
        Assert.Equal("Hall", ActiveRoom.name);
        Assert.Equal("theme", Channel("_music").clip.name);
        Commands.Run("press e");
        Assert.False(dialog.DialogHolder.activeSelf);
        Assert.True(Player.inputEnabled);
    }

    [Fact]
    public void WalkMovesDiagonallyAsFastWithSoundAndAnimatorOnlyWhileInputIsOn()
    {
        Player player = Play();
        Commands.Run("hold wd 1");
        // After one second of w and d together, the distance is about 4 and x equals y. If the two
        // axes were added without normalizing, the same per-axis speed would cover about 1.41
        // times as far.
        Assert.InRange(player.transform.position.magnitude, 3.8f, 4.1f);
        Assert.Equal(player.transform.position.x, player.transform.position.y, 3);
        Assert.True(player.GetComponent<AudioSource>().isPlaying);
        // A short wait after release lets Speed drop to 0. The last facing keeps equal horizontal
        // and vertical parts with vertical above 0.5, and the footstep audio stops.
        Commands.Run("wait 0.1");
        var animator = player.GetComponent<Animator>();
        Assert.Equal(0, animator.GetFloat("Speed"));
        Assert.Equal(animator.GetFloat("LastHorizontal"), animator.GetFloat("LastVertical"), 3);
        Assert.True(animator.GetFloat("LastVertical") > 0.5f);
        Assert.False(player.GetComponent<AudioSource>().isPlaying);
        Vector3 stopped = player.transform.position;
        player.DisableInput();
        // With input disabled, holding a must leave x exactly where the walk stopped.
        Commands.Run("hold a 1");
        Assert.Equal(stopped.x, player.transform.position.x);
    }

    [Fact]
    public void CorrectDoorSpawnsTheNextRoomBesideItWhileTheCameraMovesWithInputOff()
    {
        Player player = Play();
        Room hall = ActiveRoom;
        Commands.Run("wait 1");
        // This path walks from the start to the hall's north door. Halfway through the transition,
        // input is off, the hall's doors are gone and the camera lies between the two rooms, which
        // are 16 apart on y.
        Commands.Run("hold d 0.75");
        Commands.Run("hold w 2");
        Assert.False(player.inputEnabled);
        Assert.Empty(hall.GetComponentsInChildren<Door>());
        Assert.InRange(Camera.main.transform.position.y, 1, 15.9f);
        Commands.Run("wait 1.1");
        // Object's == counts a destroyed room as null, so this passes once the hall has been
        // destroyed.
        Assert.True(hall == null);
        // The clone suffix shows that the gallery was instantiated rather than reused.
        Assert.Equal("Gallery(Clone)", ActiveRoom.name);
        Assert.Equal(16, ActiveRoom.transform.position.y);
        Assert.Equal(16, Camera.main.transform.position.y);
        Assert.True(player.inputEnabled);
    }

    [Fact]
    public void WrongDoorRestartsTheLevelWithDefaultAudioInTheDirectionTaken()
    {
        Play();
        Through(Direction.North);
        Through(Direction.West);
        // The wrong door from the gallery at (0, 16) restarts the level with a new Hall placed one
        // room west, at (-20, 16), in the direction taken.
        Assert.Equal("Hall(Clone)", ActiveRoom.name);
        Assert.Equal(-20, ActiveRoom.transform.position.x);
        Assert.Equal(16, ActiveRoom.transform.position.y);
        Assert.Equal("wind", Channel("_ambient").clip.name);
    }

    [Fact]
    public void FinishingALevelLoadsTheNextLevelsRooms()
    {
        Play();
        Through(Direction.North);
        Through(Direction.East);
        Through(Direction.North);
        // Three right doors finish level 0 and move the private "_currentLevel" counter to 1, and
        // the room reached is a Crypt.
        Assert.Equal(1, Scenes.Get<int>(GameManager.Instance, "_currentLevel"));
        Assert.Equal("Crypt(Clone)", ActiveRoom.name);
        Through(Direction.East);
        Through(Direction.North);
        Assert.Equal("Crypt(Clone)", ActiveRoom.name);
    }

    [Fact]
    public void PickUpShowsThePromptNearAndAddsTheItemOnE()
    {
        Player player = Play();
        var page = Object.FindObjectOfType<Collectable>();
        player.transform.position = page.transform.position;
        // Walking a second away from the page hides the prompt, and walking back for a second
        // shows it again.
        Commands.Run("hold d 1");
        Assert.False(page.PressText.enabled);
        Commands.Run("hold a 1");
        Assert.True(page.PressText.enabled);
        Commands.Run("press e");
        // The e press must add exactly one PageItem, start the "pickup" sound and destroy the
        // page.
        Assert.Single(GameManager.Instance.GetItems<PageItem>());
        Assert.Contains("pickup", Host.SoundsStarted);
        Assert.True(page == null);
    }

    [Fact]
    public void ReadingAPageHoldsThePlayerUntilEAndEWithNoDialogChangesNothing()
    {
        Player player = Play();
        player.transform.position = Object.FindObjectOfType<Collectable>().transform.position;
        Commands.Run("wait 0.1");
        Commands.Run("press e");
        var dialog = Object.FindObjectOfType<DialogBox>();
        Assert.Equal(Scenes.PageText, dialog.Dialog.text);
        Assert.False(player.inputEnabled);
        // The first e closes the page dialog and gives input back. With input disabled and no
        // dialog open, the second e changes neither.
        Commands.Run("press e");
        Assert.True(player.inputEnabled);
        player.DisableInput();
        Commands.Run("press e");
        Assert.False(player.inputEnabled);
        Assert.False(dialog.DialogHolder.activeSelf);
    }

    [Fact]
    public void GhostBobsScreamsChasesWhileInputIsOnAndCatchingDropsALevel()
    {
        Player player = Play();
        Through(Direction.North);
        Through(Direction.East);
        Through(Direction.North);
        Room crypt = ActiveRoom;
        Vector3 place = crypt.transform.position;
        var ghost = Object.FindObjectOfType<Ghost>();
        Transform sprite = Scenes.Get<SpriteRenderer>(ghost, "_sprite").transform;
        // The sprite's local y is sampled so that bobbing shows up as a change after half a
        // second.
        float bob = sprite.localPosition.y;
        Commands.Run("wait 0.5");
        Assert.NotEqual(bob, sprite.localPosition.y);
        Vector3 idle = ghost.transform.position;
        // Placing the player 1.8 to the right with input off must not make the ghost move, but it
        // must make it scream. The clip, pitch and volume vary, so only their allowed sets and
        // ranges are checked.
        player.transform.position = idle + new Vector3(1.8f, 0, 0);
        player.DisableInput();
        Commands.Run("wait 0.5");
        Assert.Equal(idle.x, ghost.transform.position.x);
        var scream = ghost.GetComponent<AudioSource>();
        Assert.Contains(scream.clip.name, new[] { "scream", "shriek" });
        Assert.InRange(scream.pitch, 0.8f, 1.2f);
        Assert.InRange(scream.volume, 0.5f, 0.8f);
        // Once input is back on, a second is enough to be caught. The level drops to 0 and a Hall
        // clone takes the crypt's exact place.
        player.EnableInput();
        Commands.Run("wait 1");
        Assert.Equal(0, Scenes.Get<int>(GameManager.Instance, "_currentLevel"));
        Assert.Equal("Hall(Clone)", ActiveRoom.name);
        Assert.Equal(place, ActiveRoom.transform.position);
        Assert.True(crypt == null);
        Assert.StartsWith("That ghost nearly got me!", Object.FindObjectOfType<DialogBox>().Dialog.text);
    }

    [Fact]
    public void RoomAudioCrossFadesKeepsTheSameClipAddsAmbienceAndSaveRoomFadesItOut()
    {
        Play();
        Through(Direction.North);
        // After entering the north room, music stays at full volume and the ambient channel
        // switches to drips. After 2.5 s an extra ambient layer plays at a volume between 0.5 and
        // 0.9.
        Assert.Equal(1, Channel("_music").volume);
        Assert.Equal("drips", Channel("_ambient").clip.name);
        Commands.Run("wait 2.5");
        Assert.True(Channel("_ambientAddition").isPlaying);
        Assert.InRange(Channel("_ambientAddition").volume, 0.5f, 0.9f);
        Through(Direction.East);
        Commands.Run("wait 1");
        // Exactly one of creak or whisper starts on entering the save room. Both ambient channels
        // then stop while hymn plays at full volume.
        Assert.Single(Host.SoundsStarted, name => name == "creak" || name == "whisper");
        Assert.False(Channel("_ambientAddition").isPlaying);
        Assert.False(Channel("_ambient").isPlaying);
        Assert.Equal("hymn", Channel("_music").clip.name);
        Assert.Equal(1, Channel("_music").volume);
    }

    [Fact]
    public void TorchOpensTheGatePanelsOverTwoSeconds()
    {
        Player player = Play();
        Through(Direction.North);
        player.transform.position = Object.FindObjectOfType<Collectable>().transform.position;
        Commands.Run("wait 0.1");
        Commands.Run("press e");
        var gate = Object.FindObjectOfType<DoorController>();
        // One second after the torch is taken, the left panel is partway between its ends. After
        // two seconds it rests at -3 and the right panel at 2, to three decimals.
        Commands.Run("wait 1");
        Assert.InRange(gate.Left.localPosition.x, -2.99f, -1.01f);
        Commands.Run("wait 1");
        Assert.Equal(-3, gate.Left.localPosition.x, 3);
        Assert.Equal(2, gate.Right.localPosition.x, 3);
        Assert.Single(GameManager.Instance.GetItems<TorchItem>());
    }

    [Fact]
    public void GizmosDrawTheGhostsIdleRadiusRedAndCatchingRadiusGreen()
    {
        Play();
        Through(Direction.North);
        Through(Direction.East);
        Through(Direction.North);
        TextWriter console = Console.Out;
        var output = new StringWriter();
        // Console output is captured only around the gizmos command and is restored before the
        // asserts. The expected text embeds Color's ToString, so it must match that
        // four-component, three-decimal format.
        Console.SetOut(output);
        Commands.Run("gizmos");
        Console.SetOut(console);
        Assert.Contains($"radius 1.50, {Color.red}", output.ToString());
        Assert.Contains($"radius 0.20, {Color.green}", output.ToString());
    }

    [Fact]
    public void DemoHidesTheDescriptionAndShowsEachItemFacingZInALoop()
    {
        Scenes.Demo();
        Commands.Run("wait 0.1");
        var scroll = Object.FindObjectOfType<Demo2AutoScroll>();
        // Skip(1) leaves out the first entry of the private "children" array. Shown lists the
        // names of the active items, joined with commas.
        Transform[] items = Scenes.Get<Transform[]>(scroll, "children").Skip(1).ToArray();
        string Shown() => string.Join(",", items.Where(item => item.gameObject.activeSelf).Select(item => item.name));
        Assert.False(scroll.sceneDescription.activeSelf);
        Assert.Equal(60, Camera.main.fieldOfView);
        Assert.Equal("Glow", Shown());
        // A forward z of 1 means the first item faces +Z.
        Assert.Equal(1, items[0].forward.z, 3);
        Commands.Run("wait 2");
        // After 2 s the next item shows, and 6 s later Glow shows again, so the items cycle.
        Assert.Equal("Outline", Shown());
        Commands.Run("wait 6");
        Assert.Equal("Glow", Shown());
        // The shader global must track unscaled time divided by 20.
        Assert.Equal(Time.unscaledTime / 20, Shader.GetGlobalFloat("globalUnscaledTime"), 3);
    }
}
