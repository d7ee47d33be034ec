/*
 * Manages local notifications around focus changes. When the app loses focus it schedules an
 * energy-full reminder and daily reward reminders. When it regains focus it cancels pending
 * notifications, decides whether the last energy reminder was delivered, and queues sign-in or
 * welcome-back panels. OnApplicationFocus is the entry point and passes the same timestamp to
 * EnergyPushLogic and DailyRewardLogic. State is kept as tick-count strings in PlayerData, with
 * "0" meaning unset, plus the waitBack flag on this component.
 */
using System;
using LocalNotification = NotifierHelper;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NotificationTest : MonoBehaviour
{
    public PlayerData playerData;

    /// <summary>
    /// Fixed notification ids, so Stop can later cancel a scheduled notification by the same id.
    /// </summary>
    public const int EnergyPushID = 12;
    public const int WelcomePushID = 13;
    public const int CloudMessage = 14;
    public const int MusicPushID = 15;
    public const int UniversalPushID = 16;

    private bool waitBack;

    void Start()
    {
        ClearNotifications();
    }

    /// <summary>
    /// After the helper's own clear, ids 12, 13, 15 and 16 are also cancelled one by one; the cloud
    /// message id is not in this list.
    /// </summary>
    public void ClearNotifications()
    {
        Debug.Log("[LNPush]clear push");
        LocalNotification.ClearNotifications();
        Stop(EnergyPushID);
        Stop(WelcomePushID);
        Stop(MusicPushID);
        Stop(UniversalPushID);
    }

    public void PushEnergyReply(int s)
    {
        // time is used only for the log line. The notification is scheduled s seconds ahead under
        // EnergyPushID, so a later schedule or Stop with that id targets it.
        DateTime time = DateTime.Now + TimeSpan.FromSeconds(s);
        string msg = SimpleLocalization.Instance.GetText("Tap to play now");
        string title = SimpleLocalization.Instance.GetText("Energy fully recovered!");
        Debug.Log("出现满心push");
        LocalNotification.SendNotification(
            "AndroidCallback",
            "HeartReply",
            EnergyPushID,
            TimeSpan.FromSeconds(s),
            title,
            msg,
            new Color32(1, 1, 1, 1),
            true,
            true,
            true,
            "bigicon",
            "boing",
            "default"
        );

        Debug.Log($"push energy reply :{time}");
    }

    public static void ShowCloudMessage(string title, string msg)
    {
        Debug.Log("ShowCloudMessage");

        LocalNotification.SendNotification(
            "AndroidCallback",
            "Cloud",
            CloudMessage,
            0,
            title,
            msg,
            new Color32(1, 1, 1, 1),
            true,
            true,
            true,
            "bigicon",
            "boing",
            "default"
        );
    }

    public void Stop(int id)
    {
        LocalNotification.CancelNotification(id);
    }

    /// <summary>
    /// On losing focus, schedules the reminder unless pushes are disabled (delay -1) or one already
    /// finished today. On regaining focus, records the expected finish time only if it has passed.
    /// Example: delay 3600 and a pause at 10:00 store an expected 11:00; returning at 11:30 records
    /// 11:00 as the finish time, while returning at 10:30 records nothing. Either way the expected
    /// time is reset to "0".
    /// </summary>
    public void EnergyPushLogic(bool focus, DateTime now)
    {
        Debug.Log("Focus : " + focus);

        int delay = Facade.Instance.GetPushNotificationDelay;
        // A "0" finish time means no energy push has finished yet, so the install time is used as
        // the date for the comparisons below.
        if (playerData.EnergyPushFinishTime == "0")
        {
            playerData.EnergyPushFinishTime = playerData.InstallTime;
        }

        var finishTime = new DateTime(long.Parse(playerData.EnergyPushFinishTime));
        if (focus == false)
        {
            if (delay == -1 || finishTime.DayOfYear == now.DayOfYear)
            {
                Debug.Log("break energyPush");
                playerData.EnergyExpectPushFinishTime = "0";
                return;
            }

            DateTime expectTime = now + TimeSpan.FromSeconds(delay);
            playerData.EnergyExpectPushFinishTime = expectTime.Ticks.ToString();
            PushEnergyReply(delay);
            waitBack = true;
        }
        else
        {
            if (playerData.EnergyExpectPushFinishTime == "0")
            {
                return;
            }

            DateTime expectFinishTime = new DateTime(long.Parse(playerData.EnergyExpectPushFinishTime));
            if (finishTime.DayOfYear != now.DayOfYear && now > expectFinishTime)
            {
                playerData.EnergyPushFinishTime = playerData.EnergyExpectPushFinishTime;
                Debug.Log("上一次的满心push 成功");
                if (waitBack)
                {
                    waitBack = false;
                }
            }

            playerData.EnergyExpectPushFinishTime = "0";
        }
    }

    /// <summary>
    /// On losing focus, asks Facade to schedule both daily reward pushes. On regaining focus, a
    /// last sign-in on an earlier day takes priority over a welcome-back diamond on an earlier day.
    /// Outside the Menu scene, or on the first call, the panel is deferred by a flag that is read
    /// when Menu loads.
    /// </summary>
    public void DailyRewardLogic(bool focus, DateTime now, bool first)
    {
        if (Facade.LogEnabled)
            Debug.Log("PushWelcomeLogic");

        DateTime installTime = new DateTime(long.Parse(playerData.InstallTime));
        if (focus == false)
        {
            Facade.Instance.DailyRewardPush();
            Facade.Instance.DailyRewardPush2();
        }
        else
        {
            if (Facade.Instance.finalSignInTime.DayOfYear != now.DayOfYear
                && Facade.Instance.finalSignInTime < now)
            {
                playerData.FinalSignPushDateTime = now.Ticks.ToString();
                if (first || SceneManager.GetActiveScene().name != "Menu")
                {
                    Facade.Instance.showSignPanelOnMenuSceneLoaded = true;
                }
                else
                {
                    // A returning user sees the comeback panel first, and the sign-in panel is
                    // deferred to the next Menu load.
                    if (Facade.Instance.oldUserComeBack)
                    {
                        Facade.Instance.ShowOldUserComeBackPanel();
                        Facade.Instance.oldUserComeBack = false;
                        Facade.Instance.showSignPanelOnMenuSceneLoaded = true;
                    }
                    else
                    {
                        if (Facade.Instance.SignPanelShowAble())
                        {
                            Facade.Instance.AddPopoutDailyRewardPanel();
                        }
                    }
                }
            }
            else if (new DateTime(long.Parse(playerData.FinalWelcomeDiamondDateTime)).DayOfYear !=
                     now.DayOfYear && new
                         DateTime(long.Parse(playerData.FinalWelcomeDiamondDateTime)) < now)
            {
                if (SceneManager.GetActiveScene().name != "Menu")
                {
                    Facade.Instance.showWelcomeBackPanelOnMenuSceneLoaded = true;
                }
                else
                {
                    if (Facade.Instance.WelcomeBackPanelShowAble())
                    {
                        Facade.Instance.AddPopoutWelcomePanel();
                    }
                }
            }
            else
            {
                Debug.Log("sign true. diamond true");
            }
        }
    }


    public void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            ClearNotifications();
        }

        // Notifications are cleared before this guard, so they are cleared on focus even before
        // Facade is initialized.
        if (playerData == null || !Facade.Instance.inited)
        {
            return;
        }

        DateTime lastTime = new DateTime(long.Parse(playerData.PauseTimes));
        DateTime now = DateTime.Now;
        if ((now.DayOfYear != lastTime.DayOfYear) && focus)
        {
            playerData.pushheartcount1day = 0;
            playerData.pushlogincount1day = 0;
        }

        if (focus == false)
        {
            playerData.PauseTimes = now.Ticks.ToString();
        }
        else
        {
            // A pause-to-resume gap of three minutes or more, forward or backward, clears
            // NetTime's sync data.
            bool timeAbnormal = (now > lastTime) ? ((now - lastTime).TotalMinutes >= 3) : ((lastTime - now).TotalMinutes >= 3);

            if (timeAbnormal)
            {
                NetTime.Instance.ClearSyncData();
            }
        }

        if (Facade.LogEnabled)
            Debug.Log("CheckEnergyPushPush");

        EnergyPushLogic(focus, now);

        if (Facade.LogEnabled)
            Debug.Log("EnergyPushFinish");

        if (Facade.LogEnabled)
            Debug.Log("CallPushWelcomeLogic");
        long ticks = (now - lastTime).Ticks;
        if (ticks < 0)
        {
            ticks = -ticks;
        }

        // The reward logic runs on every focus loss. On focus gain it runs only after more than
        // five minutes away or a change of day. Eight or more days since FinalLogTime marks the
        // user as returning.
        if (focus == false || (ticks > TimeSpan.FromMinutes(5).Ticks) || (lastTime.DayOfYear != now.DayOfYear))
        {
            TimeSpan usertime = DateTime.Now - new DateTime(long.Parse(playerData.FinalLogTime));
            if (usertime.Days >= 8)
            {
                Facade.Instance.oldUserComeBack = true;
            }

            DailyRewardLogic(focus, now, false);
        }

        if (Facade.LogEnabled)
            Debug.Log("CallPushWelcomeLogicFinish");
    }
}
