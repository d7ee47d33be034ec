/*
 * Scrolls a text rect back and forth inside a narrower view, pausing stopTime seconds at each end.
 * Rolling starts once the text is wider than the view. It stops, with the text reset to its
 * origin, once the view is wider again. AddRollAction registers callbacks for those two moments.
 * Widths come from sizeDelta, which equals the real width only for non-stretching anchors.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoRollText : MonoBehaviour
{
    public RectTransform view;
    public RectTransform text;
    public float speed;
    public int dir = 1;
    public float stopTime = 0.5f;


    public  bool roll;
     System.Action onStopRoll;
     System.Action onStartRoll;
    public bool enableRollAction;

     float timeCount = -1;
    /// <summary>
    /// Callbacks run only while enableRollAction is true, and a later call replaces both earlier
    /// callbacks.
    /// </summary>
    public void AddRollAction(System.Action stop, System.Action start)
    {
        onStartRoll = start;
        onStopRoll = stop;
        enableRollAction = true;
    }

    // Update is called once per frame
    void Update()
    {
        timeCount -= Time.deltaTime;
        if (timeCount > 0)
        {
            return;
        }
        if (roll)
        {
            if (view.sizeDelta.x > text.sizeDelta.x)
            {
                text.anchoredPosition = Vector3.zero;
                if (enableRollAction)
                {
                    onStopRoll?.Invoke();
                }
                roll = false;
                dir = -1;
                return;
            }
            Vector2 pos = text.anchoredPosition;

            pos.x += dir * speed * Time.deltaTime;
            if (dir == -1)
            {
                // Turn back once the text's right edge comes inside the view. With view 200 and
                // text 300 this happens when pos.x drops below -100, and that overshooting
                // position is still applied below.
                if (pos.x + text.sizeDelta.x < view.sizeDelta.x)
                {
                    dir = 1;
                    timeCount = stopTime;
                }
            }
            else
            {
                if (pos.x > 0)
                {
                    dir = -1;
                    timeCount = stopTime;
                }
            }
            text.anchoredPosition = pos;
        }
        else
        {

            if (view.sizeDelta.x < text.sizeDelta.x)
            {
                roll = true;
                if (enableRollAction)
                {
                    onStartRoll?.Invoke();
                }
                text.anchoredPosition = Vector3.zero;
                dir = -1;
            }
        }
    }

}
