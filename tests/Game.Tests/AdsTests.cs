using UnityEngine;
using Xunit;

public class AdsTests
{
    /// <summary>A launch that goes online once the configs are read, before the ad SDK starts (so no other
    /// service is asked), and runs until the SDK has loaded its first ads.</summary>
    private static void LaunchOnline()
    {
        Launcher.Launch(TestWorld.NewFolder());
        Assert.True(EngineHost.RunUntil(() => BuAdSDK.instance != null));
        EngineHost.InternetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        Assert.True(Launcher.RunToMenu());
        Assert.True(EngineHost.RunUntil(() => BuAdSDK.instance.IsRewardReady() && BuAdSDK.instance.IsIntersitialReady()));
    }

    [Fact]
    public void RewardedAdForR0Gives20Diamonds()
    {
        LaunchOnline();
        int diamonds = Facade.Instance.playerData.Diamond;
        // The game-over button's handler: it notes where the diamonds fly from and raises "ShowRewardAD" for "r0".
        AdsManager.Instance.GetComponent<AdsEvent>().ShowReward_GameOverPanel_20Diamonds(Facade.Instance.PlayerItemPanelDiamondImageTransf);
        EngineHost.RunSeconds(3);
        Assert.Equal(diamonds + 20, Facade.Instance.playerData.Diamond);
    }

    [Fact]
    public void InterstitialShowsOnlyWhenInsAdConfigPacingAllows()
    {
        LaunchOnline();
        Facade facade = Facade.Instance;
        int Shown(int plays) { facade.PlayToInsAd = plays; facade.TryShowInsAD(); EngineHost.RunSeconds(1); return AdsManager.Instance.ShowInsertAdCount; }
        // First-open session: after more than FirstAdiCount (5) plays. Then by time (none shown yet by time, so at
        // once), and within GameTime (90 s) only after more than PlayCounttoIns (3) plays.
        Assert.Equal(new[] { 0, 1, 2, 2, 3 }, new[] { Shown(5), Shown(6), Shown(0), Shown(3), Shown(4) });
    }
}
