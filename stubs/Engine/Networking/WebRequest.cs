// Stand-in for the game engine's web access (UnityEngine.Networking.UnityWebRequest, DownloadHandler(Buffer),
// UploadHandler(Raw), UnityEngine.WWW, WWWForm). Only file:// urls and loopback http(s) (127.0.0.1, localhost,
// [::1]) are served; any other url fails with an error string, as an unreachable host would. A request is
// done when it is sent (synchronously), so runs repeat exactly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    internal static class Transport
    {
        static readonly HttpClient s_http = new HttpClient(new HttpClientHandler { UseCookies = false, AllowAutoRedirect = true }) { Timeout = TimeSpan.FromSeconds(30) };

        internal sealed class Result
        {
            public long code; public byte[] body = new byte[0]; public string error; public bool networkError;
            public Dictionary<string, string> headers = new Dictionary<string, string>();
        }

        internal static bool IsLoopback(Uri u)
        {
            return u.IsLoopback || u.Host == "127.0.0.1" || u.Host == "localhost" || u.Host == "[::1]" || u.Host == "::1";
        }

        internal static Result Send(string url, string method, byte[] body, string contentType, IDictionary<string, string> headers, int timeoutSeconds)
        {
            var r = new Result();
            if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out var uri)) { r.error = "Malformed URL"; r.networkError = true; return r; }
            if (uri.IsFile)
            {
                // "file:///" before an absolute path ("file:////dir/...") is that path to the engine, not a network share
                string path = uri.IsUnc ? "/" + uri.Host + Uri.UnescapeDataString(uri.AbsolutePath) : uri.LocalPath;
                if (File.Exists(path)) { r.body = File.ReadAllBytes(path); r.code = 200; }
                // the shipped folders stand in for the game's resource server, where a missing file is not found
                else { r.error = "404 Not Found"; r.code = 404; }
                return r;
            }
            if ((uri.Scheme != "http" && uri.Scheme != "https") || !IsLoopback(uri))
            {
                r.error = "Cannot resolve destination host"; r.networkError = true;
                return r;
            }
            try
            {
                var req = new HttpRequestMessage(new HttpMethod(method ?? "GET"), uri);
                if (body != null)
                {
                    req.Content = new ByteArrayContent(body);
                    if (!string.IsNullOrEmpty(contentType)) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                }
                if (headers != null)
                    foreach (var h in headers)
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
                        { req.Content.Headers.Remove(h.Key); req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
                // A timeout of 0 means 30 seconds here, where Unity applies no timeout for 0. The
                // shared client's own 30-second Timeout also ends any longer request, and that
                // shows up as "Request timeout" through the OperationCanceledException catch.
                using (var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds > 0 ? timeoutSeconds : 30)))
                {
                    var resp = s_http.SendAsync(req, cts.Token).GetAwaiter().GetResult();
                    r.code = (long)resp.StatusCode;
                    r.body = resp.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    foreach (var h in resp.Headers.Concat(resp.Content.Headers)) r.headers[h.Key] = string.Join(", ", h.Value);
                    if (r.code >= 400) r.error = "HTTP/1.1 " + r.code + " " + resp.ReasonPhrase;
                }
            }
            catch (OperationCanceledException) { r.error = "Request timeout"; r.networkError = true; }
            catch (HttpRequestException e) { r.error = "Cannot connect to destination host: " + e.Message; r.networkError = true; }
            return r;
        }
    }

    public class DownloadHandler : IDisposable
    {
        internal byte[] m_data;
        internal bool m_done;
        public byte[] data { get { return GetData(); } }
        public string text { get { return GetText(); } }
        protected virtual byte[] GetData() { return m_data; }
        protected virtual string GetText()
        {
            var d = GetData();
            if (d == null) return null;
            int start = d.Length >= 3 && d[0] == 0xEF && d[1] == 0xBB && d[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(d, start, d.Length - start);
        }
        internal virtual void Receive(byte[] body) { m_data = body; m_done = true; }
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }



    public class UploadHandler : IDisposable
    {
        internal byte[] m_data;
        public string contentType { get; set; }
        public void Dispose() { }
    }
    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_data = data; }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET", kHttpVerbHEAD = "HEAD", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbCREATE = "CREATE", kHttpVerbDELETE = "DELETE";

        readonly Dictionary<string, string> m_headers = new Dictionary<string, string>();
        Dictionary<string, string> m_responseHeaders;
        bool m_sent;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) { this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public int timeout { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public float downloadProgress { get { return isDone ? 1f : 0f; } }

        public void SetRequestHeader(string name, string value) { m_headers[name] = value; }
        public string GetRequestHeader(string name) { return m_headers.TryGetValue(name, out var v) ? v : null; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            // A second call returns another finished operation without sending again. Unity throws
            // InvalidOperationException when a request that was already sent is sent again.
            if (!m_sent)
            {
                m_sent = true;
                var r = Transport.Send(url, method, uploadHandler?.m_data, uploadHandler?.contentType ?? GetRequestHeader("Content-Type"), m_headers, timeout);
                responseCode = r.code; error = r.error; isNetworkError = r.networkError;
                m_responseHeaders = r.headers;
                if (!r.networkError) downloadHandler?.Receive(r.body);
                isDone = true;
            }
            op.Finish();
            return op;
        }
        [Obsolete] public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }
        /// <summary>
        /// Dispose does nothing here, so the handlers and their data stay readable. Unity's Dispose
        /// releases the request and, by default, its upload and download handlers.
        /// </summary>
        public void Dispose() { }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }
    }
}

namespace UnityEngine
{

    /// <summary>The older web access: done when made (synchronously), see UnityWebRequest above.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Transport.Result m_result;
        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            m_result = Transport.Send(url, postData != null ? "POST" : "GET", postData,
                headers != null && headers.TryGetValue("Content-Type", out var ct) ? ct : (postData != null ? "application/x-www-form-urlencoded" : null), headers, 30);
        }
        WWW(string url, Transport.Result result) { this.url = url; m_result = result; }
        public string url { get; private set; }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public int bytesDownloaded { get { return m_result.body.Length; } }
        /// <summary>As the engine's WWW tells an http error: its status and reason ("404 Not Found").</summary>
        public string error { get { return m_result.error != null && m_result.error.StartsWith("HTTP/1.1 ") ? m_result.error.Substring(9) : m_result.error; } }
        public byte[] bytes { get { return m_result.body; } }
        public string text
        {
            get
            {
                var d = m_result.body;
                int start = d.Length >= 3 && d[0] == 0xEF && d[1] == 0xBB && d[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(d, start, d.Length - start);
            }
        }
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(m_result.body); return t; } }
        public AssetBundle assetBundle { get { return error == null ? AssetBundle.Open(url, bytes) : null; } }
        public override bool keepWaiting { get { return false; } }
        public void Dispose() { }
        /// <summary>The bundle of url in that version from the engine's cache, else downloaded and kept there.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {
            // The crc argument is ignored here. Unity checks a nonzero crc against the bundle and
            // fails the load on a mismatch. Only the version goes into the cache key.
            string file = Caching.File(url, new Hash128(0, 0, 0, (uint)version));
            if (File.Exists(file)) return new WWW(url, new Transport.Result { code = 200, body = File.ReadAllBytes(file) });
            var w = new WWW(url);
            if (w.error == null) { Directory.CreateDirectory(Path.GetDirectoryName(file)); File.WriteAllBytes(file, w.bytes); }
            return w;
        }

        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            var sb = new StringBuilder();
            foreach (byte b in e.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
