/*
 * Holds the callbacks of asset loads: a LoadAction stores optional finish, failure and progress
 * handlers and calls each only if it is set, and a LoadActionGroup maps enum keys to those
 * actions.
 */
using System;
using System.Collections.Generic;

public enum LoadActionMode
{
    finish = 0,
    failed = 1,
    progress = 2,
    // Who asked for a load: each keeps its own callbacks in a LoadActionGroup.
    None,
    Task,
    StageLoad,
    TryListen,
}

class LoadAction
{
    public Action finishEvent;
    public Action<string> failedEvent;
    public Action<float> progressEvent;

    public void CallFinishEvent()
    {
        if (this.finishEvent != null)
        {
            this.finishEvent();
        }
    }
    public void CallFailedEvent(string s)
    {
        if (this.failedEvent != null)
        {
            this.failedEvent(s);
        }
    }
    public void CallProgressEvent(float f)
    {
        if (this.progressEvent != null)
        {
            this.progressEvent(f);
        }
    }
}

class LoadActionGroup
{
    /// <summary>
    /// The dictionary starts empty and holds at most one LoadAction per key.
    /// </summary>
    public Dictionary<LoadActionMode, LoadAction> loadActionDict = new Dictionary<LoadActionMode, LoadAction>();
}
