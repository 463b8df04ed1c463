/*
 * xUnit tests that pin down edge-case rules of the game code: room placement arithmetic, the door
 * delay, exact-type item lookup, death at level zero, repeated or null audio requests, and how
 * interaction results are handled. Most tests start a session with Play, then drive time and input
 * through Commands.Run and read private fields by name with Scenes.Get.
 */
using System;
using UnityEngine;
using Xunit;
using static JobTests;

/// <summary>
/// The rules and branches the jobs rest on.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// An empty subclass of PageItem, used to show that item lookup does not match base types.
    /// </summary>
    private class OldPage : PageItem
    {
    }

    /// <summary>
    /// A stub interactable whose return value is set through Result and which counts its calls in
    /// Uses.
    /// </summary>
    private class Lever : Interactable
    {
        public bool Result;
        public int Uses;

        public override bool Interact()
        {
            Uses++;
            return Result;
        }
    }

    [Fact]
    public void NextRoomPositionStepsTwentyAcrossOrSixteenUpTimesScaleAndRejectsOtherDirections()
    {
        Host.Clear();
        var room = new GameObject("Room").AddComponent<Room>();
        room.transform.position = new Vector3(1, 2, 0);
        room.transform.localScale = new Vector3(2, 3, 1);
        // The step is 16 up or 20 across, multiplied by the matching scale axis: North gives 2 +
        // 16*3 = 50, East gives 1 + 20*2 = 41, South gives 2 - 48 = -46, and West gives 1 - 40 =
        // -39.
        Assert.Equal("(1.00, 50.00)", room.CalcNextRoomPosition(Direction.North).ToString());
        Assert.Equal("(41.00, 2.00)", room.CalcNextRoomPosition(Direction.East).ToString());
        Assert.Equal("(1.00, -46.00)", room.CalcNextRoomPosition(Direction.South).ToString());
        Assert.Equal("(-39.00, 2.00)", room.CalcNextRoomPosition(Direction.West).ToString());
        // Any value outside the four named directions must throw.
        Assert.Throws<ArgumentOutOfRangeException>(() => room.CalcNextRoomPosition((Direction)4));
    }

    [Fact]
    public void DoorIgnoresThePlayerUntilItsRoomsDelayHasPassed()
    {
        Player player = Play();
        player.transform.position = new Vector3(3, 7.5f, 0);
        // Input is still enabled after 0.5 seconds but disabled after 1.5 seconds in total.
        Commands.Run("wait 0.5");
        Assert.True(player.inputEnabled);
        Commands.Run("wait 1");
        Assert.False(player.inputEnabled);
    }

    [Fact]
    public void GetItemsMatchesTheExactTypeOnly()
    {
        Play();
        GameManager.Instance.AddItem(ScriptableObject.CreateInstance<OldPage>());
        GameManager.Instance.AddItem(ScriptableObject.CreateInstance<TorchItem>());
        // OldPage derives from PageItem, yet a PageItem query finds nothing.
        Assert.Empty(GameManager.Instance.GetItems<PageItem>());
        Assert.Single(GameManager.Instance.GetItems<OldPage>());
    }

    [Fact]
    public void KillAtLevelZeroStaysAtLevelZero()
    {
        Player player = Play();
        GameManager.Instance.KillPlayer(player);
        Commands.Run("wait 0.1");
        // Dying at level 0 leaves the level at 0 and the Hall as the active room.
        Assert.Equal(0, Scenes.Get<int>(GameManager.Instance, "_currentLevel"));
        Assert.Equal("Hall(Clone)", ActiveRoom.name);
        Assert.False(player.inputEnabled);
    }

    [Fact]
    public void AudioManagerIgnoresTheAudioItHoldsAndANullRequest()
    {
        Play();
        Through(Direction.North);
        var audio = GameManager.Instance.GetComponent<AudioManager>();
        // The handle is captured first, so Assert.Same can show that neither call restarted the
        // ambient coroutine.
        var additions = Scenes.Get<Coroutine>(audio, "_randomAmbientAdditionsCoroutine");
        audio.PlayRoomAudio(Scenes.Get<RoomAudioData>(audio, "_currentRoomAudio"));
        audio.PlayRoomAudio(null);
        Assert.Same(additions, Scenes.Get<Coroutine>(audio, "_randomAmbientAdditionsCoroutine"));
    }

    [Fact]
    public void PlayerDropsAnInteractableThatReturnsTrueAndKeepsOneThatReturnsFalse()
    {
        Play();
        Lever Lever(bool result)
        {
            var obj = new GameObject("Lever");
            obj.AddComponent<CircleCollider2D>().isTrigger = true;
            var lever = obj.AddComponent<Lever>();
            lever.PressText = obj.AddComponent<SpriteRenderer>();
            lever.Result = result;
            return lever;
        }

        Lever once = Lever(true), again = Lever(false);
        Commands.Run("wait 0.1");
        Commands.Run("press e");
        Commands.Run("press e");
        // After two presses, the lever that returns true has one use and the lever that returns
        // false has two, so only the false one stays held.
        Assert.Equal(1, once.Uses);
        Assert.Equal(2, again.Uses);
    }
}
