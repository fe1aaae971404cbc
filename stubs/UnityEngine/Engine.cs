// Stand-in for the Unity player loop: the list of live objects, the lifecycle messages (Awake,
// OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines, Invoke, Destroy at the
// frame's end, Instantiate's cloning, scene loading and prefab registration. The host program
// registers scenes and prefabs (built in code) and calls Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }
	public class CustomYieldInstruction : IEnumerator
	{
		public virtual bool keepWaiting { get { return false; } }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForSecondsRealtime : YieldInstruction { internal float seconds; public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitUntil : YieldInstruction { internal Func<bool> predicate; public WaitUntil(Func<bool> predicate) { this.predicate = predicate; } }
	public sealed class WaitWhile : YieldInstruction { internal Func<bool> predicate; public WaitWhile(Func<bool> predicate) { this.predicate = predicate; } }
	/// <summary>
	/// isDone is always true and progress always 1 here, and allowSceneActivation is only stored,
	/// whereas Unity's AsyncOperation reports the real load, finishes later and holds scene
	/// activation back while that flag is false.
	/// </summary>
	public class AsyncOperation : YieldInstruction { public bool isDone { get { return true; } } public float progress { get { return 1f; } } public bool allowSceneActivation { get; set; } }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal IEnumerator root;
		internal string method;
		internal bool done;
		internal Func<bool> wait;
	}

	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<KeyValuePair<Object, float>> destroyLater = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<string> sceneOrder = new List<string>();
		static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static List<GameObject> building;
		static string pendingScene;
		internal static string activeScene = "";
		internal static int activeSceneIndex = -1;

		class Invocation { public MonoBehaviour owner; public string method; public float time; public float rate; }

		/// <summary>Called once each frame before Update (the stand-in plug-ins pump their queues here).</summary>
		public static event Action onFrame;
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; set; }
		public static IList<string> SceneNames { get { return sceneOrder; } }

		public static void RegisterScene(string name, Action build) { if (!scenes.ContainsKey(name)) sceneOrder.Add(name); scenes[name] = build; }
		public static void RegisterPrefab(string path, Func<GameObject> build) { prefabBuilders[path] = build; prefabs.Remove(path); }
		public static bool HasPrefab(string path) { return prefabBuilders.ContainsKey(path); }

		internal static GameObject Prefab(string path)
		{
			GameObject p;
			if (prefabs.TryGetValue(path, out p)) return p;
			Func<GameObject> build;
			if (!prefabBuilders.TryGetValue(path, out build)) return null;
			// built inside an outer Build, so that they are marked as assets before anything wakes
			Build(() => { foreach (GameObject g in Build(() => { p = build(); })) { g.asset = true; objects.Remove(g); } });
			prefabs[path] = p;
			return p;
		}

		/// <summary>Runs build with lifecycle held back, so that fields can be set as a scene file would;
		/// then wakes what it made. Returns the objects made.</summary>
		public static List<GameObject> Build(Action build)
		{
			List<GameObject> outer = building;
			List<GameObject> made = building = new List<GameObject>();
			try { build(); }
			finally { building = outer; }
			if (outer != null) { outer.AddRange(made); return made; }
			foreach (GameObject g in made.ToList()) if (!g.asset) Wake(g);
			return made;
		}

		internal static void Register(GameObject g)
		{
			objects.Add(g);
			if (building != null) building.Add(g);
		}

		internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.destroyed).ToList(); }

		internal static void Added(Component c)
		{
			if (building != null || c.go.asset) return;
			if (c.go.activeInHierarchy) WakeComponent(c);
		}

		static void Wake(GameObject g)
		{
			if (g.destroyed || !g.activeInHierarchy) return;
			foreach (Component c in g.components.ToArray()) WakeComponent(c);
		}

		static void WakeComponent(Component c)
		{
			if (c.destroyed) return;
			if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
			if (c is Behaviour && ((Behaviour)c).enabled && c.go.activeInHierarchy && !c.destroyed) Send(c, "OnEnable");
		}

		internal static void ActiveChanged(GameObject g, bool active)
		{
			if (g.asset || (building != null && building.Contains(g))) return;
			List<GameObject> all = g.Descendants(true).Where(d => d == g || d.activeSelf).ToList();
			foreach (GameObject d in all)
			{
				if (d != g && !IsActiveBelow(d, g)) continue;
				if (active) Wake(d);
				else
				{
					foreach (Component c in d.components.ToArray())
						if (c is Behaviour && ((Behaviour)c).enabled && c.awoken) Send(c, "OnDisable");
					coroutines.RemoveAll(co => co.owner != null && co.owner.go == d);
				}
			}
		}

		static bool IsActiveBelow(GameObject d, GameObject top)
		{
			for (Transform t = d.transform; t != null && t.go != top; t = t.parent) if (!t.go.activeSelf) return false;
			return true;
		}

		// ---- messages by name --------------------------------------------------------------------
		static MethodInfo Find(Type t, string name, int args)
		{
			string key = t.FullName + ":" + name + ":" + args;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type k = t; k != null && m == null; k = k.BaseType)
				m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && (args < 0 || x.GetParameters().Length == args));
			methods[key] = m;
			return m;
		}

		public static bool Has(object target, string name) { return Find(target.GetType(), name, -1) != null; }

		/// <summary>Calls target's method of that name, with the value if it takes one; returns its result.</summary>
		public static object Call(object target, string name, object value, bool hasValue)
		{
			MethodInfo m = (hasValue ? Find(target.GetType(), name, 1) : null) ?? Find(target.GetType(), name, 0) ?? Find(target.GetType(), name, 1);
			if (m == null) return null;
			object[] args = m.GetParameters().Length == 0 ? new object[0] : new object[] { value };
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		internal static void Send(Component c, string name)
		{
			object r = Call(c, name, null, false);
			if (r is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)r);
		}

		// ---- the frame ---------------------------------------------------------------------------
		/// <summary>Runs one frame of dt seconds: Start, Update, coroutines and invokes, LateUpdate,
		/// then destroys and a pending scene load.</summary>
		public static void Frame(float dt)
		{
			// No FixedUpdate is sent and no physics step is run in this frame, unlike Unity's
			// player loop, which calls FixedUpdate at a fixed rate alongside Update.
			Time.Advance(dt);
			if (onFrame != null) onFrame();
			Input.BeginFrame();
			List<MonoBehaviour> all = objects.Where(g => !g.destroyed && g.activeInHierarchy)
				.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
			foreach (MonoBehaviour b in all)
				if (!b.started && b.awoken && b.isActiveAndEnabled && !b.destroyed) { b.started = true; Send(b, "Start"); }
			foreach (MonoBehaviour b in all)
				if (b.started && b.isActiveAndEnabled && !b.destroyed) Send(b, "Update");
			RunInvokes();
			RunCoroutines();
			foreach (MonoBehaviour b in all)
				if (b.started && b.isActiveAndEnabled && !b.destroyed) Send(b, "LateUpdate");
			foreach (KeyValuePair<Object, float> d in destroyLater.ToList())
				if (d.Value <= Time.time) { destroyLater.Remove(d); Destroy(d.Key, false); }
			EndOfFrame();
			Input.EndFrame();
		}

		static void EndOfFrame()
		{
			while (toDestroy.Count > 0)
			{
				Object[] list = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				LoadNow(name);
			}
		}

		// ---- destroy -----------------------------------------------------------------------------
		internal static void Destroy(Object o, bool now)
		{
			if ((object)o == null || o.destroyed) return;
			if (now) DestroyNow(o);
			else if (!toDestroy.Contains(o)) toDestroy.Add(o);
		}

		internal static void DestroyLater(Object o, float t) { destroyLater.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject g = o as GameObject;
			if (g != null)
			{
				bool wasActive = g.activeInHierarchy;
				foreach (GameObject d in g.Descendants(true).Reverse().ToList())
				{
					foreach (Component c in d.components.ToArray()) DestroyComponent(c, wasActive && d.activeInHierarchy);
					d.destroyed = true;
					objects.Remove(d);
				}
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
				return;
			}
			Component comp = o as Component;
			if (comp != null)
			{
				DestroyComponent(comp, comp.go.activeInHierarchy);
				comp.go.components.Remove(comp);
				return;
			}
			o.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c.destroyed) return;
			if (c.awoken && active && c is Behaviour && ((Behaviour)c).enabled) Send(c, "OnDisable");
			if (c.awoken) Send(c, "OnDestroy");
			c.destroyed = true;
			coroutines.RemoveAll(co => co.owner == c);
			invokes.RemoveAll(i => i.owner == c);
		}

		// ---- coroutines and invokes --------------------------------------------------------------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method = null)
		{
			Coroutine co = new Coroutine { owner = owner, root = routine, method = method };
			co.stack.Push(routine);
			if (!owner.gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"); co.done = true; return co; }
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Coroutine c, IEnumerator e, string method)
		{
			foreach (Coroutine co in coroutines.Where(x => x.owner == owner && (c == null || x == c) && (e == null || x.root == e) && (method == null || x.method == method)).ToList())
			{
				co.done = true;
				coroutines.Remove(co);
			}
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.done || co.owner == null || co.owner.destroyed) { coroutines.Remove(co); continue; }
				if (co.wait != null && !co.wait()) continue;
				Step(co);
			}
		}

		static void Step(Coroutine co)
		{
			co.wait = null;
			while (co.stack.Count > 0 && !co.done)
			{
				IEnumerator e = co.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); more = false; co.stack.Clear(); break; }
				if (co.done) return;
				if (!more) { co.stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				int frame = Time.frameCount;
				// WaitForEndOfFrame, WaitForFixedUpdate, an AsyncOperation, null and any other
				// yielded value reach the last branch and resume on the next frame; Unity resumes
				// WaitForEndOfFrame later in the same frame after rendering and WaitForFixedUpdate
				// after the next physics step.
				if (y is WaitForSeconds) { float until = Time.time + ((WaitForSeconds)y).seconds; co.wait = () => Time.time >= until; }
				else if (y is WaitForSecondsRealtime) { float until = Time.unscaledTime + ((WaitForSecondsRealtime)y).seconds; co.wait = () => Time.unscaledTime >= until; }
				else if (y is WaitUntil) co.wait = ((WaitUntil)y).predicate;
				else if (y is WaitWhile) { Func<bool> p = ((WaitWhile)y).predicate; co.wait = () => !p(); }
				else if (y is Coroutine) { Coroutine inner = (Coroutine)y; co.wait = () => inner.done; }
				else co.wait = () => Time.frameCount > frame;
				return;
			}
			co.done = true;
			coroutines.Remove(co);
		}

		internal static void Invoke(MonoBehaviour owner, string method, float time, float rate)
		{
			invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + time, rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method) { invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method)); }
		internal static bool IsInvoking(MonoBehaviour owner, string method) { return invokes.Any(i => i.owner == owner && (method == null || i.method == method)); }

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToList())
			{
				if (i.time > Time.time || !invokes.Contains(i)) continue;
				if (i.rate > 0f) i.time += i.rate; else invokes.Remove(i);
				if (!i.owner.destroyed && i.owner.gameObject.activeInHierarchy) Call(i.owner, i.method, null, false);
			}
		}

		// ---- find --------------------------------------------------------------------------------
		internal static GameObject Find(string path)
		{
			if (path.StartsWith("/"))
			{
				string[] parts = path.Substring(1).Split(new[] { '/' }, 2);
				foreach (GameObject root in objects.Where(g => !g.destroyed && g.transform.parent == null && g.name == parts[0]).ToList())
				{
					Transform t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			if (path.Contains("/"))
			{
				int cut = path.IndexOf('/');
				string first = path.Substring(0, cut);
				foreach (GameObject g in objects.Where(g => !g.destroyed && g.name == first).ToList())
				{
					Transform t = g.transform.Find(path.Substring(cut + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return objects.FirstOrDefault(g => !g.destroyed && g.name == path && g.activeInHierarchy);
		}

		internal static Object[] FindAll(Type t, bool includeInactive)
		{
			return objects.Where(g => !g.destroyed && (includeInactive || g.activeInHierarchy))
				.SelectMany(g => t == typeof(GameObject) ? new Object[] { g } : g.components.Where(c => t.IsInstanceOfType(c) && !c.destroyed && (includeInactive || !(c is Behaviour) || ((Behaviour)c).enabled)).Cast<Object>())
				.ToArray();
		}

		/// <summary>The path of an object from its root, as "/Root/Child".</summary>
		public static string PathOf(GameObject g)
		{
			string path = "";
			for (Transform t = g.transform; t != null; t = t.parent) path = "/" + t.gameObject.name + path;
			return path;
		}

		/// <summary>Every live GameObject, for the host's console.</summary>
		public static IEnumerable<GameObject> AllObjects() { return Live(); }

		// ---- scenes ------------------------------------------------------------------------------
		internal static void LoadScene(string name) { pendingScene = name; }
		internal static void LoadScene(int index)
		{
			if (index >= 0 && index < sceneOrder.Count) pendingScene = sceneOrder[index];
			else Debug.LogError("Scene with build index " + index + " couldn't be loaded");
		}

		/// <summary>Loads a scene at once (the host's first scene), as the engine does at its start.</summary>
		public static void LoadNow(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return; }
			foreach (GameObject g in objects.Where(g => !g.destroyed && g.transform.parent == null && !g.keep).ToList()) DestroyNow(g);
			activeScene = name;
			activeSceneIndex = sceneOrder.IndexOf(name);
			Build(build);
			UnityEngine.SceneManagement.SceneManager.RaiseLoaded();
		}

		// ---- instantiate -------------------------------------------------------------------------
		internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
		{
			if ((object)original == null) { Debug.LogError("The Object you want to instantiate is null."); return null; }
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			// An Object that is neither a GameObject nor a Component is handed back itself, not
			// copied, whereas Unity's Instantiate makes a new copy of such an object.
			if (source == null) return original;
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = null;
			Build(() =>
			{
				copy = CloneTree(source, map);
				copy.name = source.name + "(Clone)";
				foreach (KeyValuePair<object, object> pair in map.ToList())
					if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, true);
				if (parent != null) copy.transform.SetParent(parent, false);
				if (position.HasValue) copy.transform.position = position.Value;
				if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			});
			return original is GameObject ? copy : (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			g.self = source.self; g.tag = source.tag; g.layer = source.layer;
			map[source] = g;
			map[source.transform] = g.transform;
			foreach (Component c in source.components.Skip(1))
			{
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				g.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject cg = CloneTree(child.gameObject, map);
				cg.transform.parentTr = g.transform;
				g.transform.children.Add(cg.transform);
			}
			return g;
		}

		static readonly Assembly engineAssembly = typeof(Engine).Assembly;

		static void CopyFields(object from, object to, Dictionary<object, object> map, bool top)
		{
			for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly && !f.FieldType.IsValueType) continue;
					bool engineField = t.Assembly == engineAssembly;
					if (!engineField && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (!engineField && !Serializable(f.FieldType)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
			return t.IsSerializable || t.Assembly == engineAssembly && t.IsValueType;
		}

		/// <summary>Copies a field's value for a clone: references inside the cloned tree point at
		/// their copies, lists, arrays and serializable classes are copied, the rest is shared.</summary>
		internal static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (map.TryGetValue(v, out mapped)) return mapped;
			if (v is Array)
			{
				Array a = (Array)v, b = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map), i);
				return b;
			}
			if (v is IList && t.IsGenericType)
			{
				IList b = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)v) b.Add(CopyValue(o, map));
				return b;
			}
			if (t.IsSerializable && !(v is Delegate) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				object n = Activator.CreateInstance(t, true);
				map[v] = n;
				CopyFields(v, n, map, false);
				return n;
			}
			return v;
		}
	}
}
