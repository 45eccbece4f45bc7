using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives host/'s scenes through the stand-in's input and frame loop, as a player would.
static class Game
{
    static StringWriter _output;

    public static void Menu()
    {
        Engine.Reset();
        Console.SetOut(_output = new StringWriter());
        Scenes.Register();
        Engine.Load("Start");
    }

    // Starts a run from the menu and returns 1F's player.
    public static Player Floor()
    {
        Menu();
        Program.Run("call Starter.StartGame");
        Engine.Run(0.6f);
        return Player.Instance;
    }

    public static string Output => _output.ToString();
    public static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    public static Enemy Enemy(string name) => Engine.All<Enemy>().First(e => e.gameObject.name == name);
    public static void Mouse(float x, float z) => Input.mousePosition = new Vector3(x, z);
    public static float Round(float f) => MathF.Round(f, 2);

    public static void Hold(string button, float seconds)
    {
        Input.SetButton(button, true);
        Engine.Run(seconds);
        Input.SetButton(button, false);
    }

    // Plays until the condition holds, for a few seconds at most.
    public static bool Until(Func<bool> done, float seconds = 15f)
    {
        for (int i = 0; i < seconds * 60f && !done(); i++)
            Engine.Step();
        return done();
    }

    // Throws a grenade ahead and to the right, where the roaming enemy walks, and waits until it is lured.
    public static Enemy Lure(Action thrown = null)
    {
        var enemy = Enemy("EnemyRandom");
        Mouse(3f, 3f);
        Hold("Fire2", 0.05f);
        thrown?.Invoke();
        Assert.True(Until(() => enemy.Vulnerable, 5f));
        return enemy;
    }
}
