// Engine stand-in: UnityEngine.JsonUtility, with the engine's serialization rules (see Serializer):
// public and [SerializeField] fields, nested [Serializable] classes, lists and arrays.
using System;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint) { return obj == null ? "" : Serializer.ToJson(obj, prettyPrint); }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            // Unity's FromJson refuses every UnityEngine.Object type, ScriptableObject included,
            // while this stub builds a new ScriptableObject and fills it.
            if (typeof(Object).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object target = Serializer.New(type);
            FromJsonOverwrite(json, target);
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument d = JsonDocument.Parse(json))
                Serializer.FromJson(d.RootElement, objectToOverwrite, null);
        }
    }
}
