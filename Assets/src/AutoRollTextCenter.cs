/*
 * Scrolls a text rect between two mirrored localPosition offsets inside a narrower view, pausing
 * stopTime seconds at each end. The offsets are computed only when rolling begins. A width change
 * while rolling is therefore ignored until the text fits again and rolling restarts.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoRollTextCenter : MonoBehaviour
{
    public RectTransform view;
    public RectTransform text;
    public float speed;
    public int dir = 1;
    public float stopTime = 0.5f;


    public bool roll;
    float timeCount = -1;

    float startX;
    float endX;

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
                text.localPosition = Vector3.zero;
                roll = false;
                dir = -1;
                return;
            }
            Vector3 pos = text.localPosition;

            pos.x += dir * speed * Time.deltaTime;
            if (dir == -1)
            {
                if (pos.x < endX)
                {
                    dir = 1;
                    timeCount = stopTime;
                }
            }
            else
            {
                if (pos.x > startX)
                {
                    dir = -1;
                    timeCount = stopTime;
                }
            }
            text.localPosition = pos;
        }
        else
        {

            if (view.sizeDelta.x < text.sizeDelta.x)
            {
                roll = true;
                // Half the overflow. Text 300 wide in a 200 view gives startX 50 and endX -50.
                // With shared centres, the text starts with its left edge on the view's left edge
                // and travels 100 units.
                startX = (text.sizeDelta.x - view.sizeDelta.x) / 2;
                endX = -startX;
                text.localPosition = new Vector3(startX, 0, 0);
                dir = -1;
            }
        }
    }

}
