/*
 * Pooled particle effect that waits at a far-off position until PlayEffect moves it to a hit and
 * plays every particle system. Every fifth frame, Update checks whether all systems have stopped.
 * Once they have, it returns the effect to its pool and parks it again. Loading the menu scene
 * also parks it and replays its particles.
 */
using UnityEngine;


public class NewHitLineEffect:MonoBehaviour
{
    readonly Vector3 mDefautPosition = new Vector3(0f, 0f, -10000f);
    public PureObjectPool<NewHitLineEffect> pool;
    public ParticleSystem[] ps;

    bool play;
     

    void Awake()
    {
        transform.position = mDefautPosition;
        Facade.Instance.onMenuSceneLoaded.AddListener(() => {
            transform.position = mDefautPosition;
            Play();
        });

    }

    void Play()
    {
        foreach (var item in ps)
        {
            item.Play();
        }
    }

    public void PlayEffect(Vector3 position,Color color)
    {
        transform.position = position;
        play = true;
        Play();
    }

    void Update()
    {
        if (!play)
        {
            return;
        }
        // Checked every fifth frame; any system still playing postpones recycling to a later
        // check.
        if (Time.frameCount % 5  == 0 )
        {
            foreach (var item in ps)
            {
                if (item.isPlaying == true)
                {
                    return;
                }
            }
            play = false;
            pool.Recycle(this);
            transform.position = mDefautPosition;
        }
    }
}
