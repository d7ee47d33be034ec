/*
 * Animates local scale per axis from curves sampled on a private clock, which can restart whenever
 * the object is enabled.
 */
using UnityEngine;

public class ScaleCurveAnim : MonoBehaviour
{
    public AnimationCurve yScalePath;
    public AnimationCurve zScalePath;
    public AnimationCurve xScalePath;
    public float speed;
    public float offset;
    public bool replayOnEnable;
    private float timeCount;
    void OnEnable()
    {
        if (replayOnEnable)
        {
            timeCount = 0;
        }
    }

    // Update is called once per frame
    void Update()
    {
        timeCount += Time.deltaTime;
        Vector3 scale = transform.localScale;
        bool scaleChange = false;
        if (yScalePath != null)
        {
            scaleChange = true;
            // Samples at timeCount * speed + offset; for example, with speed 2 and offset 0.5,
            // after 1 s the curves are read at 2.5.
            scale.y = yScalePath.Evaluate(timeCount * speed + offset);
        }
        if (xScalePath != null)
        {
            scaleChange = true;
            scale.x = xScalePath.Evaluate(timeCount * speed + offset);
        }
        if (zScalePath != null)
        {
            scaleChange = true;
            scale.z = zScalePath.Evaluate(timeCount * speed + offset);
        }
        // The transform is written only when at least one curve is assigned, so axes without a
        // curve keep their current scale.
        if (scaleChange)
        {
            transform.localScale = scale;
        }
    }
}
