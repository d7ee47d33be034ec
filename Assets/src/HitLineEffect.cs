/*
 * Pooled hit particle effect: PlayEffect moves, tints and plays it, and Update returns it to pool
 * and parks it at mDefautPosition once its particles have stopped.
 */
using UnityEngine;

public class HitLineEffect : MonoBehaviour {

    Vector3 mDefautPosition = new Vector3(0,0,-10000);

    public PureObjectPool<HitLineEffect> pool;

    ParticleSystem ps;

    bool play;

    /// <summary>
    /// MainModule is a struct, but its setters write through to ps, so m can be kept and assigned
    /// later.
    /// </summary>
    ParticleSystem.MainModule m;

    void Awake()
    {
        transform.position = mDefautPosition;
        ps = GetComponent<ParticleSystem>();
        ps.Play();
        m = ps.main;
        m.startColor = Color.white;
        Facade.Instance.onMenuSceneLoaded.AddListener(()=>{
            transform.position = mDefautPosition;
            ps.Play();
        });

    }

    /// <summary>
    /// 播放击中特效
    /// </summary>
    public void PlayEffect(Vector3 position,Color color)
    {
        transform.position = position;
        m.startColor = color;
        play = true;
        ps.Play();
        
    }

    void Update()
    {
        if (play  && ps.isStopped)
        {
            // Stopped effects are recycled only on every fifth frame, so release can lag by up to
            // four frames.
            if (Time.frameCount % 5 == 0)
            {
                play = false;
                pool.Recycle(this);
                transform.position = mDefautPosition;
            }
        }
    }
}
