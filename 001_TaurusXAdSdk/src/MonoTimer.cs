/*
 * Runs a once-per-second countdown whose length comes from the player's heart expiry time, which
 * is stored as a tick count. Play or VIPPlay sets the span and marks the timer as living. Update
 * then measures whole seconds elapsed since the start time and raises onUpdate with the remaining
 * span whenever that second changes. It raises onFinish once when the span is used up. Stop only
 * clears the flag, so the next Play recomputes everything.
 */
using UnityEngine;
using System;

public class MonoTimer : MonoBehaviour
{
    public event Action<TimeSpan> onUpdate;
    public event Action<DateTime> onFinish;

    private DateTime startTime;
    private TimeSpan intervalTime;
    private long intervalTotalSeconds;
    private long cacheIntervalTotalSeconds;
    [SerializeField]
    private bool flag = false;
    public bool living { get { return flag; } }
    /// <summary>
    /// Starts only when the timer is not running; a countdown already in progress is left
    /// untouched.
    /// </summary>
    public void StartOnDisbaled(DateTime start, TimeSpan delay)
    {
        if (!flag)
        {
            Play(start, delay);
        }
    }
    public void Stop()
    {
        flag = false;
    }
    public void Play(DateTime start, TimeSpan delay)
    {
        startTime = start;
        intervalTime = delay;
        DateTime now = DateTime.Now;
        // The delay argument is replaced by the time left until the stored expiry, for example 90
        // minutes ahead gives 5400 seconds. A past expiry gives zero, so the first Update finishes
        // at once.
        DateTime endTime = new DateTime(long.Parse(Facade.Instance.playerData.ExpirationTime4Heart));
        double tempDaysSpan = 0;
        if (endTime > now)
        {
            tempDaysSpan = (endTime - now).TotalDays;
        }
        delay = TimeSpan.FromDays(tempDaysSpan);
        intervalTotalSeconds = (long)delay.TotalSeconds;
        cacheIntervalTotalSeconds = 0;
        flag = true;

        if (onUpdate != null)
        {
            onUpdate(delay);
        }
    }


    public void VIPPlay(DateTime start, TimeSpan delay)
    {
        startTime = start;
        intervalTime = delay;
        DateTime now = DateTime.Now;
        DateTime endTime = new DateTime(long.Parse(Facade.Instance.playerData.ExpirationTime4Heart));
        double tempDaysSpan = 0;
        if (endTime > now)
        {
            tempDaysSpan = (endTime - now).TotalDays;
        }
        delay = TimeSpan.FromDays(tempDaysSpan);
        intervalTotalSeconds = (long)delay.TotalSeconds;
        cacheIntervalTotalSeconds = 0;
        flag = true;

        if (onUpdate != null)
        {
            onUpdate(delay);
        }

    }

    private void Update()
    {
        if (!flag)
        {
            return;
        }
        long second = (long)(DateTime.Now - startTime).TotalSeconds;
        if (second >= intervalTotalSeconds)
        {
            flag = false;
            if (onFinish != null)
            {
                onFinish(startTime + intervalTime);
            }
        }
        else
        {
            if (cacheIntervalTotalSeconds != second && onUpdate != null)
            {
                onUpdate(TimeSpan.FromSeconds(intervalTotalSeconds - second));
            }
        }
        cacheIntervalTotalSeconds = second;
    }
}
