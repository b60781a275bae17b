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
        System.Threading.ThreadPool.SetMinThreads(32, 32);
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + Port);
        return backend;
    }

    /// <summary>With a phone: a known user whose contract and phone are saved, so the app signs in on start.</summary>
    public App(string folder = null, string phone = null)
    {
        Folder = folder ?? Path.Combine(Path.GetTempPath(), "app-test-" + Guid.NewGuid().ToString("N"));
        Player.Reset(Folder);
        Backend.Md5Answers.Clear();
        Backend.Failing.Clear();
        Backend.AboutPages = 3;
        Backend.Packages.RemoveRange(6, Backend.Packages.Count - 6);
        if (phone != null)
        {
            Known(phone, 0);
            PrefsPort.SetIsPopContract(true);
            PrefsPort.SetAutoLoginPhone(phone);
        }
        Host.BuildStartScene();
        Until(() => SceneManager.Get().Current != null && (phone == null || SceneManager.Get().Current.Scene == SceneBaseEnum.Twopack));
        Player.Run(0.5f);
    }

    public static Backend.User Known(string phone, int guidePage, bool exchange = false)
    {
        var user = new Backend.User { Id = 500 + Backend.Users.Count, Phone = phone, Name = "小明", GuidePage = guidePage, Exchange = exchange };
        return Backend.Users[phone] = user;
    }

    /// <summary>Lets the replies still on their way land in this run before the scene goes.</summary>
    public void Dispose()
    {
        Player.Run(0.3f);
        Player.Reset();
    }

    /// <summary>Runs frames until the condition holds (false after the given seconds).</summary>
    public static bool Until(Func<bool> done, double seconds = 10)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!done())
        {
            if (clock.Elapsed.TotalSeconds > seconds) return false;
            Player.Run(1f / 60);
        }
        return true;
    }

    public static void Click(string path)
    {
        Host.Click(path);
        Player.Run(0.5f);
    }

    public static string Text(string path) { return Host.Find(path).GetComponent<Text>().text; }

    /// <summary>The newest tip's text.</summary>
    public static string Tip() { return Text("TipServer/Text"); }

    public static bool Shows(string path) { return Host.Find(path) != null; }
}
