// Stand-in for Unity's WWW and UnityWebRequest: real HTTP through WebClient on a thread of its own (Mono's
// WebClient follows http_proxy), done when the reply is in; a coroutine that yields one waits for it.
using System;
using System.Net;
using System.Threading;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        volatile bool done;

        public WWW(string url) : this(url, null) { }

        /// <summary>Calls done on the download's thread once the reply is in.</summary>
        internal WWW(string url, Action<WWW> done)
        {
            this.url = url;
            new Thread(() =>
            {
                try
                {
                    bytes = new WebClient().DownloadData(url);
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                this.done = true;
                if (done != null) done(this);
            }) { IsBackground = true }.Start();
        }

        public string url { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1 : 0; } }
        public override bool keepWaiting { get { return !done; } }

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                if (bytes != null) t.LoadImage(bytes);
                return t;
            }
        }

        /// <summary>Lets go of the downloaded bytes; textures already read stay.</summary>
        public void Dispose() { bytes = null; }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        string url;
        public DownloadHandler downloadHandler { get; private set; }

        public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest { url = uri, downloadHandler = new DownloadHandler() }; }

        public AsyncOperation Send()
        {
            var op = new AsyncOperation();
            new WWW(url, www =>
            {
                downloadHandler.data = www.bytes;
                op.isDone = true;
            });
            return op;
        }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
    }
}
