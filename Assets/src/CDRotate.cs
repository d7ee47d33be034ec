/*
 * Spins the object about its local z axis at R times 20 degrees per second.
 */
using UnityEngine;

public class CDRotate : MonoBehaviour
{
    public int R;

    void Update()
    {
        transform.Rotate(R * new Vector3(0f, 0f, 1f) * Time.deltaTime * 20f, Space.Self);
    }
}
