/*
 * Turns one typed line into host actions, then renders the scene as text. Run picks the verb by
 * its first word and its word count, Seconds checks the time argument, and Hold presses every key
 * of a word together, runs frames for the time given, then releases them. Screen reports the
 * sprite-shader demo when a Demo2AutoScroll exists and the game state otherwise, reading private
 * fields through Scenes.Get. It empties Host.SoundsStarted, so each sound start is listed on one
 * screen only.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The typed commands, one a line, and the screen as it would show after each.
/// </summary>
public static class Commands
{
    public const string Usage = "commands: hold <keys> <seconds> (hold wd 1.5), press <key>, wait <seconds>, gizmos";

    /// <summary>
    /// Runs one command; false when the line is none.
    /// </summary>
    public static bool Run(string line)
    {
        // Empty entries are dropped, so extra spaces are harmless; a blank line gives no words,
        // the switch sees "", and the default case returns false.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.Length > 0 ? words[0] : "")
        {
            case "gizmos" when words.Length == 1:
                Host.DrawGizmos();
                return true;
            // A press is a hold of one frame step: the key goes down, one 0.02 s frame raises its
            // bound actions, and then the key is released.
            case "press" when words.Length == 2:
                return Hold(words[1], Host.FrameStep);
            // If Seconds fails, as for "wait x" or "wait -1", this case does not match and the
            // line falls to the default case.
            case "wait" when words.Length == 2 && Seconds(words[1], out float wait):
                Host.Run(wait);
                return true;
            case "hold" when words.Length == 3 && Seconds(words[2], out float hold):
                return Hold(words[1], hold);
            default:
                return false;
        }
    }

    private static bool Seconds(string word, out float seconds)
    {
        // Invariant culture makes "1.5" parse the same under every machine locale; the >= 0 test
        // rejects negatives and NaN.
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0;
    }

    private static bool Hold(string keys, float seconds)
    {
        // Each character is one key, lowercased to match the bindings: "WD" gives "<Keyboard>/w"
        // and "<Keyboard>/d", held together for a diagonal.
        string[] paths = keys.ToLowerInvariant().Select(key => "<Keyboard>/" + key).ToArray();
        Array.ForEach(paths, Host.Press);
        Host.Run(seconds);
        Array.ForEach(paths, Host.Release);
        return true;
    }

    public static string Screen()
    {
        var screen = new StringBuilder($"--- {Time.time:F2} s\n");
        // Only the demo scene has this component, and the early return keeps the game-only lookups
        // below from running there.
        var demo = Object.FindObjectOfType<Demo2AutoScroll>();
        if (demo != null)
        {
            Transform[] items = Scenes.Get<Transform[]>(demo, "children").Where(t => t != demo.transform).ToArray();
            screen.AppendLine($"shown: {string.Join(", ", items.Where(t => t.gameObject.activeSelf).Select(t => t.name))}; " +
                $"description {(demo.sceneDescription.activeSelf ? "shown" : "hidden")}; camera field of view {Camera.main.fieldOfView}");
            screen.AppendLine("forward: " + string.Join(", ", items.Select(t => $"{t.name} {t.forward}")));
            screen.AppendLine($"globalUnscaledTime {Shader.GetGlobalFloat("globalUnscaledTime"):F3}");
            return screen.ToString();
        }

        var player = Object.FindObjectOfType<Player>();
        var animator = player.GetComponent<Animator>();
        screen.AppendLine($"player at {player.transform.position}, input {(player.inputEnabled ? "on" : "off")}, " +
            $"walking sound {Channel(player.GetComponent<AudioSource>())}");
        screen.AppendLine($"animator: horizontal {animator.GetFloat("Horizontal"):F2}, vertical {animator.GetFloat("Vertical"):F2}, " +
            $"speed {animator.GetFloat("Speed"):F2}, last facing ({animator.GetFloat("LastHorizontal"):F2}, {animator.GetFloat("LastVertical"):F2})");
        var room = Scenes.Get<Room>(GameManager.Instance, "_activeRoom");
        screen.AppendLine($"room {room.name} at {room.transform.position}, camera at {Camera.main.transform.position}");
        var dialog = Object.FindObjectOfType<DialogBox>();
        if (dialog.DialogHolder.activeSelf)
        {
            screen.AppendLine("dialog: " + dialog.Dialog.text.Replace("\n", " "));
        }

        foreach (Interactable prompt in room.GetComponentsInChildren<Interactable>().Where(i => i.PressText.enabled))
        {
            screen.AppendLine($"\"press\" shown at {prompt.name}");
        }

        screen.AppendLine($"inventory: {GameManager.Instance.GetItems<PageItem>().Count} page(s), " +
            $"{GameManager.Instance.GetItems<TorchItem>().Count} torch(es)");
        var audio = GameManager.Instance.GetComponent<AudioManager>();
        screen.AppendLine($"audio: music {Channel(Scenes.Get<AudioSource>(audio, "_music"))}, " +
            $"ambient {Channel(Scenes.Get<AudioSource>(audio, "_ambient"))}, " +
            $"addition {Channel(Scenes.Get<AudioSource>(audio, "_ambientAddition"))}");
        if (Host.SoundsStarted.Count > 0)
        {
            screen.AppendLine("sounds started: " + string.Join(", ", Host.SoundsStarted));
            Host.SoundsStarted.Clear();
        }

        var ghost = Object.FindObjectOfType<Ghost>();
        if (ghost != null)
        {
            // A non-null _target is reported as chasing.
            screen.AppendLine($"ghost at {ghost.transform.position}, {(Scenes.Get<Transform>(ghost, "_target") != null ? "chasing" : "idle")}, " +
                $"sprite bob {Scenes.Get<SpriteRenderer>(ghost, "_sprite").transform.localPosition.y:F2}");
        }

        var gate = Object.FindObjectOfType<DoorController>();
        if (gate != null)
        {
            screen.AppendLine($"gate panels: left x {gate.Left.localPosition.x:F2}, right x {gate.Right.localPosition.x:F2}");
        }

        return screen.ToString();
    }

    private static string Channel(AudioSource source)
    {
        // Expects a non-null source. A stopped source, or one whose clip has run out, prints
        // "silent"; otherwise the line reads, for example, "theme at volume 1.00".
        return source.isPlaying ? $"{source.clip.name} at volume {source.volume:F2}" : "silent";
    }
}
