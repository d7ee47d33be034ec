/*
 * Moves a Transform in a straight line from a start point to an end point over a set time after a
 * delay, as an ActionQueue action: arm it with the constructor or Init, then hand its Update to a
 * node. Update shows the object from the first frame past the delay, and at the end it may hide
 * the object and runs the end callback. The Init taking disableOnAnimFinish and endAction works as
 * Move2TargetFixUI (world space unless told otherwise); the constructor and the Init with named
 * options move UI elements by local position.
 */
using System;
using UnityEngine;

/// <summary>
/// 定义物体在指定时间内从起点线性移动至终点
/// </summary>
public struct MoveAction
{
    private Transform m_Transf;
    private float m_TimeCount;
    private float m_Time;
    private Vector3 m_StartPosition;
    private Vector3 m_TargetPosition;
    private bool m_DisableOnAnimFinish;
    private Action m_EndAction;
    private bool m_WorldSpace;
    private float m_Delay;
    private bool m_CanvasGroupAlpha;

    /// <summary>
    /// Local-space move without delay or callback.
    /// </summary>
    public MoveAction(Transform transf, float time, Vector3 startPosition, Vector3 targetPosition)
    {
        m_Transf = transf;
        m_TimeCount = 0;
        m_Time = time;
        m_StartPosition = startPosition;
        m_TargetPosition = targetPosition;
        m_DisableOnAnimFinish = false;
        m_EndAction = null;
        m_WorldSpace = false;
        m_Delay = 0;
        m_CanvasGroupAlpha = false;
    }

    public void Init(Transform transf, float time, Vector3 startPosition, Vector3 targetPosition, bool disableOnAnimFinish,
         Action endAction, bool worldSpace = true, float delay = 0)
    {
        this = new MoveAction(transf, time, startPosition, targetPosition);
        m_DisableOnAnimFinish = disableOnAnimFinish;
        m_EndAction = endAction;
        m_WorldSpace = worldSpace;
        m_Delay = delay;
    }

    /// <summary>
    /// Local-space move for UI. With canvasGroupAlpha the object's visibility is left to its
    /// CanvasGroup alpha (driven by another action), so the move does not activate it.
    /// </summary>
    public void Init(Transform transf, float time, Vector3 startPoint, Vector3 endPoint, bool disableOnEnd = false,
         float delay = 0, Action onComplete = null, bool canvasGroupAlpha = false)
    {
        this = new MoveAction(transf, time, startPoint, endPoint);
        m_DisableOnAnimFinish = disableOnEnd;
        m_EndAction = onComplete;
        m_Delay = delay;
        m_CanvasGroupAlpha = canvasGroupAlpha;
    }

    private void SetPos(Vector3 pos)
    {
        if (m_WorldSpace)
        {
            m_Transf.position = pos;
        }
        else
        {
            m_Transf.localPosition = pos;
        }
    }

    /// <summary>
    /// Advances the move by deltaTime; returns true on the frame it reaches the end point.
    /// </summary>
    public bool Update(float deltaTime)
    {
        m_TimeCount += deltaTime;
        if (m_TimeCount < m_Delay)
        {
            return false;
        }
        float rate = m_Time > 0 ? (m_TimeCount - m_Delay) / m_Time : 1f;
        SetPos(Vector3.Lerp(m_StartPosition, m_TargetPosition, rate));
        if (!m_CanvasGroupAlpha && !m_Transf.gameObject.activeSelf)
        {
            m_Transf.gameObject.SetActive(true);
        }
        if (rate < 1)
        {
            return false;
        }
        if (m_DisableOnAnimFinish)
        {
            m_Transf.gameObject.SetActive(false);
        }
        if (m_EndAction != null)
        {
            m_EndAction();
        }
        m_Transf = null;
        m_EndAction = null;
        return true;
    }
}
