// Engine stand-in: UnityEngine.Object. Compares equal to null once destroyed; Instantiate clones a whole
// tree (see World.Clone); Destroy takes effect at the end of the frame, as in the engine.
using System;

namespace UnityEngine
{
    public class Object
    {
        private static int nextId;
        private readonly int instanceId = ++nextId;
        internal bool destroyed;
        private string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }

        public int GetInstanceID() { return instanceId; }

        internal virtual bool IsAlive { get { return !destroyed; } }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || !o.IsAlive; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return instanceId; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) World.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) World.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target) { if (!IsNull(target)) World.DontDestroyOnLoad(target); }

        /// <summary>The first component of the type on an active object of the loaded scenes, or null.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject r in World.Roots)
                foreach (GameObject g in World.Walk(r))
                    if (g.activeInHierarchy) foreach (Component c in g.components) if (c is T && !IsNull(c)) return (T)(Object)c;
            return null;
        }

        public static Object Instantiate(Object original) { return World.Instantiate(original, null, false, null); }
        public static Object Instantiate(Object original, Transform parent) { return World.Instantiate(original, parent, false, null); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return World.Instantiate(original, parent, instantiateInWorldSpace, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return World.Instantiate(original, null, false, Tuple.Create(position, rotation)); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return World.Instantiate(original, parent, false, Tuple.Create(position, rotation)); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

    }
}
