/*
 * Moves the object's y coordinate along an animation curve over time, in world or local space, and
 * keeps x and z unchanged.
 */
using UnityEngine;

public class PositionCurveAnim : MonoBehaviour
{
    public float speed;
    public float offset;
    public AnimationCurve yPath;
    float timeCount;
    public bool replayOnEnable;
    public bool worldSpace = true;
    /// <summary>
    /// Update does not run while disabled, so without replayOnEnable the timer resumes from its
    /// last value.
    /// </summary>
    private void OnEnable()
    {
        if(replayOnEnable)
        {
            timeCount = 0;
        }
    }
    void Update()
    {
        // The curve is sampled at timeCount*speed+offset: with speed 2 and offset 0.5, after one
        // second it samples 2.5.
        timeCount += Time.deltaTime;
        if (!worldSpace)
        {
            Vector3 pos = transform.localPosition;
            transform.localPosition = new Vector3(pos.x, yPath.Evaluate(timeCount * speed + offset), pos.z);
        }
        else
        {
            Vector3 pos = transform.position;
            transform.position = new Vector3(pos.x, yPath.Evaluate(timeCount * speed + offset), pos.z);
        }

    }
}
