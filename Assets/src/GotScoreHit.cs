/*
 * Score text that Show places and labels, and that recycles itself once lifeTime seconds have
 * passed since it was last enabled.
 */
using UnityEngine;

public class GotScoreHit :MonoObjectPoolAble 
{
    public float lifeTime = 2f;
    public TextMesh textMesh;
    public float startTime;

    void Awake()
    {
        textMesh = GetComponent<TextMesh>();
    }

    public void Show(Vector3 position, int score, Quaternion rotation)
    {
        textMesh.text = "+" + score;
        transform.position = position;
        transform.rotation = rotation;
    }

    /// <summary>
    /// Returns itself so callers can chain calls.
    /// </summary>
    public GotScoreHit Show(Vector3 position,string str)
    {
        textMesh.text = str;
        transform.position = position;
        return this;
    }

    void OnEnable()
    {
        startTime = Time.time;
    }

    void Update()
    {
        if (Time.time - startTime > lifeTime)
        {
            Recycle();
        }
    }

}
