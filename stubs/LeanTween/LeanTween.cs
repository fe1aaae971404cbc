// Stand-in for the LeanTween plug-in, written from the game's calls: tweens driven by the
// engine's frame time that reach their end values, with delay, ease (type or curve), ping-pong
// loops and onComplete, cancelled by id, by object or all.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType { notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInSine, easeOutSine, easeInOutSine, easeInBack, easeOutBack, easeInOutBack, animationCurve }

public class LTDescr
{
	static int lastId;
	public int id { get; private set; }
	/// <summary>
	/// uniqueId is simply id here, taken from a counter that never reuses a value, whereas
	/// LeanTween packs a reuse counter into the upper bits above the tween's slot index.
	/// </summary>
	public int uniqueId { get { return id; } }
	internal GameObject target;
	internal float delay, time, passed;
	internal bool started;
	internal Func<float> getFrom;
	internal float from, to;
	internal Action<float> apply;
	internal Action onComplete;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal AnimationCurve curve;
	internal int loops = 0;
	internal bool forward = true;

	internal LTDescr() { id = ++lastId; }

	public LTDescr setDelay(float d) { delay = d; return this; }
	public LTDescr setEase(LeanTweenType t) { ease = t; curve = null; return this; }
	public LTDescr setEase(AnimationCurve c) { curve = c; ease = LeanTweenType.animationCurve; return this; }
	public LTDescr setOnComplete(Action a) { onComplete = a; return this; }
	/// <summary>Back and forth for ever, or n times there and back.</summary>
	public LTDescr setLoopPingPong() { loops = -1; return this; }
	public LTDescr setLoopPingPong(int n) { loops = n * 2 - 1; return this; }

	internal float Eased(float t)
	{
		if (curve != null) return curve.Evaluate(t);
		switch (ease)
		{
			case LeanTweenType.easeInQuad: return t * t;
			case LeanTweenType.easeOutQuad: return t * (2 - t);
			case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
			case LeanTweenType.easeInSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
			case LeanTweenType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2);
			case LeanTweenType.easeInOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
			case LeanTweenType.easeInBack: return 2.70158f * t * t * t - 1.70158f * t * t;
			case LeanTweenType.easeOutBack: { float u = t - 1; return 1 + 2.70158f * u * u * u + 1.70158f * u * u; }
			case LeanTweenType.easeInOutBack: return t < 0.5f ? Mathf.Pow(2 * t, 2) * (3.59491f * 2 * t - 2.59491f) / 2 : (Mathf.Pow(2 * t - 2, 2) * (3.59491f * (t * 2 - 2) + 2.59491f) + 2) / 2;
			default: return t;
		}
	}

	/// <summary>Advances by dt; true when finished.</summary>
	internal bool Step(float dt)
	{
		if (!started)
		{
			delay -= dt;
			if (delay > 0f) return false;
			started = true;
			dt = -delay;
			if (getFrom != null) from = getFrom();
		}
		passed += dt;
		float t = time <= 0f ? 1f : Mathf.Clamp01(passed / time);
		float e = Eased(forward ? t : 1f - t);
		apply(from + (to - from) * e);
		if (t < 1f) return false;
		if (loops == 0) return true;
		if (loops > 0) loops--;
		forward = !forward;
		passed = 0f;
		return false;
	}
}

public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static bool hooked;

	static LTDescr Add(GameObject target, Func<float> from, float to, float time, Action<float> apply)
	{
		if (!hooked) { hooked = true; Engine.onFrame += update; }
		LTDescr d = new LTDescr { target = target, getFrom = from, to = to, time = time, apply = apply };
		tweens.Add(d);
		return d;
	}

	/// <summary>Runs each frame (hooked to the engine's frame).</summary>
	public static void update()
	{
		float dt = Time.deltaTime;
		foreach (LTDescr d in tweens.ToList())
		{
			if (!tweens.Contains(d)) continue;
			if ((object)d.target != null && d.target == null) { tweens.Remove(d); continue; }
			bool done;
			try { done = d.Step(dt); }
			catch (Exception e) { Debug.LogException(e); done = true; d.onComplete = null; }
			if (done)
			{
				tweens.Remove(d);
				if (d.onComplete != null)
				{
					try { d.onComplete(); }
					catch (Exception e) { Debug.LogException(e); }
				}
			}
		}
	}

	public static bool isTweening(GameObject g) { return tweens.Any(d => d.target == g); }
	public static bool isTweening(int id) { return tweens.Any(d => d.id == id); }
	public static void cancel(GameObject g) { tweens.RemoveAll(d => (object)d.target == g); }
	/// <summary>
	/// The GameObject argument is ignored in this stub, so the tween with that id is cancelled
	/// whatever its target, whereas LeanTween also checks that the tween belongs to the given
	/// object.
	/// </summary>
	public static void cancel(GameObject g, int id) { tweens.RemoveAll(d => d.id == id); }
	public static void cancel(int id) { tweens.RemoveAll(d => d.id == id); }
	public static void cancel(RectTransform r) { cancel(r.gameObject); }
	public static void cancelAll() { tweens.Clear(); }
	/// <summary>
	/// callComplete is ignored in this stub, so no onComplete ever runs, whereas LeanTween calls
	/// each cancelled tween's onComplete when callComplete is true.
	/// </summary>
	public static void cancelAll(bool callComplete) { tweens.Clear(); }

	public static LTDescr delayedCall(float delay, Action callback)
	{
		return Add(null, null, 1f, 0f, v => { }).setDelay(delay).setOnComplete(callback);
	}
	public static LTDescr delayedCall(GameObject g, float delay, Action callback)
	{
		LTDescr d = delayedCall(delay, callback);
		d.target = g;
		return d;
	}

	public static LTDescr value(GameObject g, Action<float> callback, float from, float to, float time)
	{
		LTDescr d = Add(g, null, to, time, callback);
		d.from = from;
		return d;
	}

	static LTDescr Axis(GameObject g, Func<float> get, Action<float> set, float to, float time) { return Add(g, get, to, time, set); }

	public static LTDescr moveX(GameObject g, float to, float time)
	{
		Transform t = g.transform;
		return Axis(g, () => t.position.x, v => { Vector3 p = t.position; p.x = v; t.position = p; }, to, time);
	}
	public static LTDescr moveY(GameObject g, float to, float time)
	{
		Transform t = g.transform;
		return Axis(g, () => t.position.y, v => { Vector3 p = t.position; p.y = v; t.position = p; }, to, time);
	}
	public static LTDescr moveX(RectTransform r, float to, float time)
	{
		return Axis(r.gameObject, () => r.anchoredPosition.x, v => r.anchoredPosition = new Vector2(v, r.anchoredPosition.y), to, time);
	}
	public static LTDescr moveY(RectTransform r, float to, float time)
	{
		return Axis(r.gameObject, () => r.anchoredPosition.y, v => r.anchoredPosition = new Vector2(r.anchoredPosition.x, v), to, time);
	}
	public static LTDescr moveLocalX(GameObject g, float to, float time)
	{
		Transform t = g.transform;
		return Axis(g, () => t.localPosition.x, v => t.localPosition = new Vector3(v, t.localPosition.y, t.localPosition.z), to, time);
	}
	public static LTDescr moveLocalY(GameObject g, float to, float time)
	{
		Transform t = g.transform;
		return Axis(g, () => t.localPosition.y, v => t.localPosition = new Vector3(t.localPosition.x, v, t.localPosition.z), to, time);
	}
	public static LTDescr move(RectTransform r, Vector3 to, float time)
	{
		Vector3 from = Vector3.zero;
		return Add(r.gameObject, () => { from = r.anchoredPosition3D; return 0f; }, 1f, time, v => r.anchoredPosition3D = Vector3.LerpUnclamped(from, to, v));
	}
	public static LTDescr move(GameObject g, Vector3 to, float time)
	{
		Vector3 from = Vector3.zero;
		return Add(g, () => { from = g.transform.position; return 0f; }, 1f, time, v => g.transform.position = Vector3.LerpUnclamped(from, to, v));
	}
	public static LTDescr rotateZ(GameObject g, float to, float time)
	{
		Transform t = g.transform;
		return Axis(g, () => t.localEulerAngles.z, v => t.localEulerAngles = new Vector3(t.localEulerAngles.x, t.localEulerAngles.y, v), to, time);
	}
	public static LTDescr scale(GameObject g, Vector3 to, float time)
	{
		Vector3 from = Vector3.zero;
		Transform t = g.transform;
		return Add(g, () => { from = t.localScale; return 0f; }, 1f, time, v => t.localScale = Vector3.LerpUnclamped(from, to, v));
	}
	public static LTDescr scale(RectTransform r, Vector3 to, float time) { return scale(r.gameObject, to, time); }

	static LTDescr Tint(GameObject g, Func<Color> get, Action<Color> set, Color to, float time)
	{
		Color from = Color.white;
		return Add(g, () => { from = get(); return 0f; }, 1f, time, v => set(Color.Lerp(from, to, v)));
	}
	static LTDescr Alpha(GameObject g, Func<Color> get, Action<Color> set, float to, float time)
	{
		return Add(g, () => get().a, to, time, v => { Color c = get(); c.a = v; set(c); });
	}
	public static LTDescr textAlpha(RectTransform r, float to, float time)
	{
		Text text = r.GetComponent<Text>();
		return Alpha(r.gameObject, () => text.color, c => text.color = c, to, time);
	}
	public static LTDescr alphaText(RectTransform r, float to, float time) { return textAlpha(r, to, time); }
	public static LTDescr colorText(RectTransform r, Color to, float time)
	{
		Text text = r.GetComponent<Text>();
		return Tint(r.gameObject, () => text.color, c => text.color = c, to, time);
	}
	public static LTDescr color(RectTransform r, Color to, float time)
	{
		Graphic g = r.GetComponent<Graphic>();
		return Tint(r.gameObject, () => g.color, c => g.color = c, to, time);
	}
	public static LTDescr color(GameObject g, Color to, float time)
	{
		SpriteRenderer s = g.GetComponent<SpriteRenderer>();
		return Tint(g, () => s.color, c => s.color = c, to, time);
	}
	public static LTDescr alpha(RectTransform r, float to, float time)
	{
		Graphic g = r.GetComponent<Graphic>();
		return Alpha(r.gameObject, () => g.color, c => g.color = c, to, time);
	}
}
