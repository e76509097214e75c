// Stand-in of the Unity engine: JsonUtility (fields the engine serializes: public or [SerializeField]; enums as numbers).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Serializes objects to JSON and back by reflection, following the engine's rules. Fields
    /// walks the type chain base-first and keeps instance fields that are public or marked
    /// SerializeField and whose type Supported accepts. ToJson writes those fields in that order
    /// through WriteObject and WriteValue, nesting at most ten levels. FromJson builds a fresh
    /// instance, then ReadInto overwrites only the fields the parsed object names, keeping the
    /// current value when the JSON kind does not fit the field. Below it, AndroidJavaObject sends
    /// static calls to handlers registered in JavaStandIns, and two engine classes have empty
    /// bodies.
    /// </summary>
    public static class JsonUtility
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            var chain = new List<Type>();
            for (Type b = t; b != null && b != typeof(object) && b != typeof(ValueType) && b != typeof(Object) && b != typeof(MonoBehaviour) && b != typeof(Behaviour) && b != typeof(Component); b = b.BaseType) chain.Insert(0, b);
            foreach (Type b in chain)
                foreach (FieldInfo f in b.GetFields(Flags | BindingFlags.DeclaredOnly))
                {
                    if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (!Supported(f.FieldType)) continue;
                    yield return f;
                }
        }

        static bool Supported(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || typeof(IDictionary).IsAssignableFrom(t)) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && Supported(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Supported(t.GetGenericArguments()[0]);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>)) return false;
            if (typeof(Object).IsAssignableFrom(t)) return false;
            return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(Vector3).Assembly;
        }

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            Type t = obj.GetType();
            if (t.IsPrimitive || t == typeof(string) || t.IsArray || obj is IList) throw new ArgumentException("JSON must represent an object type.");
            using (var ms = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                    WriteObject(w, obj, 0);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            if (depth < 10)
                foreach (FieldInfo f in Fields(obj.GetType()))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
                }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
            if (t.IsEnum) { w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture)); return; }
            if (t == typeof(bool)) { w.WriteBooleanValue((bool)v); return; }
            if (t == typeof(float)) { w.WriteNumberValue((float)v); return; }
            if (t == typeof(double)) { w.WriteNumberValue((double)v); return; }
            if (t == typeof(decimal)) { w.WriteNumberValue((decimal)v); return; }
            if (t == typeof(ulong)) { w.WriteNumberValue((ulong)v); return; }
            if (t == typeof(char)) { w.WriteNumberValue((char)v); return; }
            if (t.IsPrimitive) { w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture)); return; }
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                w.WriteStartArray();
                if (v != null) foreach (object e in (IEnumerable)v) WriteValue(w, e, et, depth);
                w.WriteEndArray();
                return;
            }
            if (v == null) v = Create(t);
            if (v == null) { w.WriteStartObject(); w.WriteEndObject(); return; }
            WriteObject(w, v, depth);
        }

        static object Create(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            if (t.IsAbstract || t.IsInterface) return null;
            try { return Activator.CreateInstance(t, true); } catch (MissingMethodException) { return null; }
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object obj = Create(type);
            Overwrite(json, obj);
            return obj;
        }

        static void Overwrite(string json, object obj)
        {
            using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON parse error: the root must be an object.");
                ReadInto(doc.RootElement, obj);
            }
        }

        static void ReadInto(JsonElement e, object obj)
        {
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (!e.TryGetProperty(f.Name, out JsonElement v)) continue;
                f.SetValue(obj, Read(v, f.FieldType, f.GetValue(obj)));
            }
        }

        static object Read(JsonElement v, Type t, object current)
        {
            switch (v.ValueKind)
            {
                case JsonValueKind.Null: return t.IsValueType ? current : (t == typeof(string) ? "" : current);
                case JsonValueKind.String when t == typeof(string): return v.GetString();
                case JsonValueKind.True: case JsonValueKind.False:
                    if (t == typeof(bool)) return v.GetBoolean();
                    if (t.IsPrimitive) return Convert.ChangeType(v.GetBoolean() ? 1 : 0, t);
                    return current;
                case JsonValueKind.Number:
                    if (t.IsEnum) return Enum.ToObject(t, v.GetInt64());
                    if (t == typeof(string)) return v.GetRawText();
                    if (t == typeof(bool)) return v.GetDouble() != 0;
                    if (t == typeof(ulong)) return v.TryGetUInt64(out ulong u) ? u : (ulong)v.GetDouble();
                    if (t == typeof(decimal)) return v.GetDecimal();
                    if (t.IsPrimitive) return Convert.ChangeType(v.TryGetInt64(out long l) ? (object)l : v.GetDouble(), t, CultureInfo.InvariantCulture);
                    return current;
                case JsonValueKind.String:
                    if (t.IsEnum && Enum.TryParse(t, v.GetString(), out object ev)) return ev;
                    if (t.IsPrimitive && double.TryParse(v.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return Convert.ChangeType(d, t, CultureInfo.InvariantCulture);
                    return current;
                case JsonValueKind.Array:
                    if (t.IsArray)
                    {
                        Type et = t.GetElementType();
                        Array a = Array.CreateInstance(et, v.GetArrayLength());
                        int i = 0;
                        foreach (JsonElement x in v.EnumerateArray()) a.SetValue(Read(x, et, et.IsValueType ? Activator.CreateInstance(et) : (et == typeof(string) ? "" : null)), i++);
                        return a;
                    }
                    if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        Type et = t.GetGenericArguments()[0];
                        IList l = (IList)Activator.CreateInstance(t);
                        foreach (JsonElement x in v.EnumerateArray()) l.Add(Read(x, et, et.IsValueType ? Activator.CreateInstance(et) : (et == typeof(string) ? "" : null)));
                        return l;
                    }
                    return current;
                case JsonValueKind.Object:
                    if (t.IsPrimitive || t == typeof(string) || t.IsEnum || t.IsArray) return current;
                    object target = current ?? Create(t);
                    if (target == null) return current;
                    ReadInto(v, target);
                    return target;
            }
            return current;
        }
    }

    /// <summary>No Java VM here: constructing works; a static call reaches the stand-in of its Java class (JavaStandIns), any other call throws as the engine does off Android.</summary>
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string m_className;
        /// <summary>
        /// The constructor arguments are ignored in this stub, while Unity passes them to the Java
        /// constructor.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { m_className = className; }
        static Exception NoJvm() { return new NotSupportedException("AndroidJavaObject is only supported on Android (no Java VM in this player)"); }
        public T Call<T>(string methodName, params object[] args) { throw NoJvm(); }
        public void CallStatic(string methodName, params object[] args)
        {
            if (!JavaStandIns.TryGetValue(m_className, out Func<string, object[], object> call)) throw NoJvm();
            call(methodName, args);
        }
        /// <summary>Host part: the Java classes of plug-ins that a stand-in answers (class name -> static call).</summary>
        public static readonly Dictionary<string, Func<string, object[], object>> JavaStandIns = new Dictionary<string, Func<string, object[], object>>();
        public T GetStatic<T>(string fieldName) { throw NoJvm(); }
        /// <summary>
        /// Dispose does nothing in this stub, whereas Unity's releases its reference to the Java
        /// object.
        /// </summary>
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }

    public sealed class GUILayer : Behaviour { }
    public static class StaticBatchingUtility
    {
        /// <summary>
        /// Combine does nothing in this stub, while Unity combines the meshes of the given objects
        /// into static batches.
        /// </summary>
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
    }
}
