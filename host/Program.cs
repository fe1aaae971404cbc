// The host: plays the engine's part. It registers the prefabs and scenes built in code, loads the
// first scene ("menu", or the one named by the first argument), runs the frame loop and turns
// console lines into input: show, click PATH, type PATH TEXT (a slider's value too), key KEYCODE, wait SECONDS,
// chat USER TEXT, quit. Logs go to standard error, the console's answers to standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
	/// <summary>The scenes in build order: the classic start screen's selection and duel sit at the
	/// indexes GameController.EScene names.</summary>
	public static readonly string[] SceneOrder =
	{
		"menu", "selection", "game", "newselection", "singlemodeinfo", "singlemodefinished", "winlose",
		"multijoining", "multimodeinfo", "petstore", "train", "lake", "hospital", "heaven", "gym", "testgrammar", "start"
	};

	public const float FrameSeconds = 1f / 30f;
	static bool registered;

	public static void Register()
	{
		if (registered) return;
		registered = true;
		Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		foreach (MethodInfo m in typeof(Program).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
		{
			SceneAttribute s = m.GetCustomAttribute<SceneAttribute>();
			if (s != null) { MethodInfo build = m; scenes[s.Name] = () => Kit.Scope<object>(() => { build.Invoke(null, null); return null; }); }
			PrefabAttribute p = m.GetCustomAttribute<PrefabAttribute>();
			if (p != null) { MethodInfo build = m; Engine.RegisterPrefab(p.Path, () => Kit.Scope(() => (GameObject)build.Invoke(null, null))); }
		}
		foreach (string name in SceneOrder) Engine.RegisterScene(name, scenes.ContainsKey(name) ? scenes[name] : () => { });
	}

	public static int Main(string[] args)
	{
		Debug.onLog += (type, text) => Console.Error.WriteLine("[" + type + "] " + text);
		Register();
		// A phone always has its Documents folder, where GameState keeps the save.
		if (Application.platform == RuntimePlatform.IPhonePlayer) Directory.CreateDirectory(Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? "", "Documents"));
		Engine.LoadNow(args.Length > 0 ? args[0] : "menu");
		Run(Console.In, Console.Out);
		return 0;
	}

	/// <summary>Runs console lines until quit or the end of input.</summary>
	public static void Run(TextReader input, TextWriter output)
	{
		Frames(2);
		string line;
		while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
		{
			if (!Command(line.Trim(), output)) break;
		}
		Quit();
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.Frame(FrameSeconds);
	}

	public static void Quit()
	{
		foreach (MonoBehaviour b in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()) Engine.Call(b, "OnApplicationQuit", null, false);
	}

	/// <summary>Carries out one console line; false to stop.</summary>
	public static bool Command(string line, TextWriter output)
	{
		if (line.Length == 0 || line.StartsWith("#")) return true;
		string[] words = line.Split(new[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			case "show": Show(output); break;
			case "click": Click(rest, output); Frames(1); break;
			case "type":
				{
					string[] pt = rest.Split(new[] { ' ' }, 2);
					GameObject g = GameObject.Find(pt[0]);
					InputField f = g == null ? null : g.GetComponent<InputField>();
					Slider slider = g == null ? null : g.GetComponent<Slider>();
					if (slider != null) slider.value = float.Parse(pt.Length > 1 ? pt[1] : "0", CultureInfo.InvariantCulture);
					else if (f == null) output.WriteLine("no input field at " + pt[0]);
					else f.TypeText(pt.Length > 1 ? pt[1] : "");
					Frames(1);
					break;
				}
			case "key":
				{
					KeyCode k;
					if (!Enum.TryParse(rest, true, out k)) output.WriteLine("no key " + rest);
					else Input.Press(k);
					Frames(1);
					break;
				}
			case "wait":
				{
					float s = float.Parse(rest, CultureInfo.InvariantCulture);
					Frames(Math.Max(1, (int)Math.Round(s / FrameSeconds)));
					break;
				}
			case "chat":
				{
					string[] ut = rest.Split(new[] { ' ' }, 2);
					if (!TwitchChatter.TwitchChatClient.ReceiveChat(ut[0], ut.Length > 1 ? ut[1] : "")) output.WriteLine("no channel joined");
					Frames(1);
					break;
				}
			case "quit": Engine.QuitRequested = true; return false;
			default: output.WriteLine("unknown command " + words[0]); break;
		}
		output.Flush();
		return true;
	}

	static void Show(TextWriter output)
	{
		output.WriteLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		foreach (GameObject g in Engine.AllObjects().Where(o => o.activeInHierarchy && OnScreen(o)))
		{
			foreach (Text t in g.GetComponents<Text>())
				if (t.enabled && t.text.Trim().Length > 0) output.WriteLine("text " + Engine.PathOf(g) + " \"" + t.text.Replace("\n", "\\n") + "\"");
			foreach (Selectable s in g.GetComponents<Selectable>())
				if (s.enabled && s.IsInteractable()) output.WriteLine("button " + Engine.PathOf(g));
			foreach (Slider s in g.GetComponents<Slider>())
				if (s.enabled) output.WriteLine("slider " + Engine.PathOf(g) + " " + s.value.ToString("0.##", CultureInfo.InvariantCulture));
		}
		output.Flush();
	}

	/// <summary>Whether g lies inside its Canvas's visible area: the Canvas's rect, with the anchored
	/// positions from g up to it added (the scenes lay everything out at the origin; the game moves
	/// what it parks out of view). Under no Canvas nothing is on the screen.</summary>
	static bool OnScreen(GameObject g)
	{
		Vector2 p = Vector2.zero;
		for (Transform t = g.transform; t != null; t = t.parent)
		{
			if (t.GetComponent<Canvas>() != null) return ((RectTransform)t).rect.Contains(p);
			RectTransform r = t as RectTransform;
			if (r != null) p += r.anchoredPosition;
		}
		return false;
	}

	static void Click(string path, TextWriter output)
	{
		GameObject g = GameObject.Find(path);
		if (g == null) { output.WriteLine("nothing active at " + path); return; }
		if (!OnScreen(g)) { output.WriteLine(path + " is not on the screen"); return; }
		Input.Press(KeyCode.Mouse0);
		PointerEventData data = new PointerEventData(EventSystem.current) { pointerEnter = g, pointerPress = g };
		ExecuteEvents.Execute(g, data, ExecuteEvents.pointerEnterHandler);
		ExecuteEvents.Execute(g, data, ExecuteEvents.pointerDownHandler);
		ExecuteEvents.Execute(g, data, ExecuteEvents.pointerUpHandler);
		ExecuteEvents.Execute(g, data, ExecuteEvents.pointerClickHandler);
	}
}
