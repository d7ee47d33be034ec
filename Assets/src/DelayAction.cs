/*
 * Counts elapsed time and reports when it passes a limit: with limit 1 and steps of 0.4, Update
 * first returns true on the third call.
 */
using UnityEngine;

public struct DelayAction
{
    private float m_TimeCount;

    private float m_Time;

    public DelayAction(float time)
    {
        m_TimeCount = 0;
        m_Time = time;
    }
    public void Init(float time)
    {
        m_Time = time;
        m_TimeCount = 0;
    }
    public bool Update(float deltaTime)
    {
        m_TimeCount += deltaTime;
        return m_TimeCount>m_Time;
    }
}
