// Engine stand-in: the project's views, the few prefabs a job needs that a blank placeholder can't give,
// kept as JSON in Resources:
//   { "name": "..", "active": true, "layer": 0, "tag": "..", "rect": true (a RectTransform, the default),
//     "components": [ { "type": "BeatPoint", "fields": { "score": 1, "target": { "ref": "Child/Sub" },
//                                                        "sprite": { "asset": "name" } } } ],
//     "children": [ { ...same form... } ] }
// "fields" are serialized fields in JsonUtility form; { "ref": path } points at an object of the view
// (path from the view's root, "" for the root; with "type": name, that component of it, as a persistent
// listener's target), { "asset": name } at a Resources asset. What the view leaves out stands blank, as
// in a blank prefab.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Views
    {
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static Type FindType(string name)
        {
            Type t;
            if (types.TryGetValue(name, out t)) return t;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == typeof(Object).Assembly ? 1 : 0))
            {
                Type[] all;
                try { all = a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
                t = all.FirstOrDefault(x => x.FullName == name) ?? all.FirstOrDefault(x => x.Name == name && typeof(Object).IsAssignableFrom(x));
                if (t != null) break;
            }
            if (t == null) throw new ArgumentException("View: no type " + name);
            return types[name] = t;
        }

        internal static GameObject Read(string json)
        {
            using (JsonDocument d = JsonDocument.Parse(json))
            {
                List<KeyValuePair<Component, JsonElement>> pending = new List<KeyValuePair<Component, JsonElement>>();
                GameObject root = Build(d.RootElement, null, pending);
                foreach (var kv in pending)
                    Serializer.FromJson(kv.Value, kv.Key, (e, t) => Resolve(root, e, t));
                foreach (GameObject g in World.Walk(root))
                    if (g.blank) foreach (Component c in g.components.ToArray()) if (!(c is Transform)) Placeholders.Fill(c);
                return root;
            }
        }

        private static GameObject Build(JsonElement e, Transform parent, List<KeyValuePair<Component, JsonElement>> pending)
        {
            JsonElement v;
            string name = e.TryGetProperty("name", out v) ? v.GetString() : "GameObject";
            bool rect = !e.TryGetProperty("rect", out v) || v.GetBoolean();
            GameObject g = new GameObject(name, rect ? typeof(RectTransform) : typeof(Transform));
            if (parent == null) World.MakeAsset(g); else World.SetParent(g._transform, parent, false);
            g.blank = !e.TryGetProperty("blank", out v) || v.GetBoolean();
            if (e.TryGetProperty("active", out v)) g._activeSelf = v.GetBoolean();
            if (e.TryGetProperty("layer", out v)) g.layer = v.GetInt32();
            if (e.TryGetProperty("tag", out v)) g.tag = v.GetString();
            if (e.TryGetProperty("components", out v))
                foreach (JsonElement c in v.EnumerateArray())
                {
                    Type t = FindType(c.GetProperty("type").GetString());
                    Component comp = typeof(Transform).IsAssignableFrom(t) ? g._transform : World.Attach(g, t);
                    JsonElement fields;
                    if (c.TryGetProperty("fields", out fields)) pending.Add(new KeyValuePair<Component, JsonElement>(comp, fields.Clone()));
                }
            if (e.TryGetProperty("children", out v))
                foreach (JsonElement c in v.EnumerateArray()) Build(c, g._transform, pending);
            return g;
        }

        private static Object Resolve(GameObject root, JsonElement e, Type type)
        {
            JsonElement v;
            if (e.ValueKind != JsonValueKind.Object) return null;
            if (e.TryGetProperty("asset", out v)) return Resources.Load(v.GetString(), type);
            if (!e.TryGetProperty("ref", out v)) return null;
            string path = v.GetString();
            Transform t = string.IsNullOrEmpty(path) || path == "." ? root._transform : root._transform.Find(path);
            if (t == null) return null;
            if (e.TryGetProperty("type", out v)) type = FindType(v.GetString());
            if (type == typeof(GameObject)) return t.go;
            if (typeof(Transform).IsAssignableFrom(type)) return t;
            foreach (Component c in t.go.components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        internal static Object ResolveAsset(JsonElement e, Type type)
        {
            JsonElement v;
            return e.ValueKind == JsonValueKind.Object && e.TryGetProperty("asset", out v) ? Resources.Load(v.GetString(), type) : null;
        }
    }
}
