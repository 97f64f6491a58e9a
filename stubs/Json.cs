// Stand-in for Unity: JsonUtility (System.Text.Json underneath, fields found by reflection).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Public and [SerializeField] instance fields (base class first), nested [Serializable] classes and
	/// structs, arrays and List&lt;T&gt;; UnityEngine.Object references and other types are left out.
	/// A null string writes "", a null array [], a null nested class its default values.
	/// </summary>
	public static class JsonUtility
	{
		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

		public static string ToJson(object obj) { return ToJson(obj, false); }

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			var stream = new MemoryStream();
			var options = new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
			using (var writer = new Utf8JsonWriter(stream, options))
				WriteObject(writer, obj);
			return System.Text.Encoding.UTF8.GetString(stream.ToArray());
		}

		public static T FromJson<T>(string json)
		{
			// Unity's FromJson throws an ArgumentException when T derives from UnityEngine.Object,
			// such as a MonoBehaviour; this stub makes no such check.
			object obj = Create(typeof(T));
			FromJsonOverwrite(json, obj);
			return (T)obj;
		}

		/// <summary>Fields missing from the JSON, and Object references, keep their values.</summary>
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			// Malformed JSON throws System.Text.Json's JsonException here, where Unity throws an
			// ArgumentException.
			using (JsonDocument doc = JsonDocument.Parse(json))
				Overwrite(objectToOverwrite, doc.RootElement);
		}

		static object Create(Type t)
		{
			return t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true);
		}

		static List<FieldInfo> Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out var list)) return list;
			var chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object) && !IsEngineObjectBase(t); t = t.BaseType)
				chain.Insert(0, t);
			list = new List<FieldInfo>();
			foreach (Type t in chain)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly
						&& !f.IsDefined(typeof(NonSerializedAttribute), true) && IsSerializable(f.FieldType))
						list.Add(f);
			fieldCache[type] = list;
			return list;
		}

		static bool IsEngine(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

		/// <summary>UnityEngine.Object and the engine's classes deriving from it hold no JSON fields.</summary>
		static bool IsEngineObjectBase(Type t) { return typeof(Object).IsAssignableFrom(t) && IsEngine(t); }

		static Type ElementType(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
			return null;
		}

		static bool IsSerializable(Type t)
		{
			Type element = ElementType(t);
			if (element != null) return ElementType(element) == null && IsSerializable(element);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			// Unity serializes a UnityEngine.Object field by recording the referenced object's
			// instance ID; this stub skips such fields on both write and read.
			if (typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsGenericTypeDefinition) return false;
			if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && IsEngine(t));
		}

		static void WriteObject(Utf8JsonWriter w, object obj)
		{
			w.WriteStartObject();
			foreach (FieldInfo f in Fields(obj.GetType()))
			{
				w.WritePropertyName(f.Name);
				WriteValue(w, f.FieldType, f.GetValue(obj));
			}
			w.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter w, Type t, object v)
		{
			Type element = ElementType(t);
			if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
			else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
			else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
			else if (t == typeof(float) || t == typeof(double))
			{
				double d = Convert.ToDouble(v);
				if (double.IsFinite(d))
				{
					if (t == typeof(float)) w.WriteNumberValue((float)v);
					else w.WriteNumberValue(d);
				}
				else w.WriteStringValue(d.ToString(CultureInfo.InvariantCulture));
			}
			else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
			else if (element != null)
			{
				w.WriteStartArray();
				if (v != null)
					foreach (object item in (IEnumerable)v)
						WriteValue(w, element, item);
				w.WriteEndArray();
			}
			else WriteObject(w, v ?? Create(t));
		}

		static void Overwrite(object obj, JsonElement e)
		{
			if (e.ValueKind != JsonValueKind.Object) return;
			List<FieldInfo> fields = Fields(obj.GetType());
			foreach (JsonProperty p in e.EnumerateObject())
			{
				FieldInfo f = fields.Find(x => x.Name == p.Name);
				if (f == null) continue;
				try { f.SetValue(obj, ReadValue(p.Value, f.FieldType, f.GetValue(obj))); }
				catch (Exception ex) when (ex is InvalidOperationException || ex is FormatException || ex is OverflowException) { }
			}
		}

		/// <summary>A value of the wrong kind throws InvalidOperationException or FormatException; the field then keeps its value.</summary>
		static object ReadValue(JsonElement e, Type t, object existing)
		{
			Type element = ElementType(t);
			if (t == typeof(string)) return e.GetString();
			if (t == typeof(bool)) return e.GetBoolean();
			if (t == typeof(float) || t == typeof(double))
			{
				double d = e.ValueKind == JsonValueKind.String ? double.Parse(e.GetString(), CultureInfo.InvariantCulture) : e.GetDouble();
				return t == typeof(float) ? (object)(float)d : d;
			}
			if (t.IsEnum) return Enum.ToObject(t, e.GetInt64());
			if (t.IsPrimitive) return Convert.ChangeType(e.GetInt64(), t);
			if (element != null)
			{
				if (e.ValueKind != JsonValueKind.Array) throw new InvalidOperationException();
				IList list = t.IsArray ? Array.CreateInstance(element, e.GetArrayLength()) : (IList)Create(t);
				int i = 0;
				foreach (JsonElement item in e.EnumerateArray())
				{
					object value = ReadValue(item, element, null);
					if (t.IsArray) list[i++] = value;
					else list.Add(value);
				}
				return list;
			}
			if (e.ValueKind != JsonValueKind.Object) throw new InvalidOperationException();
			object target = existing ?? Create(t);
			Overwrite(target, e);
			return target;
		}
	}
}
