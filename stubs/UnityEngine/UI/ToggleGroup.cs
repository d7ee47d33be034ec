// Engine stand-in: UnityEngine.UI.ToggleGroup: a toggle of the group turned on turns the others off;
// without allowSwitchOff one of them stays on. The toggles join it through Toggle.group while enabled,
// and it sets a valid state when enabled and at its start, as the engine's.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff = false;
        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        protected ToggleGroup() { }

        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        private void Start() { EnsureValidState(); }
        protected override void OnEnable() { EnsureValidState(); base.OnEnable(); }

        internal void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
        internal void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }
        internal bool AnyTogglesOn() { return m_Toggles.Exists(t => t.isOn); }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in m_Toggles.ToArray()) if (t != toggle) t.isOn = false;
        }

        private void EnsureValidState()
        {
            if (!m_AllowSwitchOff && !AnyTogglesOn() && m_Toggles.Count != 0)
            {
                m_Toggles[0].isOn = true;
                NotifyToggleOn(m_Toggles[0]);
            }
            Toggle first = m_Toggles.Find(t => t.isOn);
            foreach (Toggle t in m_Toggles.ToArray()) if (t.isOn && t != first) t.isOn = false;
        }
    }
}
