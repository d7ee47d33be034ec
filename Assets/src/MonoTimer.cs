/*
 * Runs a once-per-second countdown of the span its caller gives (a span under a second finishes at
 * the first Update). Play or VIPPlay sets the span and marks the timer as living. Update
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
