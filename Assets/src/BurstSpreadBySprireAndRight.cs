/*
 * Pooled burst effect. Awake records each sprite's local start position, and Play sets a
 * horizontal sign and restarts the timer. For maxTime seconds, Update colours every sprite from
 * gradient and pushes it from its start along its own right vector, with x scaled by rightDir, by
 * distance times distanceCurve; then the object recycles itself.
 */
using UnityEngine;

public class BurstSpreadBySprireAndRight : MonoObjectPoolAble
{
    public float time = 0;
    public float maxTime;
    /// <summary>
    /// 扩散范围
    /// </summary>
    public float distance;

    /// <summary>
    /// 精灵包
    /// </summary>
    public SpriteRenderer[] srArray;


    public float rightDir;

    /// <summary>
    /// 扩散曲线
    /// </summary>
    public AnimationCurve distanceCurve;

    public Gradient gradient;

    private Vector3[] startPos;

    public void Awake()
    {
        startPos = new Vector3[this.srArray.Length];
        for (int i = 0; i != startPos.Length; ++i)
        {
            startPos[i] = srArray[i].transform.localPosition;
        }
    }

    public void Play(float rightDir)
    {
        this.rightDir = rightDir;
        this.time = 0;
    }

    void Update()
    {
        if (time < maxTime)
        {
            time += Time.deltaTime;

            // Example: with maxTime 0.5, at time 0.25 both gradient and distanceCurve are sampled
            // at 0.5.
            float tRate = time / maxTime;
            for (int i = 0; i != srArray.Length; ++i)
            {
                srArray[i].color = gradient.Evaluate(tRate);
                var v = this.srArray[i].transform.right;
                v.x *= this.rightDir;
                this.srArray[i].transform.localPosition = startPos[i] + v * distance * distanceCurve.Evaluate(tRate);
            }

            // Recycling happens only on the frame time passes maxTime; isPlaying turns false at
            // the same point.
            if (time > maxTime)
            {
                this.Recycle();
            }
        }
    }

    public bool isPlaying
    {
        get { return this.time < maxTime; }
    }
}
