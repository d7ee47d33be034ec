// Engine stand-in: UnityEngine.EventSystems: UIBehaviour, EventSystem (current, the selected object),
// the pointer event data and the handler interfaces. There is no UI raycast here: the host or a test
// sends a pointer event to UI by calling the handler (OnPointerClick, OnDrag..), and a touch from the
// input queue hits no UI, so it clears the selection, as the engine's input module does.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected UIBehaviour() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        // Enabled event systems, in the order they were enabled; the first is current (as the engine).
        private static readonly List<EventSystem> systems = new List<EventSystem>();
        private GameObject m_CurrentSelected;

        public static EventSystem current
        {
            get
            {
                systems.RemoveAll(s => !s);
                return systems.Count > 0 ? systems[0] : null;
            }
        }

        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }

        public void SetSelectedGameObject(GameObject selected) { m_CurrentSelected = selected; }

        /// <summary>The input module's pass, before the scripts' Update as in the engine: a press on no
        /// UI object clears the selection.</summary>
        internal static void ProcessInput()
        {
            EventSystem es = current;
            if (es != null && Input.GetMouseButtonDown(0)) es.SetSelectedGameObject(null);
        }

        protected override void OnEnable() { base.OnEnable(); systems.Add(this); }
        protected override void OnDisable() { systems.Remove(this); base.OnDisable(); }
    }

    public class BaseEventData
    {
        protected readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        /// <summary>Screen position of the pointer, in pixels.</summary>
        public Vector2 position { get; set; }
        /// <summary>Pointer movement since the last event, in pixels.</summary>
        public Vector2 delta { get; set; }
        public InputButton button { get; set; }
    }
}
