/*
 * Drives the game from standard input: Main builds scene 0 through Start, then passes each line to
 * Run until input ends. Run splits a line into words, parses its numbers and the named hand, then
 * does one of three things: runs frames for wait, prints a status line for state, or applies the
 * command through the input hooks and runs one frame. Commands reach the current scene's objects
 * through the static Scenes fields, so player commands work only while a Level is loaded. A
 * malformed or unknown line prints a message and advances no frame.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: builds scene 0, then runs one command an input line until standard input ends.
/// </summary>
public static class Game
{
    const string Usage = "usage: wait S | move X Y | look X Y | mouse X Y | interact left|right | use left|right"
        + " | release left|right | key F1|F3|F4|F5 | click | volume master|ambience|sfx V | state";

    static readonly string[] PlayerCommands = { "move", "look", "interact", "use", "release" };

    /// <summary>
    /// Refuses index 0 so the command word never counts as a number: a lone "wait" has its last
    /// word at index 0 and fails.
    /// </summary>
    static bool Number(string[] w, int i, out float value)
    {
        value = 0;
        return i > 0 && float.TryParse(w[i], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null) Run(line);
    }

    public static void Start()
    {
        Scenes.Register();
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        SceneManager.LoadScene(0);
        // LoadScene only marks scene 0 as pending, and it is applied at the end of a frame, so
        // this step is what builds the menu.
        Engine.Step();
    }

    /// <summary>Runs one input line: wait runs its frames, state prints, any other command is
    /// applied and then one frame runs.</summary>
    public static void Run(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        var level = Scenes.level;
        // b is always the last word, and a is the middle word of a three-word line: for "move 0
        // 1", a = 0 and b = 1, and both must parse. Volume's middle word is a channel name, so it
        // is not parsed.
        bool numbers = Number(w, w.Length - 1, out float b);
        float a = 0;
        if (w.Length == 3 && w[0] != "volume") numbers &= Number(w, 1, out a);
        // A hand comes only from a two-word line naming left or right while a Level is loaded;
        // otherwise hand is null, which sends interact, use and release to default.
        Hand hand = w.Length == 2 && level != null ? w[1] == "left" ? level.left : w[1] == "right" ? level.right : null : null;
        switch (w[0])
        {
            case "wait" when w.Length == 2 && numbers:
                // Sixty frames per second of waiting: "wait 0.5" runs 30 steps, and a zero or
                // negative time runs none.
                for (int i = 0; i < Math.Round(b * 60); i++) Engine.Step();
                return;
            case "state" when w.Length == 1:
                Console.WriteLine(State());
                return;
            case "look" when w.Length == 3 && numbers && level != null:
                level.movement.aimingInput.Set(new Vector2(a, b));
                Engine.Step();
                // Aim is cleared after its one frame, so look is a single nudge, while a move
                // value stays set until the next move.
                level.movement.aimingInput.Set(Vector2.zero);
                return;
            case "move" when w.Length == 3 && numbers && level != null:
                level.movement.movementInput.Set(new Vector2(a, b));
                break;
            case "mouse" when w.Length == 3 && numbers:
                Input.mousePosition = new Vector3(a, b, 0);
                break;
            case "interact" when hand != null:
                // Press and release both come before the frame runs, giving a tap; use only
                // presses, and the hold lasts until release.
                hand.interactInput.Press();
                hand.interactInput.Release();
                break;
            case "use" when hand != null:
                hand.useInput.Press();
                break;
            case "release" when hand != null:
                hand.useInput.Release();
                break;
            case "key" when w.Length == 2 && w[1] != "F2" && Enum.TryParse(w[1], out KeyCode key):
                Input.PressKey(key);
                break;
            case "click" when w.Length == 1 && Scenes.button != null:
                // One frame loads the scene, the next starts it.
                Scenes.button();
                Engine.Step();
                break;
            case "volume" when w.Length == 3 && numbers && Scenes.audioManager != null:
                var audio = Scenes.audioManager;
                // The cast gives the switch expression a natural tuple type, so the later method
                // groups can convert to it.
                var (set, mixer) = w[1] switch
                {
                    "master" => ((Action<float>)audio.SetMasterVolume, audio.MasterMixer),
                    "ambience" => (audio.SetAmbienceVolume, audio.Ambience),
                    "sfx" => (audio.SetSfwVolume, audio.SoundEffects),
                    _ => (null, null),
                };
                if (set == null) goto default;
                set(b);
                mixer.GetFloat(AudioManager.VOLUME_PARAMETER_NAME, out float db);
                Console.WriteLine($"{mixer.name} volume: {db:F1} dB");
                break;
            default:
                // Returns without a frame; player commands get the specific message when no Level
                // is loaded.
                Console.WriteLine(level == null && Array.IndexOf(PlayerCommands, w[0]) >= 0 ? "no player in this scene" : Usage);
                return;
        }
        Engine.Step();
    }

    /// <summary>One line: scene, player position and yaw, filter integrity, each hand's item, the
    /// enemy's state and position, cursor lock.</summary>
    static string State()
    {
        var s = $"scene {SceneManager.GetActiveScene().buildIndex}";
        var level = Scenes.level;
        // The enemy part is left out when level.enemy converts to false.
        if (level != null)
            s += $" | player {level.player.transform.position} yaw {level.player.transform.eulerAngles.y:F0}"
                + $" | filter {level.filter.CurrentIntegrity:0.##} | left {HandText(level.left)} | right {HandText(level.right)}"
                + (level.enemy ? $" | enemy {level.enemy.CurrentState} {level.enemy.transform.position}" : "");
        return s + $" | cursor {Cursor.lockState}";
    }

    static string HandText(Hand hand)
    {
        // The first WorldItem under the hand; its name is added only if one is found.
        var item = hand.GetComponentInChildren<WorldItem>();
        return hand.handState + (item ? " " + item.name : "");
    }
}
