/*
 * Pulses a sprite's scale between minSize and maxSize on a sine wave. It tints the sprite from one
 * of two gradients, picked every frame by the current stage's chinesestyle flag.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class BreatheAnim : MonoBehaviour
{
    private SpriteRenderer sr;

    public float speed;
    public float minSize;
    public float maxSize;
    
    public Gradient colorCurve;
    public Gradient colorCurve2;
    // Use this for initialization
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        float pingPong = Mathf.Sin(Time.time * speed);//获得呼吸上下浮动值
        float scaleFloat = Mathf.Lerp(minSize, maxSize, pingPong * 0.5f + 0.5f);  //设置上下浮动的大小


        if (Facade.Instance.NowStage().chinesestyle)
        {

            // Colour changes only in the negative half of the sine. pingPong -0.6 samples the
            // gradient at 0.6, while any positive value holds it at 0.
            sr.color = colorCurve2.Evaluate(pingPong > 0 ? 0 : -pingPong);//获得呼吸渐变色
            transform.localScale = new Vector3(scaleFloat, scaleFloat, 1);
        }else
        {
            sr.color = colorCurve.Evaluate(pingPong > 0 ? 0 : -pingPong);//获得呼吸渐变色
            transform.localScale = new Vector3(scaleFloat, scaleFloat, 1);
        }

    }
}
