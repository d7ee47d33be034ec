// Stand-in for the online music service that MusicHelper calls (the catalogue's Streaming/MusicURL and its
// stream, and the statistics service's report/wmReportSongs), as a local HTTP server on 127.0.0.1. It holds
// songs (audio bytes by item id) and the app's id and secret. A request is answered only when its
// oauth_token decrypts (AES-ECB under the secret) to "appid=<the app id>&nonce=..&ts=..". MusicURL gives the
// stream URL of a held item (status "00"), or status "01" for an unknown one; the stream gives the bytes
// (a "Range: bytes=N-" request gets 206 and the rest). Reports are unpacked (Base64 of GZip) and kept.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

public sealed class MusicService : IDisposable
{
    private readonly HttpListener listener = new HttpListener();
    private readonly string appId;
    private readonly byte[] key;
    private readonly Dictionary<string, byte[]> songs = new Dictionary<string, byte[]>();
    private readonly List<string> reports = new List<string>();

    public string Root { get; private set; }
    /// <summary>The catalogue's base URL (MusicHelper.serviceUrl) and the statistics base (reportUrl).</summary>
    public string ServiceUrl { get { return Root + "SkymanWS/"; } }
    public string ReportUrl { get { return Root + "tango-statist/"; } }

    public MusicService(string appId, string secretBase64)
    {
        this.appId = appId;
        key = Convert.FromBase64String(secretBase64);
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Root = "http://127.0.0.1:" + port + "/";
        listener.Prefixes.Add(Root);
        listener.Start();
        Task.Run(Serve);
    }

    public void AddSong(string itemId, byte[] audio) { lock (songs) songs[itemId] = audio; }

    /// <summary>The reports received so far, as the JSON the app packed.</summary>
    public List<string> Reports { get { lock (reports) return new List<string>(reports); } }

    private async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext c;
            try { c = await listener.GetContextAsync(); } catch (Exception) { return; }
            try { Answer(c.Request, c.Response); }
            catch (Exception e) { c.Response.StatusCode = 500; Write(c.Response, e.Message); }
        }
    }

    private void Answer(HttpListenerRequest q, HttpListenerResponse r)
    {
        string path = q.Url.AbsolutePath;
        byte[] song;
        if (path.StartsWith("/stream/"))
        {
            lock (songs) songs.TryGetValue(Uri.UnescapeDataString(path.Substring(8)), out song);
            if (song == null) { r.StatusCode = 404; Write(r, ""); return; }
            string range = q.Headers["Range"];
            int from = range != null && range.StartsWith("bytes=") ? int.Parse(range.Substring(6).TrimEnd('-')) : 0;
            if (from > 0) { r.StatusCode = 206; r.AddHeader("Content-Range", "bytes " + from + "-" + (song.Length - 1) + "/" + song.Length); }
            r.ContentType = "audio/wav";
            r.ContentLength64 = song.Length - from;
            r.OutputStream.Write(song, from, song.Length - from);
            r.Close();
            return;
        }
        string token = q.Headers["oauth_token"] ?? "";
        bool report = path == "/tango-statist/report/wmReportSongs";
        if (report && token.StartsWith(appId.Substring(0, 2))) token = token.Substring(2);
        if (!TokenIsValid(token)) { r.StatusCode = 401; Write(r, "{\"responseHeader\":{\"status\":\"40\"}}"); return; }
        if (report)
        {
            byte[] packed = Convert.FromBase64String(q.QueryString["reportData"]);
            using (var gzip = new GZipStream(new MemoryStream(packed), CompressionMode.Decompress))
            using (var text = new StreamReader(gzip, Encoding.UTF8))
                lock (reports) reports.Add(text.ReadToEnd());
            Write(r, "{\"code\":0}");
        }
        else if (path == "/SkymanWS/Streaming/MusicURL")
        {
            string item = q.QueryString["itemid"] ?? "";
            lock (songs) songs.TryGetValue(item, out song);
            string url = song == null ? "" : Root + "stream/" + Uri.EscapeDataString(item);
            Write(r, "{\"responseHeader\":{\"status\":\"" + (song == null ? "01" : "00") + "\"},\"response\":{\"docs\":{\"url\":\"" + url + "\"}}}");
        }
        else { r.StatusCode = 404; Write(r, ""); }
    }

    private bool TokenIsValid(string token)
    {
        try
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                string plain = Encoding.UTF8.GetString(aes.DecryptEcb(Convert.FromBase64String(token), PaddingMode.PKCS7));
                return plain.StartsWith("appid=" + appId + "&nonce=") && plain.Contains("&ts=");
            }
        }
        catch (Exception) { return false; }
    }

    private static void Write(HttpListenerResponse r, string text)
    {
        byte[] body = Encoding.UTF8.GetBytes(text);
        r.ContentType = "application/json";
        r.ContentLength64 = body.Length;
        r.OutputStream.Write(body, 0, body.Length);
        r.Close();
    }

    public void Dispose() { listener.Close(); }
}
