// Engine stand-in: UnityEngine.Component, Behaviour and MonoBehaviour. The life-cycle messages
// (Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy, OnApplication*) are sent by
// the frame loop (World, EngineHost) as the engine sends them.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, enabledCalled;

        internal override bool IsAlive { get { return !destroyed && go != null && !go.destroyed; } }

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go._transform; } }
        public override string name { get { return go == null ? base.name : go.name; } set { if (go != null) go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        /// <summary>
        /// Any string is compared as it stands, so a tag that is not defined just gives false,
        /// unlike Unity, which reports an error for it.
        /// </summary>
        public bool CompareTag(string tag) { return go.tag == tag; }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }

        /// <summary>Whether the life-cycle messages reach this component (a Behaviour can be disabled).</summary>
        internal virtual bool IsEnabledForMessages { get { return true; } }

        /// <summary>Work a built-in component does each frame (an AudioSource's clock, say).</summary>
        internal virtual void EngineUpdate() { }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                World.OnEnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && go != null && go.activeInHierarchy; } }

        internal override bool IsEnabledForMessages { get { return _enabled; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) Coroutines.Stop(routine); }

        public void Invoke(string methodName, float time) { World.Invoke(this, methodName, time); }

        public static void print(object message) { Debug.Log(message); }
    }
}
