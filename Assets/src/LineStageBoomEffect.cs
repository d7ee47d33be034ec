/*
 * The burst where the line dies (prefab "pfb_LineStageBoomEffect", pooled by PoolManager).
 * PlayEffect moves it to the player's position and plays its particle systems from the start;
 * after lifeTime seconds it stops them and returns itself to the pool.
 */
using UnityEngine;

public class LineStageBoomEffect : MonoObjectPoolAble
{
    public float lifeTime = 1f;

    private ParticleSystem[] particleSystems;
    private float timeCount;
    private bool playing;

    void Awake()
    {
        particleSystems = GetComponentsInChildren<ParticleSystem>(true);
    }

    public void PlayEffect(Vector3 position)
    {
        transform.position = position;
        timeCount = 0;
        playing = true;
        foreach (var ps in particleSystems)
        {
            ps.Stop();
            ps.Play();
        }
    }

    void Update()
    {
        if (!playing)
        {
            return;
        }
        timeCount += Time.deltaTime;
        if (timeCount > lifeTime)
        {
            playing = false;
            foreach (var ps in particleSystems)
            {
                ps.Stop();
            }
            Recycle();
        }
    }
}
