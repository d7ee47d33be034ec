/*
 * The end of a finished stage (prefab "pfb_EndAnim"). StageManager.PlayEndAnim places it 15 units
 * above the player and starts it; while it plays, StageManager keeps the player's controller on
 * playerParent. playerParent starts where the player is and rises into the end object, quicker as
 * it goes, over playTime seconds; then StageManager.OnEndAnimPlayEnd ends the stage and shows the
 * game over panel. Hiding it stops the animation.
 */
using UnityEngine;

public class EndAnim : MonoBehaviour
{
    public StageManager stageManager;

    public Transform playerParent;

    /// <summary>
    /// Seconds from StartPlay to OnEndAnimPlayEnd.
    /// </summary>
    public float playTime = 2f;

    /// <summary>
    /// How far below the end object the player is at the start (StageManager places it 15 above).
    /// </summary>
    public float riseDistance = 15f;

    private float timeCount;
    private bool playing;

    public void StartPlay()
    {
        timeCount = 0;
        playing = true;
        playerParent.localPosition = Vector3.down * riseDistance;
    }

    void OnDisable()
    {
        playing = false;
    }

    void Update()
    {
        if (!playing)
        {
            return;
        }
        timeCount += Time.deltaTime;
        float rate = Mathf.Clamp01(timeCount / playTime);
        playerParent.localPosition = Vector3.down * riseDistance * (1 - rate * rate);
        if (rate >= 1)
        {
            playing = false;
            stageManager.OnEndAnimPlayEnd();
        }
    }
}
