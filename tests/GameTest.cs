using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from the host's reset, with its own save folder, a fixed seed and the
/// example's build list, and fails on any exception the game logs.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string SaveFolder;

    protected GameTest()
    {
        Host.Output = null;
        Host.Reset();
        SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Restart();
    }

    /// <summary>
    /// A fresh start of the program on the same save folder.
    /// </summary>
    protected void Restart()
    {
        Host.Reset();
        Host.SaveFolder = SaveFolder;
        Host.Seed(7);
        Scenes.Register();
    }

    public virtual void Dispose()
    {
        Directory.Delete(SaveFolder, true);
    }

    protected static void Load(string scene) => Host.LoadScene(scene);

    /// <summary>
    /// Writes the map's choice, as a star-map button does, and plays Build1_Puppet until the
    /// level is generated.
    /// </summary>
    protected void StartLevel(int size = 0, int reward = 0)
    {
        File.WriteAllText(SavePath("MapData.json"), "{\"mapSize\":" + size + ",\"mapBiome\":2,\"mapReward\":" + reward + ",\"mapFilth\":1,\"mapDensity\":2}");
        Load("Build1_Puppet");
        for (int i = 0; i < 1200 && !(Find<GeneratorV2>() is GeneratorV2 g && g.GenerationDone); i++)
        {
            Host.Frame();
        }
        Assert.True(Find<GeneratorV2>().GenerationDone);
    }

    protected static string ActiveScene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    protected static void Wait(float seconds) => Host.Wait(seconds);

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    protected static bool Logged(string text) => Host.Log.Any(l => l.Contains(text));

    protected static void NoErrors() => Assert.DoesNotContain(Host.Log, l => l.Contains("Exception:") || l.Contains("Error:"));

    protected string SavePath(string file) => Path.Combine(SaveFolder, file);
}
