// Engine stand-in: UnityEngine.GameObject: components, active state, layer, tag and its place in a
// scene's hierarchy. Under a blank prefab (see Resources), GetComponent adds the component at the first ask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal int sceneHandle;
        internal bool isAsset;
        internal bool blank;
        internal Dictionary<string, Object> placeholders;
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, typeof(Transform)) { }
        internal GameObject(string name, Type transformType)
        {
            this.name = name;
            sceneHandle = World.ActiveSceneHandle;
            _transform = (Transform)Activator.CreateInstance(transformType, true);
            _transform.go = this;
            components.Add(_transform);
            World.AddRoot(this);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (isAsset || destroyed) return false;
                for (Transform t = _transform; t != null; t = t.parentInternal)
                    if (!t.go._activeSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            World.SetActive(this, value);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) { return World.AddComponent(this, type); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && c.IsAlive) return c;
            // A blank placeholder answers a missing component by adding a new one of the asked
            // type, while Unity's GetComponent returns null and never adds a component.
            if (blank && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !destroyed)
                return World.AddComponent(this, type, true);
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (c is T t && c.IsAlive) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (GameObject g in World.Walk(this))
            {
                if (!includeInactive && !g.activeInHierarchy && !isAsset) continue;
                foreach (Component c in g.components)
                    if (c is T t && c.IsAlive) return t;
            }
            // The same blank rule as GetComponent applies: the new component goes on this object
            // itself, where Unity would return null.
            if (blank && typeof(Component).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract)
                return (T)(object)World.AddComponent(this, typeof(T), true);
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            foreach (GameObject g in World.Walk(this))
            {
                if (!includeInactive && !g.activeInHierarchy && !isAsset) continue;
                foreach (Component c in g.components)
                    if (c is T t && c.IsAlive) list.Add(t);
            }
            return list.ToArray();
        }

        public static GameObject Find(string name) { return World.Find(name); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return World.FindWithTag(tag); }
    }
}
