/*
 * Pooled floating label that shows a text beside an arrow sprite, grows along a scale curve and
 * colours itself from one of two gradients, then returns itself to its pool. PlayAnim sets the
 * text, the first frame and the layout. Update advances the animation and recycles the object once
 * time has passed. Scene-load listeners hide it in the menu and re-enable it in stages, and a
 * language change swaps the arrow sprite.
 */
using UnityEngine;

public class NewPerfectHint : LocalizationComponent
{
    public AnimationCurve scaleCurve;
    public Gradient color;
    public Gradient color2;
    public TextMesh textMesh;
    public Transform target;
    public SpriteRenderer sr;
    public float scale = 1;
    public float time;
    float timeCount;
    public bool playing;

    /// <summary>
    /// Set by whoever allocates this hint; Update recycles into it, so it must be assigned before
    /// the animation ends.
    /// </summary>
    public PureObjectPool<NewPerfectHint> pool;
    void Awake()
    {
        // Parking at a far negative z keeps the hint out of view until PlayAnim places it.
        transform.position = new Vector3(0, 0, -1111111);
        Facade.Instance.onMenuSceneLoaded.AddListener(() => { gameObject.SetActive(false); });
        Facade.Instance.onStageSceneLoaded.AddListener(() => { gameObject.SetActive(true); transform.position = new Vector3(0, 0, -12345); });
    }


    public void PlayAnim(Vector3 position, Quaternion rotation, string showText, int dir)
    {
        textMesh.text = showText;
        playing = true;
        timeCount = 0;
        // timeCount was just zeroed, so r is 0 and the first frame uses the start of the curve and
        // gradient.
        float r = timeCount / time;
        float scale = scaleCurve.Evaluate(r) * this.scale;
        target.localScale = new Vector3(scale, scale, 1);
        if (Facade.Instance.NowStage().chinesestyle)
        {
            var color = color2.Evaluate(r);
            textMesh.color = color;
            sr.color = color;
        }
        else
        {
            var color = this.color.Evaluate(r);
            textMesh.color = color;
            sr.color = color;
        }

        // Text width is estimated at 0.2 units per character: seven characters with an arrow 0.5
        // wide give textLength 1.9.
        float totallScreenLength = showText.Length * 0.2f;
        float arrowLength = sr.bounds.size.x;
        float textLength = totallScreenLength + arrowLength;

        // When dir is negative the arrow starts at dir*textLength (-1.9 in that example), so the
        // arrow and text end near the anchor; otherwise it starts at 0. The text then sits one
        // arrow width to the right of the arrow.
        Vector3 srPos = new Vector3(dir < 0 ? dir * textLength : 0, 0.025f, 0);
        sr.transform.localPosition = srPos;
        srPos.x += arrowLength;
        srPos.y = 0;
        textMesh.transform.localPosition = srPos;

        // The whole group is shifted 0.8 units against dir.
        transform.position = position + new Vector3(-dir * 0.8f, 0);
    }
    void Update()
    {
        if (playing)
        {
            timeCount += Time.deltaTime;
            // Once the elapsed time passes time, the hint is parked and handed back to the pool,
            // and it must not be used after Recycle.
            if(timeCount > time)
            {
                timeCount -= this.time;
                playing = false;
                transform.position = new Vector3(0, 0, -100);
                pool.Recycle(this);

                return;
            }
            // Scale is sampled by elapsed seconds, while the gradients use the fraction r/time.
            float r = timeCount;
            float scale = scaleCurve.Evaluate(r) * this.scale;
            target.localScale = new Vector3(scale, scale, 1);
            if (Facade.Instance.NowStage().chinesestyle)
            {
                var color = this.color2.Evaluate(r / time);
                textMesh.color = color;
                sr.color = color;
            }
            else
            {
                var color = this.color.Evaluate(r / time);
                textMesh.color = color;
                sr.color = color;
            }
        }
    }

    protected override void Initialize()
    {
        
    }

    /// <summary>
    /// Reloads the arrow sprite named Perfect for the new language.
    /// </summary>
    protected override void OnLanguageChange(SystemLanguage language)
    {
        sr.sprite = SimpleLocalization.Instance.GetSpriteByName("Perfect");
    }
}
