/*
 * Runs a three-second countdown shown as whole seconds, then hides the panel and calls
 * Facade.StartPlay once.
 */
using UnityEngine;
using UnityEngine.UI;
public class StartByTimeCountPanel : MonoBehaviour
{
    public Text timeCountText;
    bool playing = false;
    public float timeCount = 3;
    public void StartTimeCount()
    {
        timeCount = 3;
        playing = false;
        timeCountText.text = timeCount.ToString();
        playing = true;
    }

    private void Update()
    {

        if (playing)
        {
            timeCount -= Time.deltaTime;
            // The display rounds up: 2.4 seconds left shows 3, and 0.2 shows 1.
            timeCountText.text = ((int)timeCount + 1).ToString();
            if (timeCount < 0)
            {
                playing = false;
                gameObject.SetActive(false);
                Facade.Instance.StartPlay();
            }
        }
    }
}
