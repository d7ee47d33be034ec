/*
 * Pooled wrapper around an AudioSource that plays a clip once and returns itself to the pool as
 * soon as playback stops.
 */
using UnityEngine;
[RequireComponent(typeof(AudioSource))]
public class AudioSourcePoolAble : MonoObjectPoolAble {
    AudioSource audioScoure;

    private void Awake() {
        audioScoure = GetComponent<AudioSource>();
    }

    public bool isPlaying {
        get {
            return audioScoure.isPlaying;
        }
    }

    /// <summary>
    /// PlayOneShot can layer several clips on the same source, and the object stays out of the pool
    /// until all of them finish.
    /// </summary>
    public void PlayOnce(AudioClip clip) {
        audioScoure.PlayOneShot(clip);
    }

    /// <summary>
    /// Recycles on the first frame the source is silent, so PlayOnce must run in the same frame the
    /// object is taken from the pool.
    /// </summary>
    private void Update() {
        if (!audioScoure.isPlaying) {
            Recycle();
        }
    }
}
