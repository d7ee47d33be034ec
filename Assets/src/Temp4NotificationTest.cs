/*
 * Computes and logs the wait until the next 18:30 local time, and Stop cancels the local
 * notification with id 3.
 */
using System.Diagnostics;
using UnityEngine;
using LocalNotification = NotifierHelper;
using System;

public class Temp4NotificationTest : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

    public void Send()
    {
        DateTime Now = DateTime.Now;
        DateTime targetTimeOfDay = new DateTime(Now.Year, Now.Month, Now.Day, 18, 30, 0);
        TimeSpan delay = TimeSpan.FromSeconds(0);

        UnityEngine.Debug.Log("[LNPush]Now TimeOf Day：" + Now);
        UnityEngine.Debug.Log("[LNPush]Target TimeOfDay:" + targetTimeOfDay);

        // Once 18:30 has passed the target moves to tomorrow: at 20:00 the delay is 22h30, at
        // 10:00 it is 8h30, and at exactly 18:30 it is zero.
        if (Now > targetTimeOfDay)
        {
            delay = (new DateTime(Now.Year, Now.Month, Now.Day) + TimeSpan.FromDays(1) + TimeSpan.FromHours(18) + TimeSpan.FromMinutes(30)) - Now;
        }
        else
        {
            delay = targetTimeOfDay - Now;
        }

        UnityEngine.Debug.Log("[LNPush]Delay PushTime:" + delay);
        var test = Now + delay;
        UnityEngine.Debug.Log("[LNPush]push Welcome Back:  " + test);
    }

    public void Stop()
    {
        LocalNotification.CancelNotification(3);
    }
}
