// The host's few helpers for building scenes and prefabs in code, as a scene file would hold
// them: an object at a path with components, fields set by name, buttons wired by method name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

[AttributeUsage(AttributeTargets.Method)]
public sealed class SceneAttribute : Attribute { public readonly string Name; public SceneAttribute(string name) { Name = name; } }

[AttributeUsage(AttributeTargets.Method)]
public sealed class PrefabAttribute : Attribute { public readonly string Path; public PrefabAttribute(string path) { Path = path; } }

public static class Kit
{
	static List<GameObject> roots = new List<GameObject>();

	/// <summary>Runs a scene's or prefab's builder with its own set of roots.</summary>
	public static T Scope<T>(Func<T> build)
	{
		List<GameObject> outer = roots;
		roots = new List<GameObject>();
		try { return build(); }
		finally { roots = outer; }
	}

	/// <summary>The object at "/Root/Child/..." (made with its parents where missing), with the components given.</summary>
	public static GameObject Obj(string path, params Type[] components)
	{
		string[] parts = path.Trim('/').Split('/');
		GameObject g = roots.FirstOrDefault(r => r.name == parts[0] && r);
		if (g == null) { g = new GameObject(parts[0], typeof(RectTransform)); roots.Add(g); }
		for (int i = 1; i < parts.Length; i++)
		{
			Transform t = g.transform.Find(parts[i]);
			if (t == null)
			{
				GameObject child = new GameObject(parts[i], typeof(RectTransform));
				child.transform.SetParent(g.transform, false);
				t = child.transform;
			}
			g = t.gameObject;
		}
		foreach (Type c in components) if (g.GetComponent(c) == null) g.AddComponent(c);
		return g;
	}

	public static T Add<T>(string path) where T : Component
	{
		GameObject g = Obj(path);
		return g.GetComponent<T>() ?? g.AddComponent<T>();
	}

	public static T Get<T>(string path) where T : Component { return Obj(path).GetComponent<T>(); }

	/// <summary>An inactive object at a path.</summary>
	public static GameObject Hidden(string path, params Type[] components)
	{
		GameObject g = Obj(path, components);
		g.SetActive(false);
		return g;
	}

	public static Text Label(string path, string text = "")
	{
		Text t = Add<Text>(path);
		t.text = text;
		return t;
	}

	public static Image Picture(string path) { return Add<Image>(path); }

	/// <summary>A button of type T at a path whose click calls target's method by name, with the arguments given.</summary>
	public static T Button<T>(string path, UnityEngine.Object target, string method, params object[] args) where T : Button
	{
		T b = Add<T>(path);
		if (target != null) b.onClick.AddPersistentCall(target, method, args);
		return b;
	}

	public static Button Button(string path, UnityEngine.Object target, string method, params object[] args)
	{
		return Button<Button>(path, target, method, args);
	}

	/// <summary>Sets a field or property by name, private or inherited ones too.</summary>
	public static T Set<T>(T target, string name, object value)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			FieldInfo f = t.GetField(name, all);
			if (f != null) { f.SetValue(target, value); return target; }
			PropertyInfo p = t.GetProperty(name, all);
			if (p != null && p.CanWrite) { p.SetValue(target, value); return target; }
		}
		throw new ArgumentException(target.GetType().Name + " has no field " + name);
	}

	/// <summary>Sets several fields: Set(target, "A", a, "B", b, ...).</summary>
	public static T With<T>(T target, params object[] pairs)
	{
		for (int i = 0; i + 1 < pairs.Length; i += 2) Set(target, (string)pairs[i], pairs[i + 1]);
		return target;
	}

	/// <summary>A blank sprite, for art the scene would hold.</summary>
	public static Sprite Blank(string name)
	{
		Sprite s = Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
		s.name = name;
		return s;
	}

	public static AnimationCurve Curve() { return AnimationCurve.Linear(0, 0, 1, 1); }
}
