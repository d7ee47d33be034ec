// Engine stand-in: UnityEngine.Resources. Resources.Load reads the project's own Resources folder
// (EngineHost.ResourcesPath): "<name>.wav" as an AudioClip, "<name>.json" as a ScriptableObject
// (JsonUtility form) or as a view (a GameObject tree, see ReadView). What the project can't hold stands
// blank: an empty asset of the asked type, or a blank prefab (a GameObject, or one holding the asked
// component) whose children, components and serialized references appear at the first ask. Blank
// objects have a RectTransform, which serves UI and world objects alike.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static void Reset() { cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            Object cached;
            if (cache.TryGetValue(key, out cached) && cached) return cached;
            Object result = LoadFile(path, type);
            if (result != null) result.name = Path.GetFileName(path);
            cache[key] = result;
            return result;
        }

        private static Object LoadFile(string path, Type type)
        {
            string basePath = Path.Combine(EngineHost.ResourcesPath ?? "", path);
            bool wantsObject = type == typeof(Object);
            if (type == typeof(AudioClip) && File.Exists(basePath + ".wav")) return AudioClip.FromWav(File.ReadAllBytes(basePath + ".wav"), Path.GetFileName(path));
            bool prefab = wantsObject || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (File.Exists(basePath + ".json"))
            {
                string json = File.ReadAllText(basePath + ".json");
                if (prefab)
                {
                    GameObject view = Views.Read(json);
                    return wantsObject || type == typeof(GameObject) ? view : view.GetComponent(type);
                }
                if (typeof(ScriptableObject).IsAssignableFrom(type))
                {
                    ScriptableObject so = (ScriptableObject)Serializer.New(type);
                    using (JsonDocument d = JsonDocument.Parse(json))
                        Serializer.FromJson(d.RootElement, so, Views.ResolveAsset);
                    Serializer.FillDefaults(so);
                    so.Enable();
                    return so;
                }
            }
            return Placeholders.Blank(type, Path.GetFileName(path));
        }
    }

    /// <summary>Blank placeholders: what stands for art and prefabs the project can't hold.</summary>
    internal static class Placeholders
    {
        /// <summary>A blank asset of the type, or a blank prefab for a GameObject or a component.</summary>
        internal static Object Blank(Type type, string name)
        {
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract && type != typeof(Object)) return null;
                GameObject g = new GameObject(name, typeof(RectTransform));
                g.blank = true;
                World.MakeAsset(g);
                if (type == typeof(Object) || type == typeof(GameObject)) return g;
                return World.AddComponent(g, type, true);
            }
            if (type.IsAbstract) return null;
            if (typeof(ScriptableObject).IsAssignableFrom(type)) { Object so = ScriptableObject.CreateInstance(type); so.name = name; return so; }
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object o = type == typeof(Texture2D) ? new Texture2D(1, 1) : type == typeof(RenderTexture) ? new RenderTexture(1, 1, 0) : (Object)Serializer.New(type);
                o.name = name;
                return o;
            }
            return null;
        }

        private static GameObject TreeRoot(GameObject g)
        {
            Transform top = g._transform;
            for (Transform t = top; t != null; t = t.parentInternal) if (t.go.blank) top = t;
            return top.go;
        }

        /// <summary>Gives the serialized references of a blank prefab's component their blank
        /// placeholders: each field of an engine type its own, each of the project's types one in the tree
        /// (a panel that several scripts name is one panel); null classes, lists and arrays an empty value. The
        /// fields a view gives (given) keep the view's value, null too. A toggle's group stays none, as
        /// the engine's default: a toggle is in a group where a view puts it.</summary>
        internal static void Fill(Component c, ICollection<string> given = null)
        {
            GameObject root = TreeRoot(c.go);
            if (root.placeholders == null) root.placeholders = new Dictionary<string, Object>();
            Serializer.FillDefaults(c);
            foreach (var f in Serializer.Fields(c.GetType()))
            {
                if (!typeof(Object).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(UI.ToggleGroup) || (Object)f.GetValue(c) || (given != null && given.Contains(f.Name))) continue;
                f.SetValue(c, For(root, f.FieldType, f.Name));
            }
        }

        private static Object For(GameObject root, Type type, string field)
        {
            Object o;
            bool engine = type.Assembly == typeof(Object).Assembly;
            string key = engine ? type.FullName + ":" + field : type.FullName;
            if (root.placeholders.TryGetValue(key, out o) && o) return o;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                GameObject child = World.CreateBlankChild(root._transform, engine ? field : type.Name);
                // A panel or other script of the project's stands hidden until its code shows it.
                if (!engine) child._activeSelf = false;
                if (type == typeof(GameObject)) o = child;
                else if (typeof(Transform).IsAssignableFrom(type)) o = World.AddComponent(child, type, false);
                else
                {
                    Component comp = World.Attach(child, type);
                    root.placeholders[key] = comp;
                    Fill(comp);
                    World.Bring(comp);
                    return comp;
                }
            }
            else o = Blank(type, type.Name);
            root.placeholders[key] = o;
            return o;
        }
    }
}
