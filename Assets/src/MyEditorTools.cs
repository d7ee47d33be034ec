/*
 * Editor context actions that log this object's direct child count and the summed pointCount of
 * every BeatPoint beneath it.
 */
using UnityEngine;

public class MyEditorTools : MonoBehaviour
{
    [ContextMenu("LogChildCount")]
    public void LogChildCount()
    {
        Debug.Log(transform.childCount);
    }

    [ContextMenu("LogBeatPointCount")]
    public void LogBeatPointCount()
    {
        int sum = 0;
        var points = transform.GetComponentsInChildren<BeatPoint>();
        foreach (var item in points)
        {
            sum += item.pointCount;
        }
        Debug.Log(sum);
    }
}
