// Engine stand-in: UnityEngine.Animator. The project holds no animation clips or controllers; a view
// may give the animator its states instead: a name, a length in seconds and the animation events of
// the state's clip (a time and the name of a method). Play enters a state (at a normalized time), the
// frames run it at speed, and as its time passes an event the method is called on the scripts of
// the animator's object, as the engine's animation events are; at its length the state ends. Play
// of a state it doesn't hold changes nothing.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [Serializable]
        public class State
        {
            public string name;
            public float length;
            public List<Event> events = new List<Event>();
        }

        [Serializable]
        public class Event
        {
            public float time;
            public string functionName;
        }

        [SerializeField] private List<State> m_States = new List<State>();
        private State current;
        private float stateTime;

        public float speed { get; set; } = 1f;

        /// <summary>The state name's id (a CRC-32 of its UTF-8 bytes).</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Enter(m_States.Find(s => s.name == stateName), normalizedTime);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Enter(m_States.Find(s => StringToHash(s.name) == stateNameHash), normalizedTime);
        }

        private void Enter(State state, float normalizedTime)
        {
            if (state == null) return;
            current = state;
            stateTime = float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime * state.length;
            Fire(state, e => e.time == stateTime);
        }

        internal override void EngineUpdate()
        {
            if (current == null) return;
            float from = stateTime;
            stateTime += Time.deltaTime * speed;
            State state = current;
            if (stateTime >= state.length) current = null;
            Fire(state, e => e.time > from && e.time <= stateTime);
        }

        private void Fire(State state, Predicate<Event> due)
        {
            foreach (Event e in state.events.FindAll(due))
                foreach (MonoBehaviour c in GetComponents<MonoBehaviour>()) World.Send(c, e.functionName);
        }
    }
}
