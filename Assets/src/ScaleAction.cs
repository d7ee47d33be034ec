/*
 * Scales a Transform along AnimationCurves for a set time after a delay, as an ActionQueue
 * action: each axis of localScale takes its curve's value at the elapsed fraction of the time
 * (0 to 1); an axis whose curve is null keeps its scale. The object is shown from the first frame
 * past the delay, and Update returns true once the time has run out, leaving the curves' end
 * values.
 */
using UnityEngine;

/// <summary>
/// 定义物体缩放曲线动画
/// </summary>
public struct ScaleAction
{
    private Transform m_Transf;
    private AnimationCurve m_CurveX;
    private AnimationCurve m_CurveY;
    private AnimationCurve m_CurveZ;
    private float m_Time;
    private float m_TimeCount;
    private float m_Delay;

    public void Init(float time, AnimationCurve curveX, AnimationCurve curveY, AnimationCurve curveZ, Transform transf, float delay = 0)
    {
        m_Time = time;
        m_CurveX = curveX;
        m_CurveY = curveY;
        m_CurveZ = curveZ;
        m_Transf = transf;
        m_Delay = delay;
        m_TimeCount = 0;
    }

    public bool Update(float deltaTime)
    {
        m_TimeCount += deltaTime;
        if (m_TimeCount < m_Delay)
        {
            return false;
        }
        float rate = m_Time > 0 ? Mathf.Min((m_TimeCount - m_Delay) / m_Time, 1f) : 1f;
        Vector3 scale = m_Transf.localScale;
        m_Transf.localScale = new Vector3(
            m_CurveX != null ? m_CurveX.Evaluate(rate) : scale.x,
            m_CurveY != null ? m_CurveY.Evaluate(rate) : scale.y,
            m_CurveZ != null ? m_CurveZ.Evaluate(rate) : scale.z);
        if (!m_Transf.gameObject.activeSelf)
        {
            m_Transf.gameObject.SetActive(true);
        }
        return rate >= 1;
    }
}
