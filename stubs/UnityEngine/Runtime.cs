// Stand-in for the Unity engine's runtime services (Time, Application, Debug, Screen, Input,
// Cursor, Resources, the inspector attributes and the asset types), written from the game's calls.
// Settings are environment variables: UNITY_PLATFORM (a RuntimePlatform name, LinuxPlayer by
// default), UNITY_PERSISTENT_DATA_PATH, UNITY_RESOURCES (the Resources folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class PropertyAttribute : Attribute { }
	public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
	public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
	public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
	public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
	public sealed class MultilineAttribute : PropertyAttribute { public MultilineAttribute() { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// This is the raw deltaTime, unlike Unity, which smooths it over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		/// <summary>
		/// Never reset here, so it always equals time. Unity restarts it at each scene load.
		/// </summary>
		public static float timeSinceLevelLoad { get { return time; } }
		/// <summary>
		/// Moves only when Advance adds a frame's dt, so it stays constant within a frame. Unity's
		/// value reads the real clock on each call.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}
	public enum SystemLanguage { English = 10, Unknown = 42 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		static RuntimePlatform? platformSetting;
		public static RuntimePlatform platform
		{
			get
			{
				if (platformSetting == null)
				{
					RuntimePlatform p;
					platformSetting = Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out p) ? p : RuntimePlatform.LinuxPlayer;
				}
				return platformSetting.Value;
			}
		}
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		/// <summary>
		/// These flags, along with version, productName, systemLanguage and internetReachability,
		/// are fixed values here, not read from the running player or device.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isLoadingLevel { get { return false; } }
		public static bool isFocused { get { return true; } }
		public static int targetFrameRate { get; set; }
		public static bool runInBackground { get; set; }
		public static string version { get { return "1.0"; } }
		public static string productName { get { return "Game"; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string persistentDataPath
		{
			get
			{
				string s = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				return string.IsNullOrEmpty(s) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity3d", "Game") : s;
			}
		}
		/// <summary>The host ends its frame loop when this has been called.</summary>
		public static void Quit() { Debug.Log("Application.Quit"); Engine.QuitRequested = true; }
		/// <summary>
		/// Only logs the URL; unlike Unity, nothing is opened.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		/// <summary>Every line logged goes here too (the host writes them to standard error).</summary>
		public static event Action<LogType, string> onLog;
		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			if (onLog != null) onLog(type, text);
			else Console.Error.WriteLine("[" + type + "] " + text);
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
		public static void LogException(Exception e) { Write(LogType.Exception, e); }
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
		public static bool isDebugBuild { get { return false; } }
	}

	public struct Resolution
	{
		public int width, height, refreshRate;
		public override string ToString() { return width + " x " + height; }
	}
	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
	public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

	public static class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		/// <summary>The player keeps the screen mode from one run to the next: a file under persistentDataPath.</summary>
		static string FullScreenFile { get { return Path.Combine(Application.persistentDataPath, "fullscreen"); } }
		public static bool fullScreen
		{
			get { return File.Exists(FullScreenFile) && File.ReadAllText(FullScreenFile) == "1"; }
			set { Directory.CreateDirectory(Application.persistentDataPath); File.WriteAllText(FullScreenFile, value ? "1" : "0"); }
		}
		public static int sleepTimeout { get; set; }
		public static float dpi { get { return 96f; } }
		public static ScreenOrientation orientation { get; set; }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		public static Resolution[] resolutions
		{
			get { return new[] { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } }; }
		}
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public enum CursorLockMode { None, Locked, Confined }
	public enum CursorMode { Auto, ForceSoftware }
	public static class Cursor
	{
		public static CursorLockMode lockState { get; set; }
		public static bool visible { get; set; } = true;
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) { }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		LeftShift = 304, Mouse0 = 323, Mouse1 = 324
	}
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch { public int fingerId; public Vector2 position; public TouchPhase phase; }

	/// <summary>Keys and mouse buttons pressed by the host's console for one frame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), queued = new HashSet<KeyCode>();
		public static bool simulateMouseWithTouches { get; set; }
		public static bool multiTouchEnabled { get; set; }
		public static bool mousePresent { get { return true; } }
		public static Vector3 mousePosition { get; set; }
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int i) { return new Touch(); }
		public static bool anyKeyDown { get { return down.Count > 0; } }
		public static bool anyKey { get { return down.Count > 0; } }

		/// <summary>Presses a key (or Mouse0) for the next frame.</summary>
		public static void Press(KeyCode key) { queued.Add(key); }
		internal static void BeginFrame()
		{
			down.Clear();
			down.UnionWith(queued);
			queued.Clear();
		}
		internal static void EndFrame() { pressed.Clear(); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		/// <summary>
		/// A key counts only for the one frame after Press, so GetKey equals GetKeyDown and held
		/// keys are not modelled. GetKeyUp, GetMouseButtonUp, GetAxis and GetButtonDown always
		/// report nothing, unlike Unity.
		/// </summary>
		public static bool GetKey(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButton(int button) { return down.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static float GetAxis(string axis) { return 0f; }
		public static bool GetButtonDown(string button) { return false; }
	}

	// ---- assets ---------------------------------------------------------------------------------
	public class TextAsset : Object
	{
		readonly string content;
		public TextAsset() : this("") { }
		public TextAsset(string text) { content = text; }
		public string text { get { return content; } }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(content); } }
		public override string ToString() { return content; }
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; internal set; }
		public Rect rect { get; internal set; }
		public Rect textureRect { get { return rect; } }
		public Vector2 pivot { get; internal set; }
		public float pixelsPerUnit { get; internal set; } = 100f;
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture == null ? "" : texture.name };
		}
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents { get { return size / 2; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
	}

	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
		public Shader shader { get; set; }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; color = source.color; }
		/// <summary>
		/// Both setters ignore their arguments. Setting the main color property therefore leaves
		/// color unchanged here, as it would not in Unity.
		/// </summary>
		public void SetFloat(string name, float value) { }
		public void SetColor(string name, Color value) { }
	}
	public class RenderTexture : Texture { }
	/// <summary>
	/// Does nothing in this stub, whereas Unity copies source into dest through the material.
	/// </summary>
	public static class Graphics { public static void Blit(Texture source, RenderTexture dest, Material mat) { } }
	/// <summary>
	/// Any name gives a new Shader here. Unity returns null for a shader it cannot find.
	/// </summary>
	public class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } }

	/// <summary>Reads prefabs that the host registered by path, and the files under the Resources
	/// folder beside the program (UNITY_RESOURCES to name another): .json/.txt give a TextAsset,
	/// an image a blank Sprite, a sound an AudioClip, each named after its file; a folder gives its files.</summary>
	public static class Resources
	{
		static string Root
		{
			get
			{
				string s = Environment.GetEnvironmentVariable("UNITY_RESOURCES");
				return string.IsNullOrEmpty(s) ? Path.Combine(AppContext.BaseDirectory, "Resources") : s;
			}
		}
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExt = { ".json", ".txt", ".bytes", ".csv", ".xml" };
		static readonly string[] imageExt = { ".png", ".jpg", ".psd", ".tga" };
		static readonly string[] soundExt = { ".wav", ".ogg", ".mp3", ".aif" };

		static Object LoadFile(string file, Type wanted)
		{
			string key = file + "|" + wanted.Name;
			Object o;
			if (cache.TryGetValue(key, out o)) return o;
			string ext = Path.GetExtension(file).ToLowerInvariant();
			string name = Path.GetFileNameWithoutExtension(file);
			if (textExt.Contains(ext)) o = new TextAsset(File.ReadAllText(file));
			else if (imageExt.Contains(ext))
			{
				Texture2D tex = new Texture2D(1, 1) { name = name };
				o = wanted == typeof(Texture2D) || wanted == typeof(Texture) ? (Object)tex : Sprite.Create(tex, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
			}
			else if (soundExt.Contains(ext)) o = AudioClip.FromFile(file);
			if (o != null) { o.name = name; cache[key] = o; }
			return o;
		}

		static bool Fits(Object o, Type t) { return o != null && t.IsInstanceOfType(o); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			if (Engine.HasPrefab(path))
			{
				GameObject p = Engine.Prefab(path);
				if (type.IsInstanceOfType(p)) return p;
				if (typeof(Component).IsAssignableFrom(type)) return p.GetComponent(type);
			}
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir).OrderBy(f => f).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
			if (file == null) return null;
			Object o = LoadFile(file, type);
			return Fits(o, type) ? o : null;
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static Object[] LoadAll(string path, Type type)
		{
			string full = Path.Combine(Root, path);
			List<Object> found = new List<Object>();
			if (Directory.Exists(full))
			{
				foreach (string f in Directory.GetFiles(full, "*", SearchOption.AllDirectories).OrderBy(f => f))
				{
					Object o = LoadFile(f, type);
					if (Fits(o, type)) found.Add(o);
				}
			}
			else
			{
				Object o = Load(path, type);
				if (o != null) found.Add(o);
			}
			return found.ToArray();
		}

		public static Object[] FindObjectsOfTypeAll(Type t) { return Engine.FindAll(t, true); }
		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Engine.FindAll(typeof(T), true).Cast<T>().ToArray(); }
		/// <summary>
		/// Returns at once and frees nothing, and loaded files stay in the cache. Unity unloads
		/// assets that nothing references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
