using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>Runs the start as a player would: scene 0, then input lines.</summary>
static class Play
{
    public static Level Level()
    {
        UnityEngine.Random.InitState(1);
        Game.Start();
        Game.Run("click");
        return Scenes.level;
    }

    public static void Lines(params string[] lines) => Array.ForEach(lines, Game.Run);

    /// <summary>Runs the lines and returns what they printed.</summary>
    public static string Output(params string[] lines)
    {
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { Lines(lines); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    public static int Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;

    public static int Lit(Level level) => level.display.gameObject.GetComponentsInChildren<MeshFilter>().Length;
}
