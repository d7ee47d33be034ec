using System;
using System.Collections.Generic;

enum LoadActionMode
{
    finish = 0,
    failed = 1,
    progress = 2,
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
    public Dictionary<LoadActionMode, LoadAction> loadActionDict = new Dictionary<LoadActionMode, LoadAction>();
}
