/*
 * Plays a timed sprite tween from startColor and startSize to finishColor and finishSize,
 * reporting progress through changeColorAction with the two indices given to PlayAnim. Update
 * lerps by timeCount / time; once time is exceeded, it hides the sprite, reports 1 and stops. Open
 * shows the object with the sprite hidden, and Close deactivates it. changeColorAction is invoked
 * without a null check, so it must be set before PlayAnim.
 */
using System;
using UnityEngine;

///仅仅处理颜色和大小
public class ColorTransitionAnim : MonoBehaviour
{
    public float time;
    private float timeCount = 0;

    public Color startColor;
    public Color finishColor;

    public Vector3 startSize;
    public Vector3 finishSize;

    private SpriteRenderer sr;

    public Action<int, int, float> changeColorAction;

    public bool playing = false;

    private int m_startIndex;
    private int m_targetIndex;
    private float _stageSpeed;

    void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
    }

    public void PlayAnim(int startIndex, int targetIndex, float stageSpeed)
    {
        _stageSpeed = stageSpeed;
        playing = true;
        timeCount = 0;

        this.m_startIndex = startIndex;
        this.m_targetIndex = targetIndex;
        sr.enabled = true;
        transform.localScale = startSize;
        sr.color = startColor;
    }

    public void Open()
    {
        playing = false;
        sr.enabled = false;
        this.gameObject.SetActive(true);
    }

    public void Close()
    {
        playing = false;
        this.gameObject.SetActive(false);
    }

    void Update()
    {
        if (playing == false)
        {
            return;
        }

        timeCount += Time.deltaTime;
        // With time 0, the first frame already exceeds it, so the only call made reports 1.
        if (timeCount > time)
        {
            sr.enabled = false;
            this.changeColorAction(this.m_startIndex, this.m_targetIndex, 1);
            playing = false;
        }
        else
        {
            float tRate = timeCount / time;
            sr.color = Color.Lerp(startColor, finishColor, tRate);
            this.transform.localScale =
              Vector3.Lerp(startSize, finishSize, tRate);

            this.changeColorAction(
                this.m_startIndex, this.m_targetIndex, tRate);
        }
    }
}
