/*
 * A pooled effect that plays an animator state and a particle system at a given position, then
 * returns itself to the static pool once playTime seconds have passed. Menu scene loads hide it,
 * and stage scene loads show it again parked at (0, 0, -100). pool must be assigned before any
 * instance finishes playing.
 */
using UnityEngine;

public class DotStar : MonoBehaviour
{

    public float playTime = 3;
    /// <summary>
    /// Static hash computed by the first Awake and shared by every instance.
    /// </summary>
    public static int id = -1;
    public Animator animator;

    float startTime;
    public bool playing;

    public static PureObjectPool<DotStar> pool;
    public ParticleSystem ps;

    private void Awake()
    {
        if(id == -1)
        {
            id = Animator.StringToHash("DotStar");
        }
        Facade.Instance.onMenuSceneLoaded.AddListener(() =>
        {
            gameObject.SetActive(false);
        });
        Facade.Instance.onStageSceneLoaded.AddListener(() =>
        {
            transform.position = new Vector3(0, 0, -100);
            gameObject.SetActive(true);
        });
    }

    public void Play(Vector2 pos,Vector3 scale)
    {
        startTime = Time.time;
        playing = true;
        transform.position = pos;
        transform.localScale = scale;
        // Starts the state on layer 0 at normalized time 0.01.
        animator.Play(id,0, 0.01f);
        ps.Play();
    }
    void Update()
    {
        // Example: with playTime 3 and a start at 10.0s, it is recycled on the first frame after
        // 13.0s.
        if (playing && Time.time - startTime > playTime)
        {
            playing = false;
            pool.Recycle(this);
            // Parked at the same spot the stage-load listener uses.
            transform.position = new Vector3(0, 0, -100);
        }
    }
}
