// Stand-in for the promo service that AdLinkHelper reads (its configUrl): a local HTTP server on 127.0.0.1
// that serves the files it is given (the promo config and the videos it names) by path, and 404 for others.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

public sealed class PromoService : IDisposable
{
    private readonly HttpListener listener = new HttpListener();
    private readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();

    public string Root { get; private set; }

    public PromoService()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        listener.Prefixes.Add(Root);
        listener.Start();
        Task.Run(Serve);
    }

    /// <summary>Serves the bytes at Root + name.</summary>
    public void Add(string name, byte[] body) { lock (files) files["/" + name] = body; }

    private async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext c;
            try { c = await listener.GetContextAsync(); } catch (Exception) { return; }
            byte[] body;
            lock (files) files.TryGetValue(c.Request.Url.AbsolutePath, out body);
            if (body == null) c.Response.StatusCode = 404;
            else c.Response.OutputStream.Write(body, 0, body.Length);
            c.Response.Close();
        }
    }

    public void Dispose() { listener.Close(); }
}
