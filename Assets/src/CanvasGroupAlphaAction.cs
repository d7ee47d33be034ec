/*
 * Drives a CanvasGroup's alpha from an AnimationCurve for a set time after a delay, and Update
 * returns true once the move is finished.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 定义CanvasGroup的Alpha曲线渐变动画
/// </summary>
public struct CanvasGroupAlphaAction
{
    private AnimationCurve m_Curve;
    private CanvasGroup m_Image;

    private float m_Time;
    private float m_TimeCount;
    private float m_Delay;
    public CanvasGroupAlphaAction(CanvasGroup image, AnimationCurve curve, float time, float delay)
    {
        this.m_Image = image;
        this.m_Curve = curve;
        this.m_Delay = delay;
        this.m_Time = time;
        this.m_TimeCount = 0;
    }

    public bool Update(float dt)
    {
        // As this is a struct, the running count lives only in the copy Update is called on, so
        // the owner must keep reusing that same copy.
        m_TimeCount += dt;
        if (m_TimeCount < m_Delay)
        {
            return false;
        }

        float rate = (m_TimeCount - m_Delay) / m_Time;
        m_Image.alpha = m_Curve.Evaluate(rate);
        return rate >= 1;
    }
}
