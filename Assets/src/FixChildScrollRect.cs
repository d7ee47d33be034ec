/*
 * Grows this RectTransform's height by the extra height the screen has beyond 1920 once scaled to
 * a width of 1080; screens that are no taller keep their size.
 */
using UnityEngine;
using UnityEngine.UI;

public class FixChildScrollRect : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        float rx = 1080f / Screen.width;
        // Example: 1080x2340 gives rx 1 and rh 420, so 420 is added; 1440x2560 gives rx 0.75 and
        // rh 0, so nothing changes. The int cast drops any fraction.
        int rh = (int)(Screen.height * rx) - 1920;
        if (rh > 0)
        {
            RectTransform rect = transform as RectTransform;
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, rect.sizeDelta.y + rh);
        }
    }
}
