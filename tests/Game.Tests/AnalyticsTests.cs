using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class AnalyticsTests
{
    [Fact]
    public void ALaunchStartsUmengWithTheEventsRaisedBeforeInOrderAndAppsFlyerAndUmengRecordsTheSession()
    {
        Launcher.Launch(TestWorld.NewFolder());
        PushEventButton.PushEvent("early_a", new Dictionary<string, string> { { "k", "1" } });
        PushEventButton.PushEvent("early_b");
        Assert.Empty(Umeng.Analytics.Events);
        List<string> queued = UmengSetup.eventNameList.ToList();
        Assert.True(Launcher.RunToMenu());
        List<string> names = Umeng.Analytics.Events.Select(e => e.Key).ToList();
        // The queue is replayed first, in the order raised.
        Assert.Equal(queued, names.Take(queued.Count));
        Assert.Equal(new[] { "early_a", "early_b" }, names.Where(n => n.StartsWith("early")));
        Assert.Equal("1", Umeng.Analytics.Events[names.IndexOf("early_a")].Value["k"]);

        // AppsFlyer starts when the set-up ends.
        Assert.True(AppsFlyer.Started);
        Assert.Equal("YOUR_APPSFLYER_DEV_KEY", AppsFlyer.DevKey);
        Assert.Equal("com.example.jrtt", AppsFlyer.AppId);

        // The app goes to the background and comes back: Umeng's session pauses and resumes.
        Assert.Empty(Umeng.Analytics.LifeCycle);
        EngineHost.ApplicationFocus(false);
        EngineHost.ApplicationPause(true);
        EngineHost.Run(2);
        EngineHost.ApplicationPause(false);
        EngineHost.ApplicationFocus(true);
        Assert.Equal(new[] { "pause", "resume" }, Umeng.Analytics.LifeCycle);
    }
}
