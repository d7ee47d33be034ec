// Engine stand-in: UnityEngine.Video. A VideoPlayer decodes and shows nothing: with a source (a clip or
// a url) Prepare finishes on a later frame, raising prepareCompleted, and Play starts once prepared
// (preparing first if needed). The clip runs no clock, so playback goes on until the player is
// disabled; StepForward advances the frame counter.
namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        private VideoClip() { }
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler prepareCompleted;

        [SerializeField] private VideoClip m_VideoClip;
        [SerializeField] private string m_Url = "";
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private bool m_Looping;
        [SerializeField] private bool m_WaitForFirstFrame = true;
        [SerializeField] private float m_PlaybackSpeed = 1f;
        [SerializeField] private RenderTexture m_TargetTexture;

        private bool preparing, playWhenPrepared, isPrepared;
        private int prepareFrame;

        private VideoPlayer() { }

        public VideoClip clip { get { return m_VideoClip; } set { m_VideoClip = value; Unprepare(); } }
        public string url { get { return m_Url; } set { m_Url = value ?? ""; Unprepare(); } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public bool isLooping { get { return m_Looping; } set { m_Looping = value; } }
        public bool waitForFirstFrame { get { return m_WaitForFirstFrame; } set { m_WaitForFirstFrame = value; } }
        public float playbackSpeed { get { return m_PlaybackSpeed; } set { m_PlaybackSpeed = value; } }
        public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }

        public bool isPlaying { get; private set; }
        public long frame { get; private set; } = -1;

        private bool HasSource { get { return m_VideoClip != null || m_Url.Length > 0; } }

        public void Prepare()
        {
            if (isPrepared || preparing || !HasSource) return;
            preparing = true;
            prepareFrame = Time.frameCount;
        }

        public void Play()
        {
            if (isPrepared) { isPlaying = true; return; }
            playWhenPrepared = true;
            Prepare();
        }

        public void StepForward() { if (isPrepared) frame++; }

        // A new source must be prepared again.
        private void Unprepare() { isPrepared = isPlaying = preparing = false; frame = -1; }

        private void OnEnable() { if (m_PlayOnAwake && HasSource) Play(); }
        private void OnDisable() { isPlaying = preparing = playWhenPrepared = false; }

        internal override void EngineUpdate()
        {
            if (!preparing || Time.frameCount <= prepareFrame) return;
            preparing = false;
            isPrepared = true;
            frame = 0;
            if (playWhenPrepared) isPlaying = true;
            EventHandler handler = prepareCompleted;
            if (handler != null) handler(this);
        }
    }
}
