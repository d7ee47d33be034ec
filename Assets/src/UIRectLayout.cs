/*
 * Picks an enableht value from a switch on the device model; when it is nonzero, this rect grows
 * by `offset` units at both the bottom and the top edges.
 */
using UnityEngine;

public class UIRectLayout : MonoBehaviour
{
    public float offset = 132f;

    void Start()
    {
        int enableht = 0;
        switch (SystemInfo.deviceModel)
        {
            default:
                enableht = 0;
                break;
        }
        if (enableht != 0)
        {
            RectTransform rt = this.transform as RectTransform;
            rt.offsetMin = new Vector2(rt.offsetMin.x, rt.offsetMin.y - offset);
            rt.offsetMax = new Vector2(rt.offsetMax.x, rt.offsetMax.y + offset);
        }
    }

}
