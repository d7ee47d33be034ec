/*
 * Drives the z rotation from a curve sampled at Time.time times speed, keeping the x and y angles
 * read in Awake.
 */
using UnityEngine;

public class RotationCurveAnim : MonoBehaviour
{
    public AnimationCurve zPath;
    public float speed = 1f;
    Vector3 euler;
    private void Awake()
    {
        euler = transform.eulerAngles;
    }
    // Update is called once per frame
    void Update()
    {
        float z = zPath.Evaluate(Time.time * speed);

        if (z != euler.z)
        {
            euler.z = z;
            transform.eulerAngles = euler;
        }
    }
}
