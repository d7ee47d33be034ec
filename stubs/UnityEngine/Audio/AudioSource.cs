// Engine stand-in: UnityEngine.AudioSource and AudioType. Nothing is heard: a source keeps its
// settings and a play clock that runs with the frames while it plays (time += deltaTime * pitch),
// after any PlayDelayed delay, and stops at the clip's end unless it loops. One-shots keep the source
// playing until they end. playOnAwake plays the clip when the source is enabled, as in the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_audioClip;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_Mute;

        private bool playing, paused, seeked;
        private float clock, delay;
        private readonly List<float> oneShots = new List<float>();

        public AudioClip clip
        {
            get { return m_audioClip; }
            set { if (value != m_audioClip) { Stop(); m_audioClip = value; } }
        }

        public bool isPlaying { get { return (playing && !paused) || oneShots.Count > 0; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Math.Max(0f, Math.Min(1f, value)); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }

        /// <summary>Play position in seconds, within the clip.</summary>
        public float time
        {
            get { return clock; }
            set { seeked = true; clock = Math.Max(0f, Math.Min(value, m_audioClip != null ? m_audioClip.length : 0f)); }
        }

        /// <summary>Plays from the current time; a source already playing starts over unless time was set.</summary>
        public void Play()
        {
            if (playing && !paused && !seeked) clock = 0;
            seeked = false;
            playing = m_audioClip != null;
            paused = false;
            delay = 0;
        }

        public void PlayDelayed(float delay)
        {
            Play();
            this.delay = Math.Max(0f, delay);
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
            oneShots.Add(clip.length);
        }

        public void Pause() { paused = true; }

        public void Stop()
        {
            playing = paused = false;
            clock = delay = 0;
            oneShots.Clear();
        }

        private void OnEnable() { if (m_PlayOnAwake && m_audioClip != null) Play(); }
        private void OnDisable() { Stop(); }

        internal override void EngineUpdate()
        {
            float step = Time.deltaTime;
            for (int i = oneShots.Count - 1; i >= 0; i--)
                if ((oneShots[i] -= step * Math.Abs(m_Pitch)) <= 0) oneShots.RemoveAt(i);
            if (!playing || paused) return;
            if (m_audioClip == null) { Stop(); return; }
            if (delay > 0)
            {
                delay -= step;
                if (delay > 0) return;
                step = -delay;
                delay = 0;
            }
            clock += step * m_Pitch;
            float length = m_audioClip.length;
            if (clock < length && clock >= 0) return;
            if (m_Loop && length > 0) clock = ((clock % length) + length) % length;
            else { playing = false; clock = 0; }
        }
    }
}
