using System;
using System.IO;
using System.Net;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh run of the app for one test: its own persistent folder, the backend stand-in in this process
/// (reached through the proxy setting, as http_proxy does for the example), the start scene, one second of frames.
/// </summary>
public class App : IDisposable
{
    const int Port = 5099;
    public static readonly Backend Backend = StartBackend();

    static Backend StartBackend()
    {
        var backend = new Backend();
        backend.Start(Port);
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + Port);
        return backend;
    }

    public App()
    {
        Player.Reset(Path.Combine(Path.GetTempPath(), "app-test-" + Guid.NewGuid().ToString("N")));
        Host.BuildStartScene();
        Player.Run(1);
    }

    public void Dispose()
    {
        Player.Reset();
    }
}
