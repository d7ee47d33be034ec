/*
 * Drives three promotional panels of the menu: the rate prompt, the comeback gift and the ad-link
 * promo. Each test launches into a folder, then either back-dates a PlayerData time and relaunches
 * or points the promo config at a local PromoService. It then presses panel buttons and checks
 * PlayerPrefs, PlayerData, the opened URLs and the downloaded files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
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
        // The call alone shows nothing; the panel appears on the return to the menu through
        // Stage2MenuScene.
        Facade.Instance.TryShowPraisePanel();
        Assert.False(Facade.Instance.uiManager.PraisePanelIsDisplay());
        Facade.Instance.Stage2MenuScene();
        Assert.True(Facade.Instance.uiManager.PraisePanelIsDisplay());
        // Rate hides the panel, saves Praised as 1 and opens exactly one URL.
        GameObject.Find("pfb_PraisePanel(Clone)").transform.Find("Rate").GetComponent<Button>().onClick.Invoke();
        Assert.False(Facade.Instance.uiManager.PraisePanelIsDisplay());
        Assert.Equal(1, PlayerPrefs.GetInt("Praised"));
        Assert.Single(EngineHost.OpenedUrls);
    }

    [Fact]
    public void AReturningPlayerGetsTheComebackGiftAndTheStagesItUnlocked()
    {
        string dir = TestWorld.LaunchToMenu();
        // Back ten days after the last launch: the comeback panel names the locked diamond and ad stages it unlocked.
        Facade.Instance.playerData.FinalLogTime = DateTime.Now.AddDays(-10).Ticks.ToString();
        TestWorld.LaunchToMenu(dir);
        Facade f = Facade.Instance;
        Transform panel = GameObject.Find("pfb_OldUserComeBackPanel(Clone)").transform;
        // Two named slots are filled and the third hidden, so the comeback unlocked exactly stages
        // 51 and 40.
        Assert.Equal(new[] { "Gold Rush", "Ad Break" }, new[] { "Stage0", "Stage1" }.Select(n => panel.Find(n + "/Name").GetComponent<Text>().text));
        Assert.False(panel.Find("Stage2").gameObject.activeSelf);
        Assert.Equal(new[] { 1, 1 }, new[] { f.playerData.GetStageUnlocked("51"), f.playerData.GetStageUnlocked("40") });

        // Its Close gives 15 hearts and flies in 750 diamonds.
        int energy = f.playerData.Energy;
        panel.Find("Close").GetComponent<Button>().onClick.Invoke();
        Assert.False(panel.gameObject.activeSelf);
        // The diamonds arrive over frames, so the test waits up to 300 frames for the balance to
        // reach 750.
        Assert.True(EngineHost.RunUntil(() => f.playerData.Diamond == 750, 300));
        Assert.Equal(energy + 15, f.playerData.Energy);
        Assert.Equal(1, f.playerData.OldUserBack);
    }

    [Fact]
    public void PromoConfigAndVideosDownloadAndTheHomePromoShowsOnceADay()
    {
        using (PromoService promo = new PromoService())
        {
            string site = promo.Root;
            promo.Add("AdLink.json", Encoding.UTF8.GetBytes("{\"openInHome\":1,\"appId\":\"promo\",\"sourceUrl\":\"" + site + "result.mp4\",\"sourceName\":\"result.mp4\",\"sourceHomeUrl\":\"" + site + "home.mp4\",\"sourceHomeName\":\"home.mp4\",\"appUrl\":\"" + site + "app\"}"));
            promo.Add("result.mp4", new byte[] { 1, 2, 3 });
            promo.Add("home.mp4", new byte[] { 4, 5, 6, 7 });

            // Three launches on one day: the first downloads both videos, the second shows the home one
            // (not on the first open), the third shows nothing.
            string dir = TestWorld.NewFolder();
            List<bool> shown = new List<bool>();
            for (int launch = 0; launch < 3; launch++)
            {
                Launcher.Launch(dir);
                // The config URL is set after Launch and before RunToMenu, so each launch fetches
                // AdLink.json from the local service.
                AdLinkHelper.instance.configUrl = site + "AdLink.json";
                Assert.True(Launcher.RunToMenu());
                GameObject panel = GameObject.Find("pfb_AdLinkPanel(Clone)");
                shown.Add(panel != null);
                // A launch without the panel skips the clicks; the list records which of the three
                // showed it.
                if (panel == null) continue;
                // The video opens the promoted app's page; Close takes the panel away.
                panel.transform.Find("Frame/Video").GetComponent<Button>().onClick.Invoke();
                Assert.Equal(site + "app", EngineHost.OpenedUrls.Last());
                panel.transform.Find("Close").GetComponent<Button>().onClick.Invoke();
                // One frame passes after Close before Find checks that the panel is gone.
                EngineHost.Run(1);
                Assert.Null(GameObject.Find("pfb_AdLinkPanel(Clone)"));
            }
            // The home video is kept under adlink in the launch folder with the bytes the service
            // served.
            Assert.Equal(new byte[] { 4, 5, 6, 7 }, File.ReadAllBytes(Path.Combine(dir, "adlink", "home.mp4")));
            Assert.Equal(new[] { false, true, false }, shown);
        }
    }
}
