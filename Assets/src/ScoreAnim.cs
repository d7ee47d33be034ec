/*
 * Plays a one-shot uniform scale pulse: Play starts at the curve's first value, and Update follows
 * scaleCurve over time seconds and then settles the scale at 1.
 */
using UnityEngine;

public class ScoreAnim : MonoBehaviour
{

    public AnimationCurve scaleCurve;
    public float time;

    bool play;
    float timeCount;

    [ContextMenu("Play")]
    public void Play()
    {
        timeCount = 0f;
        float s = scaleCurve.Evaluate(0f);
        transform.localScale = new Vector3(s, s, s);
        play = true;
    }

    // Update is called once per frame
    void Update()
    {
        
        if (play)
        {
            timeCount += Time.deltaTime;
            float s = 1f;
            // Once past time the scale is set to exactly 1 rather than the curve's end value.
            if (timeCount > time)
            {
                play = false;
            }
            else
            {
                s = scaleCurve.Evaluate(timeCount / time);
            }

            transform.localScale = new Vector3(s, s, s);
        }
    }
}
