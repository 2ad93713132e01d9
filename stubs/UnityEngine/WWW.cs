// Stand-in for Unity's engine (WWW): part of the stand-in, not Unity's code.
// Real HTTP through HttpClient (file:// URLs read the file), run in the background; isDone flips when the response is in.
// As Unity's WWW: no post data -> GET, post data -> POST; responseHeaders has upper-case names plus
// "STATUS" (the status line, e.g. "HTTP/1.1 404 Not Found", unless the server sends a Status header); error is null on a 2xx/3xx answer, else
// "<code> <reason>", or the failure's message when no answer came.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly string m_Url;
        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        volatile bool m_IsDone;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();
        Texture2D m_Texture;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Url = url;
            Uri fileUri;
            if (Uri.TryCreate(url, UriKind.Absolute, out fileUri) && fileUri.IsFile)
            {
                WebRequests.Track(Task.Run(() => ReadFile(fileUri.LocalPath)));
                return;
            }
            // This machine has no network but its own: a URL the code names elsewhere (a CDN, a social graph) fails
            // as a device without a connection would, and nothing is sent.
            Uri target;
            if (Uri.TryCreate(url, UriKind.Absolute, out target) && !target.IsLoopback)
            {
                m_Error = "Cannot resolve destination host";
                m_IsDone = true;
                return;
            }
            HttpRequestMessage request;
            try
            {
                bool post = postData != null && postData.Length > 0;
                request = new HttpRequestMessage(post ? HttpMethod.Post : HttpMethod.Get, url);
                string contentType = null;
                if (headers != null)
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) { contentType = h.Value; continue; }
                        request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                if (post)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/x-www-form-urlencoded");
                }
            }
            catch (Exception e)
            {
                m_Error = e.Message;
                m_IsDone = true;
                return;
            }
            WebRequests.Track(Run(request));
        }

        async Task Run(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await WebRequests.Client.SendAsync(request, m_Cancel.Token).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    // The status line first, then the headers in order (a "Status" header sent by the
                    // server replaces the status line, as in Unity's table).
                    int code = (int)response.StatusCode;
                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    headers["STATUS"] = "HTTP/" + response.Version.ToString(2) + " " + code + " " + response.ReasonPhrase;
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers.Concat(response.Content.Headers))
                        headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    m_Bytes = body;
                    m_ResponseHeaders = headers;
                    if (code >= 400) m_Error = code + " " + response.ReasonPhrase;
                }
            }
            catch (OperationCanceledException) when (m_Cancel.IsCancellationRequested)
            {
                m_Error = "Request aborted";
            }
            catch (Exception e)
            {
                Exception inner = e;
                while (inner.InnerException != null && !(inner is WebException)) inner = inner.InnerException;
                m_Error = inner.Message;
            }
            finally
            {
                request.Dispose();
                m_IsDone = true;
            }
        }

        /// <summary>A file:// URL reads the local file, as Unity's WWW does.</summary>
        void ReadFile(string path)
        {
            try
            {
                m_Bytes = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                m_Error = "Couldn't open file " + path + " (" + e.Message + ")";
            }
            finally
            {
                m_IsDone = true;
            }
        }

        public override bool keepWaiting { get { return !m_IsDone; } }

        public string url { get { return m_Url; } }
        public bool isDone { get { return m_IsDone; } }
        public float progress { get { return m_IsDone ? 1f : 0f; } }
        public ThreadPriority threadPriority { get; set; }

        public string error { get { return m_IsDone ? m_Error : null; } }

        public byte[] bytes { get { return m_IsDone ? m_Bytes : new byte[0]; } }

        public string text
        {
            get
            {
                if (!m_IsDone) return string.Empty;
                string t = Encoding.UTF8.GetString(m_Bytes);
                return t.Length > 0 && t[0] == '\uFEFF' ? t.Substring(1) : t;
            }
        }

        public Dictionary<string, string> responseHeaders
        {
            get { return m_IsDone ? m_ResponseHeaders : new Dictionary<string, string>(); }
        }

        public Texture2D texture
        {
            get
            {
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D(2, 2);
                    if (m_IsDone) m_Texture.LoadImage(m_Bytes);
                }
                return m_Texture;
            }
        }

        public AudioClip audioClip { get { return m_IsDone && m_Error == null ? new AudioClip() : null; } }

        /// <summary>Downloaded data is never an asset bundle here.</summary>
        public AssetBundle assetBundle { get { return null; } }

        public void LoadImageIntoTexture(Texture2D texture)
        {
            if (texture == null) throw new NullReferenceException("texture");
            texture.LoadImage(m_IsDone ? m_Bytes : new byte[0]);
        }

        public void Dispose()
        {
            if (!m_IsDone) m_Cancel.Cancel();
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url); }

        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }

        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            if (s.Length == 0) return string.Empty;
            return WebUtility.UrlEncode(s);
        }
    }

    /// <summary>The HTTP client and the requests in flight (the frame loop can wait for them).</summary>
    internal static class WebRequests
    {
        static readonly object s_Lock = new object();
        static readonly List<Task> s_Pending = new List<Task>();
        static HttpClient s_Client;

        internal static HttpClient Client
        {
            get
            {
                lock (s_Lock)
                {
                    if (s_Client == null)
                    {
                        HttpClientHandler handler = new HttpClientHandler
                        {
                            UseCookies = false,
                            AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
                            Proxy = new LoopbackDirect(HttpClient.DefaultProxy),
                        };
                        s_Client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(100) };
                    }
                    return s_Client;
                }
            }
        }

        /// <summary>The system's proxy, but never for this machine (the backend stand-in is on 127.0.0.1).</summary>
        sealed class LoopbackDirect : IWebProxy
        {
            readonly IWebProxy m_Inner;
            internal LoopbackDirect(IWebProxy inner) { m_Inner = inner; }
            public ICredentials Credentials { get { return m_Inner.Credentials; } set { m_Inner.Credentials = value; } }
            public Uri GetProxy(Uri destination) { return m_Inner.GetProxy(destination); }
            public bool IsBypassed(Uri host) { return host.IsLoopback || m_Inner.IsBypassed(host); }
        }

        internal static void Track(Task t)
        {
            lock (s_Lock)
            {
                s_Pending.RemoveAll(p => p.IsCompleted);
                s_Pending.Add(t);
            }
        }

        internal static void WaitAll(TimeSpan timeout)
        {
            Task[] pending;
            lock (s_Lock)
            {
                s_Pending.RemoveAll(p => p.IsCompleted);
                pending = s_Pending.ToArray();
            }
            if (pending.Length > 0) Task.WaitAll(pending, timeout);
        }

        internal static void Clear()
        {
            lock (s_Lock) s_Pending.Clear();
        }
    }
}
