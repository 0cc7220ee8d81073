using System;
using System.IO;
using System.Linq;
using Example;
using TMPro;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the example's scene anew over an empty PlayerPrefs store, and plays it with the
/// example's own commands.
/// </summary>
public abstract class GameTest
{
    protected GameTest() {
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "game-tests-playerprefs.txt");
        File.Delete(PlayerPrefs.FilePath);
        Restart();
    }

    protected static Storage Store {
        get { return Storage.Instance; }
    }

    protected static void Restart() {
        Engine.Reset();
        Scene.Build();
    }

    protected static void Run(params string[] lines) {
        foreach (var line in lines) Program.Run(line);
    }

    protected static GameObject Find(string name) {
        return GameObject.Find(name);
    }

    protected static string SpriteOf(string name) {
        return Find(name).GetComponent<SpriteRenderer>().sprite.name;
    }

    protected static string TextOf(string name) {
        return Find(name).GetComponent<TextMeshPro>().text;
    }

    protected static int Plays(string name) {
        return Find(name).GetComponent<AudioSource>().plays;
    }

    protected static GameObject[] Tagged(string tag) {
        return GameObject.FindGameObjectsWithTag(tag);
    }

    protected static string Output(Action act) {
        var old = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try {
            act();
        } finally {
            Console.SetOut(old);
        }
        return output.ToString();
    }

    /// <summary>
    /// Runs frames until the condition holds; false when it does not within the time.
    /// </summary>
    protected static bool WaitFor(Func<bool> condition, float seconds) {
        for (float t = 0; t <= seconds; t += Program.Frame) {
            if (condition()) return true;
            Engine.Step(Program.Frame);
        }
        return condition();
    }

    /// <summary>
    /// Starts a run with the player held still high above every hazard.
    /// </summary>
    protected static GameObject PlayParked() {
        Run("tap btnPlay");
        return Park();
    }

    protected static GameObject Park() {
        var player = Find("player");
        player.GetComponent<Rigidbody2D>().gravityScale = 0;
        player.transform.position = new Vector3(0, 5, 0);
        return player;
    }

    /// <summary>
    /// Starts a run on the ground with the falling objects set aside, where they cannot reach the
    /// player.
    /// </summary>
    protected static GameObject PlayOnGround() {
        Run("tap btnPlay");
        foreach (var o in Tagged("PoolObject")) o.transform.position += new Vector3(10, 0, 0);
        Run("wait 0.2");
        return Find("player");
    }

    /// <summary>
    /// Puts a waiting falling object on the player and waits for game over.
    /// </summary>
    protected static void Die() {
        var o = Tagged("PoolObject").First(x => x.GetComponent<Rigidbody2D>().gravityScale == 0);
        o.transform.position = Find("player").transform.position;
        Run("wait 0.5");
    }

    /// <summary>
    /// Presses and releases Space, and gives how high the player rose.
    /// </summary>
    protected static float JumpRise(GameObject player) {
        float start = player.transform.position.y, top = start;
        Run("key Space down");
        WaitFor(() => (top = Math.Max(top, player.transform.position.y)) > player.transform.position.y + 0.01f, 1);
        Run("key Space up");
        return top - start;
    }
}
