/*
 * Records the rect's original edge offsets in Awake. When enableht is nonzero, Start then moves
 * the bottom edge up and the top edge down by `offset`, measured from those originals.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIRootSetup : MonoBehaviour
{
    private Vector2 minOffset;
    private Vector2 maxOffset;
    public float offset = 88f;

    void Awake()
    {
        RectTransform rt = this.transform as RectTransform;
        // Because the originals are stored, Start applies the inset from them rather than from
        // whatever offsets the rect has by then.
        minOffset = rt.offsetMin;
        maxOffset = rt.offsetMax;
    }

    public void Start()
    {

        // The field is reset here, so the inset used below is 88 units whatever value was
        // serialized.
        offset = 88f;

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
            rt.offsetMin = new Vector2(minOffset.x, minOffset.y + offset);
            rt.offsetMax = new Vector2(maxOffset.x, maxOffset.y - offset);
        }
    }
}
