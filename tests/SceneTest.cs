using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Opens the example's scenes on saved data of the test's own, never the player's.
public abstract class SceneTest : IDisposable
{
    protected SceneTest()
    {
        // A new file for each test, so no saved data carries over from one test to the next.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "TrafficRacerTest" + Guid.NewGuid() + ".txt");
        Scenes.Register();
        // Static settings that an earlier test may have changed are put back here.
        Time.timeScale = 1;
        AudioListener.volume = 1;
        Input.axes.Clear();
    }

    public void Dispose()
    {
        File.Delete(PlayerPrefs.path);
        AppStore.paid.Clear();
    }

    protected static void Open(string scene)
    {
        Engine.Load(Engine.Levels.FindIndex(l => l.Key == scene));
        Engine.Frame(1 / 60f);
    }

    protected static T Find<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();

    protected static void Click(string handler)
    {
        Assert.True(Scenes.Click(handler));
        Engine.Frame(1 / 60f);
    }

    // What the game prints while the action runs: addresses opened, logs.
    protected static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            // Restored even if the action throws, so later tests don't print into this writer.
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
