/*
 * Moves target from startPosition to endPosition every time seconds, then snaps back. With time 2
 * at Time.time 5, t is 0.5, the midpoint.
 */
using UnityEngine;

public class MovePositionAnim : MonoBehaviour
{

    public Vector3 startPosition;
    public Vector3 endPosition;
    public float time;
    public Transform target;
    void Update()
    {
        target.localPosition = Vector3.Lerp(startPosition, endPosition, (Time.time % time) / time);
    }
}
