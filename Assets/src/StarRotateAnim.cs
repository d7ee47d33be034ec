/*
 * Each frame samples colorCurve at shifted, scaled time to set the image alpha, then maps that
 * same alpha to a 0–360 degree z rotation, so fade and spin move together; timeOffset lets copies
 * run out of phase.
 */
using UnityEngine;
using UnityEngine.UI;
public class StarRotateAnim : MonoBehaviour
{
    public float speed;
    public AnimationCurve colorCurve;
    public Image image;
    Color color;
    public float timeOffset;
    Vector3 euler;
    private void OnEnable()
    {
        euler = transform.eulerAngles;
        color = image.color;
    }
    private void Update()
    {
        color.a = colorCurve.Evaluate((Time.time + timeOffset) * speed);
        image.color = color;
        euler.z = Mathf.Lerp(0,360,color.a);
        transform.eulerAngles = euler;
    }
}
