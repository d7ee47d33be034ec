/*
 * Spins the object around its z axis at speed degrees per second, starting from its rotation at
 * Start.
 */
using UnityEngine;

public class RotateGlow : MonoBehaviour
{
    Vector3 euler;
    public float speed;
    // Use this for initialization
    void Start()
    {
        euler = transform.localEulerAngles;
    }

    // Update is called once per frame
    void Update()
    {
        euler.z += Time.deltaTime * speed;
        transform.localEulerAngles = euler;

    }
}
