// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform, ScriptableObject), written from the game's calls.
// Objects live in the Engine's list; lifecycle messages are found by name through reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName;
		public virtual string name { get { return objectName; } set { objectName = value; } }
		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return GetInstanceID(); }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object x, Object y)
		{
			if (IsNull(x) || IsNull(y)) return IsNull(x) && IsNull(y);
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object o) { Engine.Destroy(o, false); }
		public static void Destroy(Object o, float t)
		{
			if (t <= 0f) Engine.Destroy(o, false);
			else Engine.DestroyLater(o, t);
		}
		public static void DestroyImmediate(Object o) { Engine.Destroy(o, true); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o is Component ? ((Component)o).gameObject : null);
			// Whatever object is passed, its root GameObject is marked to be kept. Unity acts only
			// on root GameObjects and just warns when it is given a child.
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent, null, null); }
		/// <summary>
		/// worldPositionStays is ignored in this stub. In Unity, true keeps the copy's world
		/// position, while false keeps its local values under the new parent.
		/// </summary>
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Engine.Clone(original, parent, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Clone(original, null, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Engine.Clone(original, parent, position, rotation); }
		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, null, position, rotation); }

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static Object FindObjectOfType(Type t) { return FindObjectsOfType(t).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type t) { return Engine.FindAll(t, false); }
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		/// <summary>
		/// Any string compares here, so an undefined tag just gives false. Unity reports an
		/// undefined tag as an error, and setting one throws.
		/// </summary>
		public bool CompareTag(string t) { return go.tag == t; }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type t) { return go.GetComponent(t); }
		public Component GetComponent(string t) { return go.GetComponent(t); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>() { return go.GetComponentsInParent<T>(); }
		public void SendMessage(string method) { go.SendMessage(method); }
		public void SendMessage(string method, object value) { go.SendMessage(method, value); }
		public void SendMessage(string method, object value, SendMessageOptions options) { go.SendMessage(method, value, options); }
		public void SendMessage(string method, SendMessageOptions options) { go.SendMessage(method, options); }
		public void BroadcastMessage(string method) { go.BroadcastMessage(method); }
		public void BroadcastMessage(string method, object value) { go.BroadcastMessage(method, value); }
	}

	public class Behaviour : Component
	{
		[NonSerialized] bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (awoken && go != null && go.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && go != null && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout { get; set; }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string method) { return StartCoroutine(method, null); }
		public Coroutine StartCoroutine(string method, object value)
		{
			IEnumerator e = Engine.Call(this, method, value, value != null) as IEnumerator;
			return e == null ? null : Engine.StartCoroutine(this, e, method);
		}
		public void StopCoroutine(Coroutine c) { Engine.StopCoroutines(this, c, null, null); }
		public void StopCoroutine(IEnumerator e) { Engine.StopCoroutines(this, null, e, null); }
		public void StopCoroutine(string method) { Engine.StopCoroutines(this, null, null, method); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, null, null, null); }

		public void Invoke(string method, float time) { Engine.Invoke(this, method, time, -1f); }
		public void InvokeRepeating(string method, float time, float rate) { Engine.Invoke(this, method, time, rate); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string method) { Engine.CancelInvoke(this, method); }
		public bool IsInvoking(string method) { return Engine.IsInvoking(this, method); }
		public bool IsInvoking() { return Engine.IsInvoking(this, null); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// Only the constructor runs in this stub. Unity's CreateInstance also sends Awake and
		/// OnEnable to the new object.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject { return Activator.CreateInstance<T>(); }
	}

	public class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal Transform tr;
		[NonSerialized] internal bool self = true;
		[NonSerialized] internal bool keep;
		[NonSerialized] internal bool asset;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			bool rect = types.Length > 0 && types[0] == typeof(RectTransform);
			tr = rect ? new RectTransform() : new Transform();
			tr.go = this;
			components.Add(tr);
			Engine.Register(this);
			foreach (Type t in types) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && (tr.parent == null || tr.parent.go.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public bool CompareTag(string t) { return tag == t; }
		public UnityEngine.SceneManagement.Scene scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene(); } }

		public void SetActive(bool value)
		{
			if (self == value) return;
			bool before = activeInHierarchy;
			self = value;
			bool after = activeInHierarchy;
			if (before != after) Engine.ActiveChanged(this, after);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			if (t == typeof(RectTransform) && !(tr is RectTransform))
			{
				RectTransform rt = new RectTransform();
				rt.TakeOver(tr);
				components[0] = rt;
				return rt;
			}
			// RequireComponent and DisallowMultipleComponent are not enforced here. Unity first
			// adds the required components and refuses a second instance of a type marked
			// DisallowMultipleComponent.
			Component c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type t) { return components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed); }
		public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
		public Component[] GetComponents(Type t) { return components.Where(c => t.IsInstanceOfType(c) && !c.destroyed).ToArray(); }

		internal IEnumerable<GameObject> Descendants(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform child in tr.children.ToArray())
				foreach (GameObject g in child.go.Descendants(includeInactive)) yield return g;
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		/// <summary>The object itself is always searched, as in Unity; its children when active or includeInactive.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return GetComponents<T>().Concat(tr.children.ToArray().SelectMany(c => c.go.Descendants(includeInactive)).SelectMany(g => g.GetComponents<T>())).ToArray();
		}
		public T GetComponentInParent<T>() { return GetComponentsInParent<T>().FirstOrDefault(); }
		public T[] GetComponentsInParent<T>()
		{
			List<T> found = new List<T>();
			for (Transform t = tr; t != null; t = t.parent) found.AddRange(t.go.GetComponents<T>());
			return found.ToArray();
		}

		public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed && Engine.Has(c, method)) { Engine.Call(c, method, value, value != null); received = true; }
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + method + " has no receiver on " + name);
		}
		public void BroadcastMessage(string method) { BroadcastMessage(method, null); }
		public void BroadcastMessage(string method, object value)
		{
			foreach (GameObject g in Descendants(false).ToList()) g.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
		}

		public static GameObject Find(string name) { return Engine.Find(name); }
		public static GameObject FindWithTag(string tag) { return Engine.Live().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.Live().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentTr;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		internal void TakeOver(Transform old)
		{
			go = old.go; go.tr = this; parentTr = old.parentTr; children = old.children;
			localPosition = old.localPosition; localScale = old.localScale; localRotation = old.localRotation;
			foreach (Transform c in children) c.parentTr = this;
			if (parentTr != null) parentTr.children[parentTr.children.IndexOf(old)] = this;
		}

		public Transform parent { get { return parentTr; } set { SetParent(value); } }
		public Transform root { get { Transform t = this; while (t.parentTr != null) t = t.parentTr; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int i) { return children[i]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentTr) if (t == p) return true; return false; }

		public Vector3 position
		{
			// World values here only add parent offsets, and rotation and scale are ignored. So
			// position, rotation, lossyScale, TransformPoint and InverseTransformPoint match Unity
			// only while this transform and every ancestor have identity rotation and unit scale.
			get { return parentTr == null ? localPosition : parentTr.position + localPosition; }
			set { localPosition = parentTr == null ? value : value - parentTr.position; }
		}
		public Vector3 lossyScale { get { return localScale; } }
		public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
		public Vector3 eulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		/// <summary>
		/// Translate adds to localPosition, and Rotate adds Euler angles. In its default Self
		/// space, Unity moves along this transform's rotated axes and composes rotations as
		/// quaternions.
		/// </summary>
		public void Translate(Vector3 v) { localPosition = localPosition + v; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 euler) { eulerAngles = eulerAngles + euler; }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public Vector3 TransformPoint(Vector3 p) { return position + p; }
		public Vector3 InverseTransformPoint(Vector3 p) { return p - position; }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentTr) return;
			bool before = go.activeInHierarchy;
			Vector3 world = position;
			if (parentTr != null) parentTr.children.Remove(this);
			parentTr = p;
			if (p != null) { p.children.Add(this); go.keep = false; }
			if (worldPositionStays) position = world;
			bool after = go.activeInHierarchy;
			if (before != after) Engine.ActiveChanged(go, after);
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				t = t.children.FirstOrDefault(c => c.go.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }

		public int GetSiblingIndex() { return parentTr == null ? 0 : parentTr.children.IndexOf(this); }
		public void SetSiblingIndex(int i)
		{
			if (parentTr == null) return;
			parentTr.children.Remove(this);
			parentTr.children.Insert(Mathf.Clamp(i, 0, parentTr.children.Count), this);
		}
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void DetachChildren() { foreach (Transform c in children.ToArray()) c.SetParent(null); }
	}

	public class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }
		public enum Edge { Left, Right, Top, Bottom }
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		/// <summary>
		/// offsetMin and offsetMax are plain fields here, unlinked from the rest. In Unity they are
		/// derived from anchoredPosition, sizeDelta and pivot, and setting them writes back to
		/// those.
		/// </summary>
		public Vector2 offsetMin;
		public Vector2 offsetMax;
		/// <summary>
		/// The setter drops z, whereas Unity's setter also sets localPosition.z.
		/// </summary>
		public Vector3 anchoredPosition3D { get { return new Vector3(anchoredPosition.x, anchoredPosition.y, localPosition.z); } set { anchoredPosition = value; } }
		/// <summary>
		/// The size is always sizeDelta. Unity adds the parent's size times the anchor span, so
		/// stretched anchors give a different rect here than in Unity.
		/// </summary>
		public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			if (axis == Axis.Horizontal) sizeDelta = new Vector2(size, sizeDelta.y); else sizeDelta = new Vector2(sizeDelta.x, size);
		}
		/// <summary>
		/// The edge only picks the axis, and the inset is ignored. Unity also moves the anchors to
		/// that edge and places the rect inset units from it.
		/// </summary>
		public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
		{
			SetSizeWithCurrentAnchors(edge == Edge.Left || edge == Edge.Right ? Axis.Horizontal : Axis.Vertical, size);
		}
		public void GetWorldCorners(Vector3[] corners)
		{
			Rect r = rect; Vector3 p = position;
			corners[0] = p + new Vector3(r.xMin, r.yMin); corners[1] = p + new Vector3(r.xMin, r.yMax);
			corners[2] = p + new Vector3(r.xMax, r.yMax); corners[3] = p + new Vector3(r.xMax, r.yMin);
		}
	}
}
