/*
 * Each LateUpdate, places this object at the target's position mirrored across x = xpoint: xpoint
 * 2 with target x 5 gives x -1.
 */
using UnityEngine;

public class MirrorPosition : MonoBehaviour
{
    public float xpoint;

  
    public Transform target;

 
    void LateUpdate()
    {
        Vector3 pos = target.position;
        pos.x = xpoint + (xpoint - pos.x);
        this.transform.position = pos;
    }
}
