using System;
using System.IO;
using UnityEngine;
using Xunit;

public class NotificationTests
{
    [Fact]
    public void LowEnergySchedulesTheEnergyNotificationAndFullEnergyCancelsItAndTheDailyPushKeepsItsText()
    {
        TestWorld.LaunchToMenu();
        PlayerData data = Facade.Instance.playerData;
        // One energy push a day, none on the install day: the last one went out yesterday.
        data.EnergyPushFinishTime = DateTime.Now.AddDays(-1).Ticks.ToString();
        data.Energy = 5;
        EngineHost.ApplicationFocus(false);
        NotifierHelper.Scheduled energy = NotifierHelper.Notifications.Find(n => n.Id == NotificationTest.EnergyPushID);
        // Ten hearts short, one every replyInterval (600 s).
        Assert.InRange((energy.FireTime - DateTime.Now).TotalSeconds, 5990, 6000);
        // The daily reward push carries the title and text of the player's channel line, whole.
        string[] push = File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "PushConfig.txt"))[4 + data.Channel[0] - 'A'].Split('，');
        NotifierHelper.Scheduled reward = NotifierHelper.Notifications.Find(n => n.Id == 16);
        Assert.Equal(new[] { push[0], push[1] }, new[] { reward.Title, reward.Text });
        Assert.Contains("r", reward.Text);
        EngineHost.ApplicationFocus(true);
        Assert.DoesNotContain(NotifierHelper.Notifications, n => n.Id == NotificationTest.EnergyPushID);
        data.Energy = 15;
        EngineHost.ApplicationFocus(false);
        Assert.DoesNotContain(NotifierHelper.Notifications, n => n.Id == NotificationTest.EnergyPushID);
    }
}
