/*
 * Base class for scene tests: each instance gets its own temporary data folder, resets the static
 * engine, sets the preferences to known values, captures console output and loads the scene.
 * Dispose unloads the engine and restores the console. Parallel runs are turned off because the
 * engine and Console are shared by the whole process.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the Player's own scene from a fresh data folder; the engine is one static world.
public abstract class SceneTest : IDisposable
{
    protected readonly string data = Directory.CreateTempSubdirectory("drink").FullName;
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter output = new StringWriter();

    protected SceneTest()
    {
        // Set before Load, so the scene reads and writes this test's folder.
        Environment.SetEnvironmentVariable("DRINK_DATA", data);
        Engine.Unload();
        // Camera off first, since the light can only stay on while the camera is off.
        Preferences.cameraEnabled.Value = false;
        Preferences.soundEnabled.Value = Preferences.vibrationEnabled.Value = Preferences.lightEnabled.Value = true;
        Console.SetOut(output);
        Load();
    }

    /// <summary>
    /// One frame after loading lets the scene's start-up code run.
    /// </summary>
    protected static void Load() { Scene.Load(); Engine.Frame(); }
    protected static void Restart() { Engine.Unload(); Load(); }
    protected static GameObject N(string name) => GameObject.Find(name);
    protected static T C<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
    protected static void Tap(string name, float seconds = 0)
    {
        // Fails with the object's name if the tap reached nothing; seconds lets screen transitions
        // finish.
        Assert.True(Engine.Tap(N(name)), name);
        Engine.Frame();
        Engine.Run(seconds);
    }
    protected static Game Game => Game.instance;
    protected static int Coins => Game.COIN.Value;

    public void Dispose()
    {
        Engine.Unload();
        Console.SetOut(console);
    }
}
