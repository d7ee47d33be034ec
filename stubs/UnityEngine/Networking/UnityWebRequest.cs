// Engine stand-in: UnityEngine.Networking.UnityWebRequest, its async operation and
// UnityWebRequestMultimedia. file:// URLs and plain paths read the local file; http(s) go through a
// shared HttpClient to the URL the code holds (method, headers such as Range, the upload handler's
// body), started by SendWebRequest. To keep the frame loop deterministic, isDone waits (up to 10 s)
// for the transfer, so from the game's side a request is done at its next check; the body then flows
// into the DownloadHandler. Errors read as the engine's: "HTTP/1.1 404 Not Found" with isHttpError,
// or a network error ("Cannot connect to destination host", "Request timeout", "Request aborted").
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private sealed class Reply
        {
            internal int code;
            internal string reason = "", version = "1.1", error;
            internal byte[] body = new byte[0];
            internal long? length;
        }

        private const int WaitMs = 10000, Chunk = 64 * 1024;
        private static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = Timeout.InfiniteTimeSpan };
        private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        private Task<Reply> task;
        private CancellationTokenSource cancel;
        private Reply reply;
        private bool aborted;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(Uri uri, string method) : this(uri.AbsoluteUri, method) { }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() }; }
        public static UnityWebRequest Get(Uri uri) { return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() }; }
        public static UnityWebRequest Delete(Uri uri) { return new UnityWebRequest(uri, "DELETE"); }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        /// <summary>Seconds; 0 is no limit.</summary>
        public int timeout { get; set; }
        /// <summary>
        /// This stub never reads chunkedTransfer, so setting it changes nothing about the upload;
        /// in Unity it turns on HTTP/1.1 chunked transfer encoding for the request body.
        /// </summary>
        public bool chunkedTransfer { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public ulong downloadedBytes { get; private set; }
        /// <summary>
        /// Progress here is only 0 or 1, and it stays 0 after a network error; Unity instead
        /// reports the fraction downloaded so far while the transfer runs.
        /// </summary>
        public float downloadProgress { get { return reply != null && !isNetworkError ? 1f : 0f; } }
        internal long responseCode { get { return reply == null ? 0 : reply.code; } }
        internal string statusText { get { return reply == null ? "" : reply.code + " " + reply.reason; } }

        public bool isNetworkError { get { return reply != null && (aborted || reply.error != null); } }
        public bool isHttpError { get { return reply != null && !isNetworkError && reply.code >= 400; } }

        public string error
        {
            get
            {
                if (reply == null) return null;
                if (aborted) return "Request aborted";
                if (reply.error != null) return reply.error;
                return reply.code >= 400 ? "HTTP/" + reply.version + " " + statusText : null;
            }
        }

        public void SetRequestHeader(string name, string value) { headers.Add(new KeyValuePair<string, string>(name, value)); }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (task != null) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
            cancel = new CancellationTokenSource();
            if (timeout > 0) cancel.CancelAfter(timeout * 1000);
            string u = url ?? "";
            if (!u.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !u.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                task = Task.FromResult(ReadFile(u));
            else
            {
                HttpRequestMessage m = new HttpRequestMessage(new HttpMethod(method ?? "GET"), u);
                if (uploadHandler != null) m.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
                foreach (var h in headers)
                    if (!m.Headers.TryAddWithoutValidation(h.Key, h.Value) && m.Content != null)
                    {
                        m.Content.Headers.Remove(h.Key);
                        m.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                CancellationToken token = cancel.Token;
                task = Task.Run(() => Fetch(m, token));
            }
            return new UnityWebRequestAsyncOperation(this);
        }

        /// <summary>Done once the transfer has ended; waits for it (up to 10 s), then hands the body
        /// to the download handler.</summary>
        public bool isDone
        {
            // Unlike Unity, whose isDone only reads the request's state, this getter blocks the
            // calling thread for up to WaitMs until the transfer ends, so a slow server stalls the
            // frame.
            get
            {
                if (task == null) return false;
                if (reply != null) return true;
                try { task.Wait(WaitMs); } catch (AggregateException) { }
                if (!task.IsCompleted) return false;
                Deliver(task.Result);
                return true;
            }
        }

        public void Abort()
        {
            if (task == null || reply != null) return;
            aborted = true;
            cancel.Cancel();
        }

        public void Dispose()
        {
            Abort();
            if (disposeDownloadHandlerOnDispose && downloadHandler != null) downloadHandler.Dispose();
            if (uploadHandler != null) uploadHandler.Dispose();
        }

        private void Deliver(Reply r)
        {
            reply = r;
            if (aborted || r.error != null) return;
            DownloadHandler h = downloadHandler;
            if (h == null) { downloadedBytes = (ulong)r.body.Length; return; }
            if (r.length.HasValue) h.ContentLength((ulong)r.length.Value);
            // The download handler gets the whole body in one burst of 64 KiB Receive calls, and
            // only when isDone first sees the finished task. Unity feeds the handler as data
            // arrives over the network instead.
            for (int at = 0; at < r.body.Length; at += Chunk)
            {
                int n = Math.Min(Chunk, r.body.Length - at);
                byte[] chunk = new byte[n];
                Array.Copy(r.body, at, chunk, 0, n);
                downloadedBytes += (ulong)n;
                if (!h.Receive(chunk, n)) break;
            }
            h.Complete();
        }

        private static Reply ReadFile(string url)
        {
            string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring(7) : url;
            if (!File.Exists(path)) path = Uri.UnescapeDataString(path);
            if (!File.Exists(path)) return new Reply { error = "Cannot connect to destination host" };
            byte[] body = File.ReadAllBytes(path);
            return new Reply { code = 200, reason = "OK", body = body, length = body.Length };
        }

        private static async Task<Reply> Fetch(HttpRequestMessage m, CancellationToken token)
        {
            try
            {
                using (m)
                using (HttpResponseMessage r = await client.SendAsync(m, token))
                {
                    byte[] body = await r.Content.ReadAsByteArrayAsync(token);
                    return new Reply
                    {
                        code = (int)r.StatusCode, reason = r.ReasonPhrase ?? r.StatusCode.ToString(),
                        version = r.Version.ToString(2), body = body, length = r.Content.Headers.ContentLength
                    };
                }
            }
            catch (OperationCanceledException) { return new Reply { error = "Request timeout" }; }
            catch (HttpRequestException e)
            {
                bool unresolved = e.InnerException is SocketException s && s.SocketErrorCode == SocketError.HostNotFound;
                return new Reply { error = unresolved ? "Cannot resolve destination host" : "Cannot connect to destination host" };
            }
        }
    }

    /// <summary>The operation SendWebRequest gives: done when its request is.</summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
        public UnityWebRequest webRequest { get; private set; }
        internal override bool IsDoneNow() { return webRequest.isDone; }
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerAudioClip(uri, audioType) };
        }
    }
}
