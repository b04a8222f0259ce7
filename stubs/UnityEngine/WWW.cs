// Stand-in for Unity's WWW: http(s) to this machine's loopback through HttpClient, file: from disk.
// The game's server host levels.example is answered by EngineSettings.Server: an http://127.0.0.1:PORT
// base gets the same path and query; a folder gets the path read as a file under it (query ignored).
// Reads from disk finish at once; http requests run on a background task and set isDone when answered.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW
    {
        const string ServerHost = "levels.example";
        static readonly HttpClient client = new HttpClient();

        volatile bool done;
        byte[] data;
        string failure;
        AssetBundle bundle;

        public WWW(string url)
        {
            this.url = url;
            try
            {
                Uri uri = new Uri(url);
                if (!EngineSettings.Online && !uri.IsFile)
                    Finish(null, "Could not resolve host: " + uri.Host + " (offline)");
                else if (uri.IsFile)
                    ReadFile(uri.LocalPath);
                else if (uri.Host == ServerHost)
                {
                    string server = EngineSettings.Server;
                    if (server.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || server.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                        Request(new Uri(server.TrimEnd('/') + uri.PathAndQuery));
                    else
                        ReadFile(Path.Combine(server, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/')));
                }
                else
                    Request(uri);
            }
            catch (UriFormatException e)
            {
                Finish(null, e.Message);
            }
        }

        public string url { get; private set; }
        // The engine's coroutine runner waits on this when a WWW is yielded.
        public bool isDone => done;
        public string error => failure;
        public string text => data == null ? "" : System.Text.Encoding.UTF8.GetString(data);

        public AssetBundle assetBundle
        {
            get
            {
                if (bundle is null && data != null && failure == null)
                    bundle = new AssetBundle(data);
                return bundle;
            }
        }

        // No cache is kept here: the bundle is fetched again.
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

        void ReadFile(string path)
        {
            if (File.Exists(path))
                Finish(File.ReadAllBytes(path), null);
            else
                Finish(null, "404 Not Found");
        }

        void Request(Uri uri)
        {
            // Network only to this machine.
            if (!uri.IsLoopback)
            {
                Finish(null, "Could not resolve host: " + uri.Host);
                return;
            }
            Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage response = await client.GetAsync(uri))
                    {
                        byte[] body = await response.Content.ReadAsByteArrayAsync();
                        Finish(body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
                    }
                }
                catch (Exception e)
                {
                    Finish(null, e.Message);
                }
            });
        }

        void Finish(byte[] body, string err)
        {
            data = body;
            failure = err;
            done = true;
        }
    }
}
