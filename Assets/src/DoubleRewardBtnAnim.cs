/*
 * Shows the entries of goList one at a time, stepping every `speed` seconds and wrapping from the
 * last entry back to 0.
 */
using UnityEngine;

public class DoubleRewardBtnAnim : MonoBehaviour
{
    public GameObject[] goList;
    public float speed;
    private float timeCount;
    public int index;
    void OnEnable()
    {
        timeCount = 0f;
    }
    void Update()
    {
        timeCount += Time.deltaTime;

        if (timeCount > speed)
        {
            // Subtracting keeps the overshoot, so with speed 0.5 a frame reaching 0.53 carries
            // 0.03 on; at most one step happens per frame.
            timeCount -= speed;

            // Assumes the entry at `index` is the visible one; `index` is public, so the start
            // entry can be set from outside.
            goList[index].SetActive(false);
            index = index + 1 < goList.Length ? index + 1 : 0;
            goList[index].SetActive(true);
        }
    }
}
