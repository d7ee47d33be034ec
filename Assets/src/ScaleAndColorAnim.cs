/*
 * Pooled effect that scales a target transform along scaleCurve and tints a TextMesh or a
 * SpriteRenderer along a gradient over time seconds. PlayAnim places it and shows the first frame.
 * Update then either loops the animation or returns the object to the pool when autoRecyle is set.
 */
using UnityEngine;

public class ScaleAndColorAnim : MonoObjectPoolAble 
{
    public AnimationCurve scaleCurve;
    public float scale = 1f;
    public Gradient color;

    public TextMesh textMesh;
    public SpriteRenderer sr;
    public Transform target;
    public float time;
    public bool autoRecyle;

    float timeCount;

    bool useTextMesh;
	// Use this for initialization

    void Awake()
    {
        // The text or sprite colour path is chosen once here, so textMesh must be assigned before
        // Awake for text to be tinted.
        if (textMesh != null)
        {
            useTextMesh = true;
        }
    }

	public void PlayAnim(Vector3 position, Quaternion rotation)
    {
        timeCount = 0f;
        float t = timeCount / time;
        float s = scaleCurve.Evaluate(t) * scale;
        target.localScale = new Vector3(s, s, 1f);

        if (useTextMesh)
        {
            textMesh.color = color.Evaluate(t);
        }
        else
        {
            sr.color = color.Evaluate(t);
        }
        transform.position = position;
        this.transform.rotation = rotation;
    }

	// Update is called once per frame
	void Update () {
        timeCount += Time.deltaTime;
        if (timeCount > time)
        {
            // Subtracting keeps the overshoot, so with time 0.5 a count of 0.55 wraps to 0.05
            // instead of restarting at 0.
            timeCount -= time;
            if (autoRecyle)
            {
                Recycle();
                return;
            }
        }

        float t = timeCount / time;
        float s = scaleCurve.Evaluate(t) * scale;
        target.localScale = new Vector3(s, s, 1f);

        if (useTextMesh)
        {
            textMesh.color = color.Evaluate(t);
        }
        else
        {
            sr.color = color.Evaluate(t);
        }
	}
}
