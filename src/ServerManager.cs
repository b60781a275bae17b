using System;
using System.Net;
using System.Text;
using System.Threading;
using LitJson;
using UnityEngine;

/// <summary>
/// HTTP to the app's server: base + ServerUrl path + the tos_default parameters. Sync calls return the
/// parsed envelope, or null when the request fails; async ones hand the raw reply to their callback on
/// the main thread (through ServerRunner), and nothing when the request fails.
/// </summary>
public class ServerManager
{
    const string mBaseUrl = "http://api.example";

    static ServerManager instance = null;

    public static ServerManager Instance
    {
        get
        {
            if (null == instance)
            {
                instance = new ServerManager();
            }
            return instance;
        }
    }

    public toc_default<T> Get<T>(string url, tos_default tos = null)
    {
        return Parse<T>(Request("GET", Address(url, tos), null));
    }

    public toc_default<T> Post<T>(string url, tos_default tos)
    {
        return Parse<T>(Request("POST", Address(url, tos), string.Empty));
    }

    public toc_default<T> PostObject<T>(string url, object obj)
    {
        return PostObject<T>(url, null, obj);
    }

    /// <summary>
    /// Posts obj as JSON.
    /// </summary>
    public toc_default<T> PostObject<T>(string url, tos_default tos, object obj)
    {
        return Parse<T>(Request("POST", Address(url, tos), JsonMapper.ToJson(obj)));
    }

    public void GetAsync(string url, tos_default tos, Action<string> callback)
    {
        RunAsync(url, "GET", Address(url, tos), null, callback);
    }

    public void PostAsync(string url, tos_default tos, Action<string> callback)
    {
        RunAsync(url, "POST", Address(url, tos), string.Empty, callback);
    }

    public void PostObjectAsync(string url, object obj, Action<string> callback)
    {
        RunAsync(url, "POST", Address(url, null), JsonMapper.ToJson(obj), callback);
    }

    public void PostObjectAsync<T>(string url, T obj, Action<string> callback)
    {
        PostObjectAsync(url, (object)obj, callback);
    }

    public void Delete(string url, Action<string> callback)
    {
        RunAsync(url, "DELETE", Address(url, null), string.Empty, callback);
    }

    static string Address(string url, tos_default tos)
    {
        string address = mBaseUrl + url + (null == tos ? string.Empty : tos.ToString());
        if (Global.instance.mIsDebugURL)
        {
            Debug.Log(address);
        }
        return address;
    }

    static toc_default<T> Parse<T>(string reply)
    {
        return null == reply ? null : JsonManager.Json2Object<toc_default<T>>(reply);
    }

    /// <summary>
    /// The reply text, or null when the request fails. A null body makes a GET; a non-empty one is sent as JSON.
    /// </summary>
    static string Request(string method, string address, string body)
    {
        try
        {
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                if (!string.IsNullOrEmpty(body))
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                }
                return null == body ? client.DownloadString(address) : client.UploadString(address, method, body);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(method + " " + address + "\n" + e.Message);
            return null;
        }
    }

    /// <summary>
    /// Runs the request on a worker thread and queues the reply for the main thread under url. Starts
    /// ServerRunner first when there is none.
    /// </summary>
    static void RunAsync(string url, string method, string address, string body, Action<string> callback)
    {
        if (null == ServerRunner.Current)
        {
            GameObject runner = new GameObject("ServerRunner");
            runner.AddComponent<ServerRunner>();
            UnityEngine.Object.DontDestroyOnLoad(runner);
        }
        ThreadPool.QueueUserWorkItem(state =>
        {
            ServerRunner.QueueOnMainThread(url, new UnityServerCallback(callback, Request(method, address, body)));
        });
    }
}
