// Engine stand-in: UnityEngine.Canvas and CanvasGroup, and UnityEngine.UI.CanvasScaler. They keep their
// state; nothing is drawn or scaled.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private Camera m_Camera;

        private Canvas() { }

        /// <summary>The camera a screen-space-camera or world-space canvas renders with.</summary>
        public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;

        private CanvasGroup() { }

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : EventSystems.UIBehaviour
    {
        [SerializeField] private float m_MatchWidthOrHeight = 0f;

        protected CanvasScaler() { }

        public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }
    }
}
