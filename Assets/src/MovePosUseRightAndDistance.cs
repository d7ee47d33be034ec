/*
 * Editor context action that shifts the object along its right axis.
 */
using UnityEngine;

public class MovePosUseRightAndDistance : MonoBehaviour
{
    public float distance;

    [ContextMenu("Move")]
    public void Move()
    {
        transform.position += transform.right * distance;
    }
}
