// Engine stand-in: the engine's serialization rules, shared by Instantiate, JsonUtility, the project's
// JSON views and the blank placeholders. A field is serialized when it is public or [SerializeField],
// not static, readonly or [NonSerialized], and of a serializable type: a primitive, enum or string, an
// engine struct, a UnityEngine.Object, a [Serializable] class or struct, or a List or array of these.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Serializer
    {
        /// <summary>
        /// Nesting of plain classes stops after 7 levels here, while Unity's serializer allows 10.
        /// </summary>
        private const int MaxDepth = 7;
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] result;
            if (fieldCache.TryGetValue(type, out result)) return result;
            List<FieldInfo> list = new List<FieldInfo>();
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!IsSerializable(f.FieldType)) continue;
                    list.Add(f);
                }
            return fieldCache[type] = list.ToArray();
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(t.GetGenericArguments()[0]);
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return true;
            return IsSerializableClass(t);
        }

        private static bool IsElement(Type t) { return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(t); }

        internal static bool IsSerializableClass(Type t)
        {
            return !t.IsAbstract && !t.IsInterface && !typeof(Object).IsAssignableFrom(t) && t != typeof(object)
                && !typeof(Delegate).IsAssignableFrom(t) && t.IsSerializable && !t.IsPrimitive && !t.IsEnum && t != typeof(string)
                && !(t.Namespace ?? "").StartsWith("System");
        }

        internal static object New(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        // ---- copies (Instantiate) -------------------------------------------------------------

        internal static void CopySerialized(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
        }

        private static object CopyValue(object v, Type declared, Dictionary<Object, Object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(declared))
            {
                Object o = v as Object;
                Object mapped;
                if (!ReferenceEquals(o, null) && map != null && map.TryGetValue(o, out mapped)) return mapped;
                return v;
            }
            if (declared.IsPrimitive || declared.IsEnum || declared == typeof(string)) return v;
            if (declared.IsArray)
            {
                Type e = declared.GetElementType();
                Array a = v as Array;
                Array r = Array.CreateInstance(e, a == null ? 0 : a.Length);
                for (int i = 0; a != null && i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), e, map, depth + 1), i);
                return r;
            }
            if (declared.IsGenericType && declared.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type e = declared.GetGenericArguments()[0];
                IList l = (IList)Activator.CreateInstance(declared);
                if (v is IList src) foreach (object x in src) l.Add(CopyValue(x, e, map, depth + 1));
                return l;
            }
            if (depth >= MaxDepth) return v;
            if (v == null) return declared.IsValueType ? Activator.CreateInstance(declared) : null;
            // Copies by the value's own type, so a derived instance held in a base-typed field
            // stays derived in the copy, while Unity's serializer works from the declared field
            // type and keeps only the base type's fields.
            Type actual = v.GetType();
            if (actual.IsValueType && actual.Assembly == typeof(Object).Assembly && Fields(actual).Length == 0) return v;
            object copy = New(actual);
            CopySerialized(v, copy, map, depth + 1);
            return copy;
        }

        internal static Object CloneAsset(Object original)
        {
            Object copy = (Object)New(original.GetType());
            CopySerialized(original, copy, null);
            if (copy is ScriptableObject so) so.Enable();
            return copy;
        }

        /// <summary>Gives null serialized strings, class fields, lists and arrays an empty value, as the
        /// engine's deserialization does.</summary>
        internal static void FillDefaults(object target, int depth = 0)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                Type t = f.FieldType;
                object v = f.GetValue(target);
                if (v != null || typeof(Object).IsAssignableFrom(t) || t.IsValueType) continue;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
                else if (depth < MaxDepth && IsSerializableClass(t))
                {
                    object o = New(t);
                    FillDefaults(o, depth + 1);
                    f.SetValue(target, o);
                }
            }
        }

        // ---- JSON -----------------------------------------------------------------------------

        internal static string ToJson(object obj, bool pretty)
        {
            StringBuilder b = new StringBuilder();
            WriteObject(b, obj, 0);
            if (!pretty) return b.ToString();
            using (JsonDocument d = JsonDocument.Parse(b.ToString()))
                return JsonSerializer.Serialize(d.RootElement, new JsonSerializerOptions { WriteIndented = true });
        }

        private static void WriteObject(StringBuilder b, object obj, int depth)
        {
            b.Append('{');
            bool first = true;
            // Fields come from the value's own type, not the declared one, so a derived instance
            // writes its derived fields, unlike Unity, which writes only the declared type's
            // fields.
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (!first) b.Append(',');
                first = false;
                WriteString(b, f.Name);
                b.Append(':');
                WriteValue(b, f.GetValue(obj), f.FieldType, depth);
            }
            b.Append('}');
        }

        private static void WriteValue(StringBuilder b, object v, Type t, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t)) { b.Append("{\"instanceID\":").Append(v is Object o && o ? o.GetInstanceID() : 0).Append('}'); return; }
            if (t == typeof(string)) { WriteString(b, (string)v ?? ""); return; }
            if (t == typeof(bool)) { b.Append((bool)v ? "true" : "false"); return; }
            if (t.IsEnum) { b.Append(Convert.ToInt64(v, CultureInfo.InvariantCulture)); return; }
            if (t == typeof(float)) { b.Append(((float)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(double)) { b.Append(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(char)) { b.Append((int)(char)v); return; }
            if (t.IsPrimitive) { b.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            if (v is IList list && (t.IsArray || t.IsGenericType))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                b.Append('[');
                for (int i = 0; i < list.Count; i++) { if (i > 0) b.Append(','); WriteValue(b, list[i], e, depth + 1); }
                b.Append(']');
                return;
            }
            if (v == null)
            {
                if (t.IsArray || t.IsGenericType) { b.Append("[]"); return; }
                v = depth < MaxDepth ? New(t) : null;
                if (v == null) { b.Append("{}"); return; }
            }
            WriteObject(b, v, depth + 1);
        }

        private static void WriteString(StringBuilder b, string s) { b.Append(JsonSerializer.Serialize(s)); }

        /// <summary>Reads JSON into an object's serialized fields; fields the text lacks keep their value.
        /// resolve turns {"ref": ..} / {"asset": ..} values into objects (the project's views).</summary>
        internal static void FromJson(JsonElement json, object target, Func<JsonElement, Type, Object> resolve, int depth = 0)
        {
            if (json.ValueKind != JsonValueKind.Object) return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                JsonElement e;
                if (!json.TryGetProperty(f.Name, out e)) continue;
                f.SetValue(target, ReadValue(e, f.FieldType, f.GetValue(target), resolve, depth));
            }
        }

        internal static object ReadValue(JsonElement e, Type t, object current, Func<JsonElement, Type, Object> resolve, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t)) return resolve == null || e.ValueKind == JsonValueKind.Null ? null : resolve(e, t);
            if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt64());
            if (t == typeof(char)) return (char)e.GetInt32();
            if (t.IsPrimitive) return Convert.ChangeType(e.ValueKind == JsonValueKind.String ? (object)e.GetString() : e.GetDouble(), t, CultureInfo.InvariantCulture);
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                List<object> items = new List<object>();
                if (e.ValueKind == JsonValueKind.Array)
                    foreach (JsonElement x in e.EnumerateArray()) items.Add(ReadValue(x, et, null, resolve, depth + 1));
                if (t.IsArray)
                {
                    Array a = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                IList l = (IList)Activator.CreateInstance(t);
                foreach (object x in items) l.Add(x);
                return l;
            }
            object target = current ?? New(t);
            if (depth < MaxDepth) FromJson(e, target, resolve, depth + 1);
            return target;
        }
    }
}
