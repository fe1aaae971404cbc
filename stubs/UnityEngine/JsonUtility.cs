// Stand-in for Unity's JsonUtility, written from the game's calls: Unity's rules (public and
// [SerializeField] fields of [Serializable] classes, lists and arrays, enums as numbers,
// ISerializationCallbackReceiver), reading and writing through System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}

	public static class JsonUtility
	{
		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			// A top-level array, list or number is written here as that JSON value, while Unity's
			// ToJson gives an empty object for anything that is not a class or struct.
			return Write(obj, obj.GetType()).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			// Any type is built here with Activator, MonoBehaviour and ScriptableObject types
			// included, which Unity's FromJson refuses with an ArgumentException and leaves to
			// FromJsonOverwrite.
			object o = Activator.CreateInstance(type, true);
			Fill(o, JsonNode.Parse(json) as JsonObject);
			return o;
		}
		public static void FromJsonOverwrite(string json, object target) { Fill(target, JsonNode.Parse(json) as JsonObject); }

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object) && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)); t = t.BaseType) chain.Insert(0, t);
			foreach (Type t in chain)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && Supported(f.FieldType))
						yield return f;
		}

		static bool Supported(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Supported(t.GetElementType()) && !t.GetElementType().IsArray;
			if (IsList(t)) return Supported(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || typeof(Object).IsAssignableFrom(t)) return false;
			return t.IsSerializable || (t.IsValueType && t.Namespace == "UnityEngine");
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static JsonNode Write(object v, Type t)
		{
			if (v == null)
			{
				if (t == typeof(string)) return JsonValue.Create("");
				if (t.IsArray || IsList(t)) return new JsonArray();
				return t.IsClass ? Write(Activator.CreateInstance(t, true), t) : null;
			}
			if (t.IsEnum) return JsonValue.Create(Convert.ToInt64(v));
			if (v is string) return JsonValue.Create((string)v);
			if (v is bool) return JsonValue.Create((bool)v);
			if (v is float) return JsonValue.Create((float)v);
			if (v is double) return JsonValue.Create((double)v);
			if (t.IsPrimitive) return JsonValue.Create(Convert.ToInt64(v));
			if (t.IsArray || IsList(t))
			{
				Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				JsonArray a = new JsonArray();
				foreach (object x in (IEnumerable)v) a.Add(Write(x, e));
				return a;
			}
			ISerializationCallbackReceiver r = v as ISerializationCallbackReceiver;
			if (r != null) r.OnBeforeSerialize();
			JsonObject o = new JsonObject();
			foreach (FieldInfo f in Fields(t)) o[f.Name] = Write(f.GetValue(v), f.FieldType);
			return o;
		}

		static void Fill(object target, JsonObject o)
		{
			if (o == null) return;
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				JsonNode n;
				if (o.TryGetPropertyValue(f.Name, out n)) f.SetValue(target, Read(n, f.FieldType, f.GetValue(target)));
			}
			ISerializationCallbackReceiver r = target as ISerializationCallbackReceiver;
			if (r != null) r.OnAfterDeserialize();
		}

		static object Read(JsonNode n, Type t, object existing)
		{
			if (n == null) return t.IsValueType ? Activator.CreateInstance(t) : (t == typeof(string) ? "" : existing);
			if (t == typeof(string)) return n.GetValueKind() == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();
			if (t == typeof(bool)) return n.GetValueKind() == JsonValueKind.True || (n.GetValueKind() == JsonValueKind.Number && n.GetValue<double>() != 0);
			if (t.IsEnum) return Enum.ToObject(t, (long)Number(n));
			if (t.IsPrimitive) return Convert.ChangeType(Number(n), t, CultureInfo.InvariantCulture);
			if (t.IsArray || IsList(t))
			{
				Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
				JsonArray a = n as JsonArray;
				if (a != null) foreach (JsonNode x in a) list.Add(Read(x, e, null));
				if (!t.IsArray) return list;
				Array arr = Array.CreateInstance(e, list.Count);
				list.CopyTo(arr, 0);
				return arr;
			}
			object o = existing ?? Activator.CreateInstance(t, true);
			if (t.IsValueType) o = Activator.CreateInstance(t);
			Fill(o, n as JsonObject);
			return o;
		}

		static double Number(JsonNode n)
		{
			switch (n.GetValueKind())
			{
				case JsonValueKind.Number: return n.GetValue<double>();
				case JsonValueKind.True: return 1;
				case JsonValueKind.String:
					double d;
					return double.TryParse(n.GetValue<string>(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
				default: return 0;
			}
		}
	}
}
