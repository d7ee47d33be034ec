using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class PromoTests
{
    [Fact]
    public void RatePanelShowsAfterTryShowPraisePanelAndAReturnToTheMenuAndRatingSavesPraised()
    {
        string dir = TestWorld.LaunchToMenu();
        // Not on the install day: a relaunch the day after.
        Facade.Instance.playerData.InstallTime = DateTime.Now.AddDays(-1).Ticks.ToString();
        TestWorld.LaunchToMenu(dir);
        Facade.Instance.TryShowPraisePanel();
        Assert.False(Facade.Instance.uiManager.PraisePanelIsDisplay());
        Facade.Instance.Stage2MenuScene();
        Assert.True(Facade.Instance.uiManager.PraisePanelIsDisplay());
        GameObject.Find("pfb_PraisePanel(Clone)").GetComponent<PraisePanel>().OnClickRateButton();
        Assert.False(Facade.Instance.uiManager.PraisePanelIsDisplay());
        Assert.Equal(1, PlayerPrefs.GetInt("Praised"));
        Assert.Single(EngineHost.OpenedUrls);
    }

    [Fact]
    public void PromoConfigAndVideosDownloadAndTheHomePromoShowsOnceADay()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string site = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        Dictionary<string, byte[]> files = new Dictionary<string, byte[]>
        {
            { "/AdLink.json", Encoding.UTF8.GetBytes("{\"openInHome\":1,\"appId\":\"promo\",\"sourceUrl\":\"" + site + "result.mp4\",\"sourceName\":\"result.mp4\",\"sourceHomeUrl\":\"" + site + "home.mp4\",\"sourceHomeName\":\"home.mp4\"}") },
            { "/result.mp4", new byte[] { 1, 2, 3 } },
            { "/home.mp4", new byte[] { 4, 5, 6, 7 } },
        };
        using (HttpListener server = new HttpListener())
        {
            // The promo service: serves the config and the two videos.
            server.Prefixes.Add(site);
            server.Start();
            new Thread(() =>
            {
                try
                {
                    for (HttpListenerContext c; (c = server.GetContext()) != null; c.Response.Close())
                    {
                        byte[] body;
                        if (files.TryGetValue(c.Request.Url.AbsolutePath, out body)) c.Response.OutputStream.Write(body, 0, body.Length);
                        else c.Response.StatusCode = 404;
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();

            // Three launches on one day: the first downloads the result video, the second the home one and
            // shows it (not on the first open), the third shows nothing.
            string dir = TestWorld.NewFolder();
            List<bool> shown = new List<bool>();
            for (int launch = 0; launch < 3; launch++)
            {
                Launcher.Launch(dir);
                AdLinkHelper.instance.configUrl = site + "AdLink.json";
                Assert.True(Launcher.RunToMenu());
                shown.Add(GameObject.Find("pfb_AdLinkPanel(Clone)") != null);
            }
            Assert.Equal(new byte[] { 4, 5, 6, 7 }, File.ReadAllBytes(Path.Combine(dir, "adlink", "home.mp4")));
            Assert.Equal(new[] { false, true, false }, shown);
        }
    }
}
