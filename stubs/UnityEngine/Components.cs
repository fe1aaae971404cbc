// Stand-in for the Unity engine's scene management, UnityEvents, audio (AudioSource plays for its
// clip's length; the mixer keeps its parameters), rendering components that only keep state
// (Camera, SpriteRenderer, Canvas, Animator) and Social, written from the game's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Most types here only store what the game sets, and scene loads are handed to Engine. Events
	/// call persistent calls by reflection before runtime listeners. AudioSource works out whether
	/// it is playing from start, pause and one-shot end times, not from any audio.
	/// </summary>
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal string sceneName;
		internal int index;
		public string name { get { return sceneName; } }
		public int buildIndex { get { return index; } }
		public bool isLoaded { get { return true; } }
		public bool IsValid() { return sceneName != null; }
	}

	public static class SceneManager
	{
		public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static int sceneCountInBuildSettings { get { return Engine.SceneNames.Count; } }
		public static Scene GetActiveScene() { return new Scene { sceneName = Engine.activeScene, index = Engine.activeSceneIndex }; }
		/// <summary>Loads the scene at the end of this frame, as the engine does.</summary>
		public static void LoadScene(string name) { Engine.LoadScene(name); }
		public static void LoadScene(int index) { Engine.LoadScene(index); }
		/// <summary>
		/// The mode is ignored, so an additive load replaces the scene as a single load would in
		/// Unity.
		/// </summary>
		public static void LoadScene(string name, LoadSceneMode mode) { Engine.LoadScene(name); }
		public static AsyncOperation LoadSceneAsync(string name) { Engine.LoadScene(name); return new AsyncOperation(); }
		internal static void RaiseLoaded() { if (sceneLoaded != null) sceneLoaded(GetActiveScene(), LoadSceneMode.Single); }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>A call a scene file would hold: a method by name on an object, with fixed
	/// arguments; Instantiate points it at the copy of its target.</summary>
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string method;
		public object[] arguments;
		public PersistentCall() { }
		static MethodInfo FindMethod(Object target, string method, int count)
		{
			MethodInfo m = null;
			for (Type t = target.GetType(); t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == count);
			return m;
		}
		internal void Invoke(object[] dynamicArgs)
		{
			if (target == null) return;
			object[] args = arguments != null && arguments.Length > 0 ? arguments : dynamicArgs;
			MethodInfo m = FindMethod(target, method, args == null ? 0 : args.Length);
			// a method that takes nothing can hang on an event that passes a value, as in the editor
			if (m == null && args != null && args.Length > 0 && args == dynamicArgs) { args = null; m = FindMethod(target, method, 0); }
			if (m == null) { Debug.LogError("No method " + method + " on " + target); return; }
			try { m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		public List<PersistentCall> persistentCalls = new List<PersistentCall>();
		/// <summary>Wires a call as the editor would (kept, and remapped by Instantiate).</summary>
		public void AddPersistentCall(Object target, string method, params object[] arguments)
		{
			persistentCalls.Add(new PersistentCall { target = target, method = method, arguments = arguments });
		}
		public int GetPersistentEventCount() { return persistentCalls.Count; }
		public void RemoveAllListeners() { RemoveRuntime(); }
		protected abstract void RemoveRuntime();
		protected void InvokePersistent(object[] args) { foreach (PersistentCall c in persistentCalls.ToList()) c.Invoke(args); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized] List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction a) { calls.Add(a); }
		public void RemoveListener(UnityAction a) { calls.Remove(a); }
		protected override void RemoveRuntime() { calls.Clear(); }
		public void Invoke()
		{
			InvokePersistent(new object[0]);
			foreach (UnityAction a in calls.ToList()) a();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized] List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> a) { calls.Add(a); }
		public void RemoveListener(UnityAction<T0> a) { calls.Remove(a); }
		protected override void RemoveRuntime() { calls.Clear(); }
		public void Invoke(T0 arg)
		{
			InvokePersistent(new object[] { arg });
			foreach (UnityAction<T0> a in calls.ToList()) a(arg);
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object { public AudioMixer audioMixer { get; internal set; } }

	/// <summary>Keeps its exposed parameters.</summary>
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
		/// <summary>
		/// Always succeeds, and GetFloat fails until a name has been set; in Unity only exposed
		/// parameters can be set and read.
		/// </summary>
		public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
		public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }
		public bool ClearFloat(string name) { return parameters.Remove(name); }
		public AudioMixerGroup[] FindMatchingGroups(string path) { return new[] { new AudioMixerGroup { name = path, audioMixer = this } }; }
	}
}

namespace UnityEngine
{
	/// <summary>A sound; its length is read from a WAV header, and a blank placeholder file lasts
	/// UNITY_BLANK_CLIP_SECONDS (1 by default).</summary>
	public class AudioClip : Object
	{
		public float length { get; private set; }
		public int samples { get { return (int)(length * frequency); } }
		/// <summary>
		/// Fixed at 44100 Hz and one channel whatever the clip, unlike Unity. For example, a clip
		/// created with 22050 samples at 22050 Hz lasts 1 s but reports 44100 samples.
		/// </summary>
		public int frequency { get { return 44100; } }
		public int channels { get { return 1; } }
		public bool preloadAudioData { get { return true; } }
		public bool UnloadAudioData() { return true; }

		internal static AudioClip FromFile(string file)
		{
			float seconds;
			if (!float.TryParse(Environment.GetEnvironmentVariable("UNITY_BLANK_CLIP_SECONDS"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds)) seconds = 1f;
			byte[] data = File.ReadAllBytes(file);
			if (data.Length > 44 && data[0] == 'R' && data[1] == 'I')
			{
				int byteRate = BitConverter.ToInt32(data, 28);
				if (byteRate > 0) seconds = (data.Length - 44) / (float)byteRate;
			}
			return new AudioClip { length = seconds };
		}
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = lengthSamples / (float)frequency };
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	/// <summary>Plays a clip for its length (in unscaled time while the listener is not paused).</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float spatialBlend;
		public Audio.AudioMixerGroup outputAudioMixerGroup;
		[NonSerialized] float startedAt = -1f, pausedAt = -1f;
		[NonSerialized] float oneShotUntil = -1f;

		float Now { get { return Time.unscaledTime; } }
		public bool isPlaying
		{
			get
			{
				if (pausedAt >= 0f) return false;
				if (oneShotUntil > Now) return true;
				if (startedAt < 0f || clip == null) return false;
				return loop || Now - startedAt < clip.length;
			}
		}
		public float time
		{
			get { return startedAt < 0f || clip == null ? 0f : Mathf.Min((pausedAt >= 0f ? pausedAt : Now) - startedAt, clip.length); }
			set { startedAt = Now - value; }
		}
		void Awake() { if (playOnAwake && clip != null) Play(); }
		public void Play() { startedAt = Now; pausedAt = -1f; }
		/// <summary>
		/// The delay is ignored, whereas Unity waits that many samples at 44.1 kHz before playing.
		/// </summary>
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { startedAt = Now + delay; pausedAt = -1f; }
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
		public void PlayOneShot(AudioClip c, float scale) { if (c != null) oneShotUntil = Mathf.Max(oneShotUntil, Now + c.length); }
		public void Stop() { startedAt = -1f; pausedAt = -1f; oneShotUntil = -1f; }
		public void Pause() { if (startedAt >= 0f && pausedAt < 0f) pausedAt = Now; }
		public void UnPause() { if (pausedAt >= 0f) { startedAt += Now - pausedAt; pausedAt = -1f; } }
		/// <summary>
		/// Empty, whereas Unity creates a temporary object that plays the clip at the point.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip c, Vector3 p) { }
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public bool orthographic = true;
		public Rect rect = new Rect(0, 0, 1, 1);
		public Color backgroundColor = Color.black;
		public float depth;
		public CameraClearFlags clearFlags;
		/// <summary>
		/// Unity gives null when no camera is tagged MainCamera; this falls back to any camera.
		/// </summary>
		public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera") ?? FindObjectOfType<Camera>(); } }
		public float aspect { get { return Screen.width / (float)Screen.height; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		/// <summary>
		/// Points pass through unchanged, whereas Unity maps them through the camera's projection.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
		public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
		public Vector3 ViewportToWorldPoint(Vector3 p) { return p; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public Material material;
		public Material sharedMaterial { get { return material; } set { material = value; } }
		/// <summary>
		/// A unit box at the position, whereas Unity bounds the drawn sprite or mesh; isVisible
		/// likewise ignores cameras.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.one); } }
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX, flipY;
		public Vector2 size;
	}

	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
	public class Canvas : Behaviour
	{
		public Camera worldCamera;
		public float scaleFactor = 1f;
		public RenderMode renderMode;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public float planeDistance = 100f;
		public bool overrideSorting;
		public static void ForceUpdateCanvases() { }
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}

	/// <summary>Keeps the state the game sets; plays nothing.</summary>
	public class Animator : Behaviour
	{
		public float speed = 1f;
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public void Play(string state) { parameters["@state"] = state; }
		public void Play(string state, int layer) { Play(state); }
		public void Play(string state, int layer, float time) { Play(state); }
		public void SetTrigger(string name) { parameters[name] = true; }
		public void ResetTrigger(string name) { parameters.Remove(name); }
		public void SetBool(string name, bool v) { parameters[name] = v; }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
		public void SetInteger(string name, int v) { parameters[name] = v; }
		public void SetFloat(string name, float v) { parameters[name] = v; }
	}

	public class Animation : Behaviour
	{
		public bool isPlaying { get; private set; }
		public bool Play() { isPlaying = true; return true; }
		public bool Play(string name) { isPlaying = true; return true; }
		public void Stop() { isPlaying = false; }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IScore
	{
		string leaderboardID { get; set; }
		long value { get; set; }
		string userID { get; }
		int rank { get; }
		string formattedValue { get; }
		DateTime date { get; }
	}

	public interface ILeaderboard
	{
		string id { get; set; }
		IScore[] scores { get; }
		IScore localUserScore { get; }
	}

	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
	}

	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser
	{
		bool authenticated { get; }
		string userName { get; }
		string id { get; }
	}

	public interface ISocialPlatform
	{
		void ReportProgress(string id, double progress, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
		ILocalUser localUser { get; }
	}
}

namespace UnityEngine
{
	/// <summary>The engine's default social platform on a desktop player: no user signs in, so
	/// every report fails, as the engine's does.</summary>
	public static class Social
	{
		public static SocialPlatforms.ISocialPlatform Active { get; set; }
		public static void ReportProgress(string id, double progress, Action<bool> callback)
		{
			if (Active != null) Active.ReportProgress(id, progress, callback);
			else if (callback != null) callback(false);
		}
		public static void ShowAchievementsUI() { if (Active != null) Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { if (Active != null) Active.ShowLeaderboardUI(); }
	}
}
