using System;
using System.IO;
using System.Net;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A run of the app for one test: its own persistent folder (or a former run's, for a next start), the backend
/// stand-in in this process (reached through the proxy setting, as http_proxy does for the example), the start
/// scene, and frames until the Login scene has started.
/// </summary>
public class App : IDisposable
{
    const int Port = 5099;
    public static readonly Backend Backend = StartBackend();
    public readonly string Folder;

    static Backend StartBackend()
    {
        var backend = new Backend();
        backend.Start(Port);
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + Port);
        return backend;
    }

    public App(string folder = null)
    {
        Folder = folder ?? Path.Combine(Path.GetTempPath(), "app-test-" + Guid.NewGuid().ToString("N"));
        Player.Reset(Folder);
        Host.BuildStartScene();
        Until(() => SceneManager.Get().Curent != null);
        Player.Run(0.5f);
    }

    /// <summary>Lets the replies still on their way land in this run before the scene goes.</summary>
    public void Dispose()
    {
        Player.Run(0.3f);
        Player.Reset();
    }

    /// <summary>Runs frames until the condition holds (false after ten seconds of game time).</summary>
    public static bool Until(Func<bool> done, float seconds = 10)
    {
        for (float t = 0; t < seconds; t += 1f / 60)
        {
            if (done()) return true;
            Player.Run(1f / 60);
        }
        return done();
    }

    public static void Click(string path)
    {
        Host.Click(path);
        Player.Run(0.5f);
    }

    public static string Text(string path) { return Host.Find(path).GetComponent<Text>().text; }

    /// <summary>The newest tip's text.</summary>
    public static string Tip() { return Text("TipServer/Text"); }

    public static bool Shows(string name) { return GameObject.Find(name) != null; }
}
