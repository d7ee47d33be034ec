/*
 * Moves a Transform in a straight line from a start point to a target fetched once from a
 * callback, over a set time after a delay. The constructor or Init arms it. Each Update lerps and
 * applies the position and shows the object, and at the end it may hide the object, runs the end
 * callback and drops its references.
 */
using System;
using UnityEngine;

/// <summary>
/// 定义物体在指定时间内线性移动至目标位置
/// </summary>
public struct Move2TargetFixUI
{
    private Transform m_Transf;
    private float m_TimeCount;
    /// <summary>
    /// 花费的总时间
    /// </summary>
    private float m_Time;
    private Vector3 m_startPosition;
    private Vector3 m_targetPosition;
    private bool m_disableOnAnimFinish;
    private Action m_EndAction;
    private float m_Delay;

    private bool m_WorldSpace;
    private bool m_getPos;
    private Func<Vector3> m_getPosAction;
    public Move2TargetFixUI(Transform transf, float time, Vector3 startPosition,Func<Vector3> getPos, bool disableOnAnimFinish,
         Action endAction,bool worldSpace = true, float delay = 0)
    {
        m_Time = time;
        m_Transf = transf;
        m_TimeCount = 0;
        m_startPosition = startPosition;
        m_disableOnAnimFinish = disableOnAnimFinish;
        m_EndAction = endAction;
        m_WorldSpace = worldSpace;
        m_Delay = delay;

        m_getPosAction = getPos;
        m_targetPosition = Vector3.zero;
        // The target is fetched on the first Update rather than here.
        m_getPos = true;
    }

    public void Init(Transform transf, float time, Vector3 startPosition, Func<Vector3> getPos, bool disableOnAnimFinish,
         Action endAction, bool worldSpace = true,float delay = 0)
    {
        m_Time = time;
        m_Transf = transf;
        m_TimeCount = 0;
        m_startPosition = startPosition;
        m_disableOnAnimFinish = disableOnAnimFinish;
        m_EndAction = endAction;
        m_WorldSpace = worldSpace;
        m_Delay = delay;
        m_getPosAction = getPos;
        m_getPos = true;
    }

    /// <summary>
    /// 设置位置
    /// </summary>
    /// <param name="pos"></param>
    private void SetPos(Vector3 pos)
    {
        if(m_WorldSpace)
        {
            m_Transf.position = pos;
        }
        else
        {
            m_Transf.localPosition = pos;
        }
    }

    /// <summary>
    /// UI更新位移
    /// </summary>
    /// <param name="deltaTime">本帧经过的时间</param>
    public bool Update( float deltaTime)
    {
        if(m_getPos)
        {
            m_targetPosition = m_getPosAction();
            m_getPos = false;
        }
        m_TimeCount += deltaTime;
        if(m_TimeCount < m_Delay)
        {
            return false;
        }
       
        // Lerp clamps the factor to 0..1, so the last frame lands exactly on the target, and time
        // 2 with no delay and 1 s counted puts the object halfway.
        Vector3 pos = Vector3.Lerp(m_startPosition, m_targetPosition, (m_TimeCount - m_Delay) / m_Time);
        SetPos(pos);
        // The object is shown from the first frame past the delay.
        if(!m_Transf.gameObject.activeSelf)
        {
            m_Transf.gameObject.SetActive(true);
        }
        // This test is strict, so a count exactly equal to the time finishes one frame later.
        if (m_TimeCount - m_Delay > m_Time)
        {
            if(m_disableOnAnimFinish)
                m_Transf.gameObject.SetActive(false);
            if (m_EndAction != null)
            {
                m_EndAction();
            }
            // Update must not be called again after it returns true, because the Transform is now
            // null.
            m_Transf = null;
            m_EndAction = null;
            return true;
        }
        return false;
    }

    public void OnRecycled()
    {
        m_Transf = null;
    }
}
