/*
 * A pooled particle effect that stays parked at z -10000 while idle, moves to a given point to
 * play, and returns itself to `pool` once the particles stop.
 */
using UnityEngine;

public class CrownAndDiamondEatEffect : MonoBehaviour
{
    private Vector3 mDefautPosition = new Vector3(0,0,-10000);

    public PureObjectPool<CrownAndDiamondEatEffect> pool;

    private ParticleSystem ps;

    bool play;

    /// <summary>
    /// The system is played once here, but `play` stays false, so Update does not recycle this
    /// object after that first run.
    /// </summary>
    void Awake()
    {
        transform.position = mDefautPosition;
        ps = this.GetComponent<ParticleSystem>();
        ps.Play();
        // Loading the menu scene sends the effect back to its parked position.
        Facade.Instance.onMenuSceneLoaded.AddListener(() =>
        {
            this.transform.position = mDefautPosition;
        });
    }

    public void PlayEffect(Vector3 position)
    {
        this.transform.position = position;
        play = true;
        ps.Play();
    }

    private void Update()
    {
        // The `play` flag makes Recycle run only once per PlayEffect, on the first frame the
        // particle system reports that it has stopped.
        if(play && ps.isStopped)
        {
            play = false;
            pool.Recycle(this);
            this.transform.position = mDefautPosition;
        }
    }
}
