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

    protected static string ActiveScene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    protected static void Wait(float seconds) => Host.Wait(seconds);

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    protected static bool Logged(string text) => Host.Log.Any(l => l.Contains(text));

    protected static void NoErrors() => Assert.DoesNotContain(Host.Log, l => l.Contains("Exception:") || l.Contains("Error:"));

    protected string SavePath(string file) => Path.Combine(SaveFolder, file);
}
