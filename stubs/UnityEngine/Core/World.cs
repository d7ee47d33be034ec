// Engine stand-in: the world the frame loop runs: the scenes' objects, the life-cycle messages, Destroy,
// Invoke, Instantiate's cloning and the blank placeholders of prefabs the project can't hold.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the runtime world as static state: the scene root objects, a flat list of attached
    /// components, and queues of timed destroys and Invokes. Life-cycle messages are found by
    /// reflection on the component's type chain and cached per type and name; a method may take no
    /// parameters or one bool. SetActive and SetParent record activeInHierarchy for the whole tree
    /// first, then compare afterwards. Objects that became active get Awake and then OnEnable;
    /// objects that became inactive get OnDisable and their coroutines stopped. Destroy and Invoke
    /// only record a due time taken from Time.time, so nothing happens until the host calls
    /// ProcessDestroyQueue or RunInvokes. Instantiate first clones the tree while mapping each
    /// original to its copy, and only then copies serialized fields through that map, so references
    /// inside the tree point at the clones.
    /// </summary>
    internal static class World
    {
        internal const int DontDestroyHandle = -1;
        internal static int ActiveSceneHandle = 1;
        private static List<GameObject> roots = new List<GameObject>();
        private static List<Component> components = new List<Component>();
        private static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
        private static readonly Dictionary<string, MethodInfo> messageCache = new Dictionary<string, MethodInfo>();

        internal static void Reset()
        {
            foreach (GameObject g in roots) foreach (GameObject x in Walk(g)) { x.destroyed = true; foreach (Component c in x.components) c.destroyed = true; }
            roots = new List<GameObject>();
            components = new List<Component>();
            destroyQueue = new List<KeyValuePair<Object, float>>();
            invokes = new List<Tuple<MonoBehaviour, string, float>>();
            ActiveSceneHandle = 1;
        }

        internal static IEnumerable<GameObject> Roots { get { return roots; } }

        internal static void AddRoot(GameObject g) { roots.Add(g); }

        /// <summary>The object and everything under it, parents first.</summary>
        internal static List<GameObject> Walk(GameObject g)
        {
            List<GameObject> list = new List<GameObject>();
            Stack<Transform> stack = new Stack<Transform>();
            stack.Push(g._transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                list.Add(t.go);
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
            return list;
        }

        // ---- messages -------------------------------------------------------------------------

        internal static bool HasMessage(Component c, string message) { return Method(c.GetType(), message) != null; }

        private static MethodInfo Method(Type type, string message)
        {
            string key = type.AssemblyQualifiedName + ":" + message;
            MethodInfo m;
            if (messageCache.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && m == null; t = t.BaseType)
                foreach (MethodInfo c in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (c.Name == message && (c.GetParameters().Length == 0 || (c.GetParameters().Length == 1 && c.GetParameters()[0].ParameterType == typeof(bool)))) { m = c; break; }
            messageCache[key] = m;
            return m;
        }

        /// <summary>Sends a message; an exception is logged and stops only this call, as in the engine.</summary>
        internal static void Send(Object c, string message, object arg = null)
        {
            MethodInfo m = Method(c.GetType(), message);
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        internal static void SendAsset(ScriptableObject o, string message) { Send(o, message); }

        internal static void Broadcast(string message, object arg = null)
        {
            foreach (Component c in components.ToArray())
                if (c.IsAlive && c.awoken && c.go.activeInHierarchy && c.IsEnabledForMessages) Send(c, message, arg);
        }

        private static void Awake(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            Send(c, "Awake");
        }

        private static void Enable(Component c)
        {
            if (c.enabledCalled || !c.IsEnabledForMessages || !c.IsAlive) return;
            c.enabledCalled = true;
            Send(c, "OnEnable");
        }

        private static void Disable(Component c)
        {
            if (!c.enabledCalled) return;
            c.enabledCalled = false;
            Send(c, "OnDisable");
        }

        /// <summary>Brings objects that became active in the hierarchy to life: Awake, then OnEnable.</summary>
        private static void Activate(IEnumerable<GameObject> objects)
        {
            foreach (GameObject g in objects)
                foreach (Component c in g.components.ToArray())
                {
                    if (!g.activeInHierarchy) break;
                    Awake(c);
                    if (g.activeInHierarchy) Enable(c);
                }
        }

        private static void Deactivate(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                Disable(c);
                if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
            }
        }

        internal static void SetActive(GameObject g, bool value)
        {
            List<GameObject> tree = Walk(g);
            bool[] before = tree.Select(x => x.activeInHierarchy).ToArray();
            g._activeSelf = value;
            ApplyActiveChanges(tree, before);
        }

        private static void ApplyActiveChanges(List<GameObject> tree, bool[] before)
        {
            List<GameObject> woke = new List<GameObject>();
            for (int i = 0; i < tree.Count; i++)
            {
                bool now = tree[i].activeInHierarchy;
                if (now == before[i]) continue;
                if (now) woke.Add(tree[i]); else Deactivate(tree[i]);
            }
            Activate(woke);
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (!b.awoken || !b.go.activeInHierarchy) return;
            if (b.enabled) Enable(b); else Disable(b);
        }

        // ---- components -----------------------------------------------------------------------

        internal static Component AddComponent(GameObject g, Type type) { return AddComponent(g, type, false); }

        /// <summary>Adds a component; with fromPrefab it stands for a component of a blank prefab, and its
        /// serialized references get blank placeholders.</summary>
        internal static Component AddComponent(GameObject g, Type type, bool fromPrefab)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(g._transform is RectTransform)) MakeRect(g);
                return g._transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (typeof(Component).IsAssignableFrom(r.m_Type0) && g.GetComponent(r.m_Type0) == null && !r.m_Type0.IsAbstract)
                    AddComponent(g, r.m_Type0, fromPrefab);
            Component c = Attach(g, type);
            if (fromPrefab) Placeholders.Fill(c);
            if (g.activeInHierarchy)
            {
                Awake(c);
                if (g.activeInHierarchy) Enable(c);
            }
            return c;
        }

        /// <summary>Awake and OnEnable for a component attached without them, if its object is active.</summary>
        internal static void Bring(Component c)
        {
            if (!c.go.activeInHierarchy) return;
            Awake(c);
            if (c.go.activeInHierarchy) Enable(c);
        }

        internal static Component Attach(GameObject g, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Serializer.FillDefaults(c);
            c.go = g;
            g.components.Add(c);
            components.Add(c);
            return c;
        }

        private static void MakeRect(GameObject g)
        {
            Transform old = g._transform;
            RectTransform rt = (RectTransform)Activator.CreateInstance(typeof(RectTransform), true);
            rt.go = g;
            rt.m_LocalPosition = old.m_LocalPosition; rt.m_LocalRotation = old.m_LocalRotation; rt.m_LocalScale = old.m_LocalScale;
            rt.parentInternal = old.parentInternal;
            rt.children = old.children;
            foreach (Transform ch in rt.children) ch.parentInternal = rt;
            if (old.parentInternal != null) old.parentInternal.children[old.parentInternal.children.IndexOf(old)] = rt;
            g.components[0] = rt;
            g._transform = rt;
            old.destroyed = true;
        }

        internal static GameObject CreateBlankChild(Transform parent, string name)
        {
            GameObject child = new GameObject(name, typeof(RectTransform));
            child.blank = true;
            SetParent(child._transform, parent, false);
            return child;
        }

        // ---- hierarchy ------------------------------------------------------------------------

        internal static void SetParent(Transform t, Transform p, bool worldPositionStays)
        {
            if (t.parentInternal == p) return;
            GameObject g = t.go;
            List<GameObject> tree = Walk(g);
            bool[] before = tree.Select(x => x.activeInHierarchy).ToArray();
            Vector3 pos = t.position, scale = t.lossyScale;
            Quaternion rot = t.rotation;
            if (t.parentInternal != null) t.parentInternal.children.Remove(t); else roots.Remove(g);
            t.parentInternal = p;
            if (p != null)
            {
                p.children.Add(t);
                foreach (GameObject x in tree) { x.sceneHandle = p.go.sceneHandle; x.isAsset = p.go.isAsset; }
            }
            else if (!g.isAsset) roots.Add(g);
            if (worldPositionStays)
            {
                t.position = pos;
                t.rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                t.m_LocalScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            ApplyActiveChanges(tree, before);
        }

        internal static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                // A leading '/' starts the path at a root; otherwise it starts at any object.
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject top in roots.ToArray())
                    foreach (GameObject r in name.StartsWith("/") ? new List<GameObject> { top } : Walk(top))
                        if (r.name == parts[0] && r.activeInHierarchy)
                        {
                            Transform t = parts.Length > 1 ? r._transform.Find(parts[1]) : r._transform;
                            if (t != null && t.go.activeInHierarchy) return t.go;
                        }
                return null;
            }
            foreach (GameObject r in roots.ToArray())
                foreach (GameObject g in Walk(r))
                    if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }

        internal static GameObject[] FindWithTag(string tag)
        {
            return roots.ToArray().SelectMany(Walk).Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.go;
            if (g == null) return;
            // Unlike the engine, which only warns when given an object that is not a root, this
            // marks the whole tree under the object's root and leaves the object where it is in
            // the hierarchy.
            GameObject root = g._transform.root.go;
            foreach (GameObject x in Walk(root)) x.sceneHandle = DontDestroyHandle;
        }

        // ---- frame phases ---------------------------------------------------------------------

        internal static void StartAndUpdate()
        {
            Component[] snapshot = components.ToArray();
            foreach (Component c in snapshot)
                if (!c.started && c.awoken && c.IsAlive && c.go.activeInHierarchy && c.IsEnabledForMessages)
                {
                    c.started = true;
                    Send(c, "Start");
                }
            foreach (Component c in snapshot)
                if (c.started && c.IsAlive && c.go.activeInHierarchy && c.IsEnabledForMessages)
                {
                    Send(c, "Update");
                    try { c.EngineUpdate(); } catch (Exception e) { Debug.LogException(e); }
                }
        }

        internal static void LateUpdate() { Phase("LateUpdate"); }
        internal static void OnGUI() { Phase("OnGUI"); }

        private static void Phase(string message)
        {
            foreach (Component c in components.ToArray())
                if (c.started && c.IsAlive && c.go.activeInHierarchy && c.IsEnabledForMessages) Send(c, message);
        }

        internal static void Invoke(MonoBehaviour target, string method, float time)
        {
            invokes.Add(Tuple.Create(target, method, Time.time + time));
        }

        internal static void RunInvokes()
        {
            foreach (Tuple<MonoBehaviour, string, float> i in invokes.ToArray())
            {
                if (i.Item3 > Time.time) continue;
                invokes.Remove(i);
                if (!i.Item1.IsAlive) continue;
                MethodInfo m = null;
                for (Type t = i.Item1.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(i.Item2, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + i.Item1.GetType().Name + "." + i.Item2 + " couldn't be called."); continue; }
                try { m.Invoke(i.Item1, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }

        // ---- destruction ----------------------------------------------------------------------

        internal static void Destroy(Object obj, float t)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void ProcessDestroyQueue(bool all = false)
        {
            foreach (KeyValuePair<Object, float> kv in destroyQueue.ToArray())
            {
                if (!all && kv.Value > Time.time) continue;
                destroyQueue.Remove(kv);
                if (kv.Key) DestroyNow(kv.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject g)
            {
                List<GameObject> tree = Walk(g);
                foreach (GameObject x in tree) if (x.activeInHierarchy) Deactivate(x);
                foreach (GameObject x in tree)
                    foreach (Component c in x.components.ToArray())
                        if (c.awoken && !c.destroyed) Send(c, "OnDestroy");
                Transform t = g._transform;
                if (t.parentInternal != null) t.parentInternal.children.Remove(t); else roots.Remove(g);
                foreach (GameObject x in tree)
                {
                    x.destroyed = true;
                    foreach (Component c in x.components) { c.destroyed = true; components.Remove(c); }
                }
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
                Disable(c);
                if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                c.go.components.Remove(c);
                components.Remove(c);
            }
            else obj.destroyed = true;
        }

        /// <summary>Destroys every root object outside DontDestroyOnLoad (a scene change).</summary>
        internal static void UnloadSceneObjects()
        {
            foreach (GameObject g in roots.ToArray())
                if (g.sceneHandle != DontDestroyHandle && g) DestroyNow(g);
        }

        // ---- Instantiate ----------------------------------------------------------------------

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Tuple<Vector3, Quaternion> placement)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.go;
            if (source == null)
            {
                Object copy = Serializer.CloneAsset(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> kv in map.ToArray())
                if (kv.Key is Component src) Serializer.CopySerialized(src, (Component)kv.Value, map);
            if (source.placeholders != null)
            {
                clone.placeholders = new Dictionary<string, Object>();
                foreach (KeyValuePair<string, Object> kv in source.placeholders)
                {
                    Object o;
                    clone.placeholders[kv.Key] = map.TryGetValue(kv.Value, out o) ? o : kv.Value;
                }
            }
            clone.name = source.name + "(Clone)";
            Transform ct = clone._transform;
            Transform st = source._transform;
            roots.Remove(clone);
            if (parent != null)
            {
                ct.parentInternal = parent;
                parent.children.Add(ct);
            }
            else roots.Add(clone);
            foreach (GameObject x in Walk(clone)) { x.sceneHandle = parent != null ? parent.go.sceneHandle : ActiveSceneHandle; x.isAsset = parent != null && parent.go.isAsset; }
            if (placement != null) { ct.position = placement.Item1; ct.rotation = placement.Item2; }
            else if (worldStays && !source.isAsset) { ct.position = st.position; ct.rotation = st.rotation; }
            Activate(Walk(clone));
            Object result;
            return map.TryGetValue(original, out result) ? result : clone;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(source.name, source._transform.GetType());
            roots.Remove(g);
            g._activeSelf = source._activeSelf;
            g.layer = source.layer;
            g.tag = source.tag;
            g.blank = source.blank;
            map[source] = g;
            map[source._transform] = g._transform;
            foreach (Component c in source.components)
                if (!(c is Transform) && c.IsAlive) map[c] = Attach(g, c.GetType());
            foreach (Transform child in source._transform.children)
            {
                if (!child.IsAlive) continue;
                GameObject cc = CloneTree(child.go, map);
                cc._transform.parentInternal = g._transform;
                g._transform.children.Add(cc._transform);
            }
            return g;
        }

        /// <summary>Registers an object of the project's own data (a view) as a prefab asset.</summary>
        internal static void MakeAsset(GameObject g)
        {
            roots.Remove(g);
            foreach (GameObject x in Walk(g)) x.isAsset = true;
        }
    }
}
