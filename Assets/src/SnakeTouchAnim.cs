/*
 * Plays a short pooled touch effect. PlayAnim moves the object to a point and shows the first
 * frame. Update then advances a timer, samples scaleCurve and the color gradient at the normalized
 * time, and hands the instance back to its pool once time has passed. Between plays and after a
 * stage scene loads, the object is parked at large negative z values.
 */
using UnityEngine;

public class SnakeTouchAnim : MonoBehaviour
{
    public AnimationCurve scaleCurve;
    public Gradient color;
    public SpriteRenderer sr;
    public Transform target;
    public float time;
    public float scale = 1f;
    private float timeCount;
    public bool playing;
    public PureObjectPool<SnakeTouchAnim> pool;
    private void Awake()
    {
        // Parks the object far off along z until PlayAnim places it.
        transform.position = new Vector3(0, 0, -1111111f);
        Facade.Instance.onMenuSceneLoaded.AddListener(() =>
        {
            gameObject.SetActive(false);
        });
        Facade.Instance.onStageSceneLoaded.AddListener(() =>
        {
            gameObject.SetActive(true);
            transform.position = new Vector3(0, 0, -2545646f);
        });
    }
    public void PlayAnim(Vector3 position)
    {
        playing = true;
        timeCount = 0;
        // t is always 0 here, so the first frame shows the start values of the curve and gradient.
        // time must be nonzero, or 0/0 gives NaN.
        float t = timeCount / time;
        float scaleValue = scaleCurve.Evaluate(t) * scale;
        target.localScale = new Vector3(scaleValue, scaleValue, 1);
        sr.color = color.Evaluate(t);
        transform.position = position;
    }
    // Update is called once per frame
    void Update()
    {
        if (playing)
        {
            timeCount += Time.deltaTime;

            // With time 0.5, the effect ends on the first frame where the summed deltaTime exceeds
            // 0.5. pool must be assigned before then.
            if (timeCount > time)
            {
                timeCount -= time;
                playing = false;
                transform.position = new Vector3(0, 0, -100f);
                pool.Recycle(this);
            }
            else
            {
                float t = timeCount / time;
                float scaleValue = scaleCurve.Evaluate(t) * scale;
                target.localScale = new Vector3(scaleValue, scaleValue, 1);
                sr.color = color.Evaluate(t);
            }
        }
    }
}
