// Economy and daily rewards: free items by ad, energy, purchases, VIP, lottery, sign-in, missions.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class EconomyTests
{
    /// <summary>Launches on the folder with the network up and runs until the ad SDK has loaded its ads.</summary>
    private static Facade Online(string dir)
    {
        // The network is turned on after the launch starts but before the menu is reached, so the
        // rest of the launch runs with the connection up.
        Launcher.Launch(dir);
        EngineHost.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Assert.True(Launcher.RunToMenu());
        // Six seconds of game time are given for the ads to load, and the rewarded-ad tests below
        // depend on that.
        EngineHost.RunSeconds(6);
        return Facade.Instance;
    }

    [Fact]
    public void FreeDiamondsByAdFlyInAndPlayingWithoutEnergyOpensTheBuyPanel()
    {
        // LaunchToMenu first creates the player data in a new folder. Online then relaunches on
        // that same folder with the network up.
        Facade f = Online(TestWorld.LaunchToMenu());
        int diamonds = f.playerData.Diamond;
        f.uiManager.playerItemPanel.transform.Find("Root/List/Diamond").GetComponent<Button>().onClick.Invoke();
        GNADToGiftPanel panel = f.uiManager.GNADToGiftPanel;
        // Type 1 is the diamond offer. Type 0, checked below, is what the play button opens when
        // energy is 0.
        Assert.Equal(1, panel.typeid);
        panel.receive.onClick.Invoke();
        Assert.True(EngineHost.RunUntil(() => f.playerData.Diamond > diamonds, 120));
        // The reward arrives over several frames. Partway through, the count lies strictly between
        // the start and the full 100, and 120 frames later all 100 have been added.
        Assert.InRange(f.playerData.Diamond, diamonds + 1, diamonds + 99);
        EngineHost.Run(120);
        Assert.Equal(diamonds + 100, f.playerData.Diamond);
        Assert.Contains(Umeng.Analytics.Events, e => e.Key == "AD201_520");   // the ad's report names the home's button

        panel.transform.Find("Close").GetComponent<Button>().onClick.Invoke();
        Assert.False(panel.gameObject.activeSelf);
        f.playerData.Energy = 0;
        // With no energy, the home's play button opens the same panel as type 0 and spends
        // nothing.
        f.uiManager.stageMenuPanel.newHomePanel.CD.GetComponent<Button>().onClick.Invoke();
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal(0, panel.typeid);
        Assert.Equal(0, f.playerData.Energy);
    }

    [Fact]
    public void PurchasesAreGrantedCountedAndKeptOverARelaunch()
    {
        string dir = TestWorld.LaunchAsReturningPlayer();
        Facade f = Facade.Instance;
        int firstPurchase = 0;
        f.uiManager.BuyPlayerItem.firstPurchaseEvent.AddListener(() => firstPurchase++);
        // Two buys of 300 give 600 diamonds. With the revive and the heart day below, four
        // purchases are counted, but the first-purchase event fires once.
        f.OnBuyDiamondFinish(300);
        f.OnBuyDiamondFinish(300);
        // Unlimited revive for 2 hours while the hearts are not unlimited: its own countdown, kept shown.
        PlayerItemPanel items = f.uiManager.playerItemPanel;
        Assert.Equal(new[] { false, false }, new[] { items.energyUnlimitedIcon.activeSelf, items.timeCount4EnergyCanvas.activeSelf });   // nothing unlimited yet
        Text reviveTimer = items.transform.Find("Root/List/Resurrection/Timer/Text").GetComponent<Text>();
        // Two hours of unlimited revive. After 60 frames its timer must read within ten seconds of
        // 7200.
        f.OnBuyInfinteReviveFinish(2);
        EngineHost.Run(60);
        Assert.True(items.reviveUnlimitedIcon.activeSelf);
        Assert.InRange(Seconds(reviveTimer.text), 2 * 3600 - 10, 2 * 3600);
        // A day of unlimited hearts: the hearts' countdown shows the hearts' time; the revive keeps its own.
        f.OnBuyHeartDayFinish(1);
        EngineHost.Run(60);
        // The hearts' countdown must be close to 86400 seconds while the revive timer still shows
        // its own two hours.
        Assert.InRange(Seconds(items.timeCount4EnergyText.text), 24 * 3600 - 10, 24 * 3600);
        Assert.InRange(Seconds(reviveTimer.text), 2 * 3600 - 10, 2 * 3600);
        Assert.Equal(600, f.playerData.Diamond);
        Assert.Equal(4, PlayerPrefs.GetInt("PurchaseCount"));
        Assert.Equal(1, firstPurchase);
        Assert.False(f.HeartIsExpiration);

        // A relaunch checks the VIP time; a player who is not VIP keeps the unlimited hearts bought.
        TestWorld.LaunchToMenu(dir);
        EngineHost.RunSeconds(2);
        Assert.False(Facade.Instance.HeartIsExpiration);
        // The count of 4 kept in PlayerPrefs must come back through the player data after the
        // relaunch.
        Assert.Equal(4, Facade.Instance.playerData.PurchaseCount);
    }

    /// <summary>A countdown text "HH:MM:SS" in seconds.</summary>
    private static int Seconds(string countdown)
    {
        // Splits on colons and sums hours, minutes and seconds: "01:59:50" gives 3600 + 3540 + 50
        // = 7190.
        int[] p = countdown.Split(':').Select(int.Parse).ToArray();
        return p[0] * 3600 + p[1] * 60 + p[2];
    }

    [Fact]
    public void VipBoughtWithDiamondsEndsWhenItsTimeRunsOut()
    {
        string dir = TestWorld.LaunchToMenu();
        Facade f = Online(dir);
        // 1600 diamonds are added so the 1500 offer can be paid, leaving 100, and VIP unlocks
        // stage 30.
        f.DiamondUP(1600);
        VIPHelper.instance.ShowVIPGN();
        EngineHost.Run(2);
        f.uiManager.VIPPanelGN.diamond1500.onClick.Invoke();
        Assert.True(f.IsVIP());
        Assert.Equal(100, f.playerData.Diamond);
        Assert.True(f.stageConfig[30].unlocked);
        // The hearts' countdown shows the time left on the hearts VIP gives.
        EngineHost.Run(60);
        // The seconds left on the hearts VIP gives. The shown countdown may be up to ten seconds
        // under it.
        double hearts = TimeSpan.FromTicks(f.ExpirationTime4Heart - DateTime.Now.Ticks).TotalSeconds;
        Assert.True(hearts > 3600);
        Assert.InRange(Seconds(f.uiManager.playerItemPanel.timeCount4EnergyText.text), hearts - 10, hearts + 1);

        // VIPOverTime is stored as ticks text. Setting it a day back and relaunching makes the VIP
        // check find it over and lock stage 30 again.
        f.playerData.VIPOverTime = DateTime.Now.AddDays(-1).Ticks.ToString();
        f = Online(dir);
        Assert.False(f.IsVIP());
        Assert.False(f.stageConfig[30].unlocked);
    }

    [Fact]
    public void ThreeSpinsADayFromTheMenuGrantGiftsFromTheDaysGroupsAndTheNextDayGivesThreeMore()
    {
        string dir = TestWorld.LaunchToMenu();
        Facade f = Online(dir);
        // The sign-in is claimed first, and the group order below relies on it.
        GameObject.Find("pfb_DailyRewardCanvas(Clone)").transform.Find("Claim").GetComponent<Button>().onClick.Invoke();
        // The first three lines of the lottery config are skipped, and each remaining row is split
        // on tabs.
        string[][] rows = File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "lottery_config_0516.txt"))
            .Skip(3).Select(l => l.Split('\t')).ToArray();
        LotteryPanel lottery = f.uiManager.lotteryPanel;
        GetGiftPanel gift = f.uiManager.getGiftPanel;
        // The menu's lottery button, with its red dot while the day's spins are untouched.
        Func<Transform> entry = () => Facade.Instance.uiManager.lottery2Panel.transform.Find("LotteryButton");
        Assert.True(entry().gameObject.activeInHierarchy);
        Assert.True(entry().Find("Red").gameObject.activeSelf);
        int[] groups = { 1, 2, 2 }; // day 2 of lottery_dayCycle_config (one sign-in)
        for (int spin = 0; spin < 3; spin++)
        {
            Assert.True(entry().gameObject.activeInHierarchy); // the lottery closes itself after a spin
            entry().GetComponent<Button>().onClick.Invoke();
            Assert.True(lottery.gameObject.activeSelf);
            Assert.False(entry().gameObject.activeInHierarchy);
            Assert.False(entry().Find("Red").gameObject.activeSelf);
            new[] { lottery.First, lottery.Second, lottery.Third }[spin].onClick.Invoke();
            Assert.True(EngineHost.RunUntil(() => gift.gameObject.activeSelf, 60 * 10));
            // The day text ends with the number of the group this spin draws from.
            Assert.Equal("概率组" + groups[spin], lottery.day.text);
            int roll = int.Parse(lottery.percent.text);
            // Each group is eight rows. The prize is the row whose columns 3 and 4 bound the roll;
            // for group 2, rows 9 to 16 are searched for low ≤ roll ≤ high.
            string[] row = rows.Skip(8 * (groups[spin] - 1)).Take(8).Single(r => int.Parse(r[3]) <= roll && roll <= int.Parse(r[4]));
            int[] before = { f.playerData.Diamond, f.playerData.Energy, f.playerData.Resurrection };
            // Timed prizes extend from whichever is later, the current expiry or now, so the check
            // compares against that start.
            long[] until = { Math.Max(f.ExpirationTime4Revive, DateTime.Now.Ticks), Math.Max(f.ExpirationTime4Heart, DateTime.Now.Ticks) };
            // The third spin is taken with the triple button, so its number is multiplied by 3.
            int multiple = spin == 2 ? 3 : 1;
            (spin == 2 ? gift.tripleButton : gift.receiveButton).onClick.Invoke();
            EngineHost.Run(180);
            int type = int.Parse(row[1]), number = int.Parse(row[5]) * multiple;
            // Types 0 to 2 add the number to diamonds, energy or revives. Types 3 and 4 add that
            // many hours to the revive or heart expiry.
            if (type < 3) Assert.Equal(before[type] + number, new[] { f.playerData.Diamond, f.playerData.Energy, f.playerData.Resurrection }[type]);
            else Assert.True(new[] { f.ExpirationTime4Revive, f.ExpirationTime4Heart }[type - 3] >= until[type - 3] + TimeSpan.FromHours(number).Ticks);
        }
        Assert.Equal(3, f.playerData.LotteryCounr1Day);
        // A fourth opening on the same day must hide the third choice. Invoking it anyway grants
        // no gift and leaves the count at 3.
        entry().GetComponent<Button>().onClick.Invoke();
        Assert.False(lottery.Third.gameObject.activeSelf);
        lottery.Third.onClick.Invoke();
        EngineHost.RunSeconds(8);
        Assert.False(gift.gameObject.activeSelf);
        Assert.Equal(3, f.playerData.LotteryCounr1Day);

        // The next day: the count is reset, the red dot is back and the first spin is there again.
        f.playerData.LotteryTime = DateTime.Now.AddDays(-1).Ticks.ToString();
        f = Online(dir);
        Assert.Equal(0, f.playerData.LotteryCounr1Day);
        Assert.True(entry().Find("Red").gameObject.activeSelf);
        entry().GetComponent<Button>().onClick.Invoke();
        f.uiManager.lotteryPanel.First.onClick.Invoke();
        Assert.True(EngineHost.RunUntil(() => f.uiManager.getGiftPanel.gameObject.activeSelf, 60 * 10));
        Assert.Equal(1, f.playerData.LotteryCounr1Day);
    }

    [Fact]
    public void SignInClaimsTheDaysRewardOnceADay()
    {
        string dir = TestWorld.LaunchAsReturningPlayer();
        Facade f = Facade.Instance;
        GameObject panel = GameObject.Find("pfb_DailyRewardCanvas(Clone)");
        Assert.NotNull(panel);
        panel.transform.Find("Claim").GetComponent<Button>().onClick.Invoke();
        EngineHost.Run(120);
        // Claiming must leave 50 diamonds and a sign-in count of 1, and hide the panel. A same-day
        // relaunch must neither show it nor pay again.
        Assert.Equal(50, f.playerData.Diamond);
        Assert.Equal(1, f.playerData.SignInCount);
        Assert.False(panel.activeSelf);

        TestWorld.LaunchToMenu(dir);
        f = Facade.Instance;
        Assert.Null(GameObject.Find("pfb_DailyRewardCanvas(Clone)"));
        Assert.Equal(1, f.playerData.SignInCount);
        Assert.Equal(50, f.playerData.Diamond);
    }

    [Fact]
    public void TheDoubledSignInRewardIsTwiceTheDays()
    {
        Facade f = Online(TestWorld.LaunchToMenu());
        // Double plays a rewarded ad. Three seconds later the diamonds must be 100, twice the 50
        // of a plain claim.
        GameObject.Find("pfb_DailyRewardCanvas(Clone)").transform.Find("Double").GetComponent<Button>().onClick.Invoke();
        EngineHost.RunSeconds(3);
        Assert.Equal(100, f.playerData.Diamond);
    }

    [Fact]
    public void LotteryConfigsSavedWithWindowsLineEndingsAndABlankLineLoad()
    {
        string dir = TestWorld.NewFolder();
        foreach (string name in new[] { "lottery_config_0516.txt", "lottery_dayCycle_config.txt" })
        {
            string text = File.ReadAllText(Path.Combine(Launcher.ProjectRoot, "Assets", "StreamingAssets", name));
            // Each config is written into the launch folder with CRLF line endings and a trailing
            // empty line.
            File.WriteAllText(Path.Combine(dir, name), text.Replace("\n", "\r\n") + "\r\n");
        }
        TestWorld.LaunchToMenu(dir);   // throws when the loading never ends
    }

    [Fact]
    public void ACompletedMissionIsClaimedOnce()
    {
        string dir = TestWorld.LaunchAsReturningPlayer();
        Facade f = Facade.Instance;
        f.uiManager.stageMenuPanel.transform.Find("TabCanvas/Tabs/MissionsTab").GetComponent<Toggle>().isOn = true;
        // The mission is looked up afresh on each call, so after the relaunch the new scene's
        // object is read.
        Func<Mission> mission = () => Facade.Instance.uiManager.stageMenuPanel.missionManager.transform
            .Find("DailyMissionsList/Viewport/MissionNode/DailyPlay3").GetComponent<Mission>();
        Button claim = mission().transform.Find("GetBonusButton").GetComponent<Button>();
        // The claim button stays disabled until DailyPlay3 reaches progress 3. Two clicks must
        // then pay the 20 diamonds only once.
        Assert.False(claim.interactable);
        f.MissionProssageUP("DailyPlay3", 3);
        Assert.True(claim.interactable);
        claim.OnPointerClick(new PointerEventData(EventSystem.current));
        claim.OnPointerClick(new PointerEventData(EventSystem.current));
        Assert.Equal(20, f.playerData.Diamond);

        TestWorld.LaunchToMenu(dir);
        // The claimed state is saved: after a relaunch the mission is marked got and its button
        // stays disabled.
        Assert.True(mission().got);
        Assert.False(mission().transform.Find("GetBonusButton").GetComponent<Button>().interactable);
        Assert.Equal(20, Facade.Instance.playerData.Diamond);
    }

    [Fact]
    public void EnergyRefillsOneHeartAnIntervalUpToTheMaximum()
    {
        TestWorld.LaunchToMenu();
        Facade f = Facade.Instance;
        f.UpdateEnergyUIAndSetEnergyReply(10); // five hearts spent: the refill starts now
        long now = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
        f.playerData.ReplyEnergyTime = (now - 1250).ToString(); // two intervals and a bit ago
        EngineHost.Run(2);
        // 1250 seconds is two 600-second intervals plus 50. Two hearts are added, taking energy
        // from 10 to 12, and the refill time moves 1200 seconds forward to now minus 50.
        Assert.Equal(12, f.playerData.Energy);
        Assert.Equal((now - 50).ToString(), f.playerData.ReplyEnergyTime); // the part heart keeps its time

        f.playerData.ReplyEnergyTime = (now - 600 * 10).ToString(); // ten hearts due, three missing
        EngineHost.Run(2);
        // Ten intervals have passed, but energy stops at its maximum of 15, so only three hearts
        // are added.
        Assert.Equal(15, f.playerData.Energy);
    }
}
