/*
 * Tints an Image along a Gradient for a set time after a delay, and the owner calls Update each
 * frame until it returns true.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 定义Image颜色渐变动画
/// </summary>
public struct ImageColorAction
{
    private Gradient m_Gradient;
    private Image m_Image;

    private float m_Time;
    private float m_TimeCount;
    private float m_Delay;
    public ImageColorAction(Image image, Gradient gradient, float time, float delay)
    {
        this.m_Image = image;
        this.m_Gradient = gradient;
        this.m_Delay = delay;
        this.m_Time = time;
        this.m_TimeCount = 0;
    }

    public bool Update(float dt)
    {
        m_TimeCount += dt;
        if (m_TimeCount < m_Delay)
        {
            return false;
        }

        // This is the fraction of time past the delay: delay 0.5, time 2 and 1.5 s counted give
        // 0.5, and it can exceed 1 on the last frame.
        float rate = (m_TimeCount - m_Delay) / m_Time;
        m_Image.color = m_Gradient.Evaluate(rate);
        return rate >= 1;
    }
}
