// Stand-in for the LeanTween tweening plug-in (global LeanTween, LTDescr, LeanTweenType).
// A small working replacement written from the scripts' calls and the plug-in's documented behaviour: tweens run
// over the stand-in frame loop (ticked from UnityEngine.Host.OnFrame) and are dropped on UnityEngine.Host.OnReset.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
	notUsed, linear, easeInQuad, easeOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInSine, easeOutSine,
	easeInCirc, easeOutCirc, easeOutExpo, easeInBack, easeOutBack, easeInOutBack, easePunch
}

// One tween: its timing, easing and callbacks. Every setter returns the tween for chaining.
public class LTDescr
{
	public int id { get; internal set; }
	/// <summary>
	/// In this stub uniqueId is just id, so cancel(int) matches the plain sequence number;
	/// LeanTween's uniqueId also packs the descriptor's reuse counter.
	/// </summary>
	public int uniqueId => id;

	internal GameObject target;          // null for a pure value tween
	internal bool hasTarget, removed, started, loopClamp, destroyOnComplete, orientToPath;
	internal float time, delay, passed;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal Action onStart, onComplete;
	internal Action<float> onUpdate;
	internal Func<Func<float, float>> begin; // at the start (after the delay): reads the from-values, returns apply(eased ratio)→value for onUpdate
	Func<float, float> apply;

	public LTDescr setDelay(float d) { delay = d; return this; }
	public LTDescr setEase(LeanTweenType t) { ease = t == LeanTweenType.notUsed ? LeanTweenType.linear : t; return this; }
	public LTDescr setOnComplete(Action a) { onComplete = a; return this; }
	public LTDescr setOnStart(Action a) { onStart = a; return this; }
	public LTDescr setOnUpdate(Action<float> a) { onUpdate = a; return this; }
	public LTDescr setLoopClamp() { loopClamp = true; return this; }
	public LTDescr setDestroyOnComplete(bool d) { destroyOnComplete = d; return this; }
	public LTDescr setOrientToPath(bool o) { orientToPath = o; return this; }
	public LTDescr setEaseLinear() => setEase(LeanTweenType.linear);
	public LTDescr setEaseInCubic() => setEase(LeanTweenType.easeInCubic);
	public LTDescr setEaseOutCubic() => setEase(LeanTweenType.easeOutCubic);
	public LTDescr setEaseInOutCubic() => setEase(LeanTweenType.easeInOutCubic);
	public LTDescr setEaseInSine() => setEase(LeanTweenType.easeInSine);
	public LTDescr setEaseOutQuad() => setEase(LeanTweenType.easeOutQuad);
	public LTDescr setEaseInCirc() => setEase(LeanTweenType.easeInCirc);
	public LTDescr setEaseOutCirc() => setEase(LeanTweenType.easeOutCirc);
	public LTDescr setEaseOutExpo() => setEase(LeanTweenType.easeOutExpo);
	public LTDescr setEaseOutBack() => setEase(LeanTweenType.easeOutBack);
	public LTDescr setEasePunch() => setEase(LeanTweenType.easePunch);

	// Advances by dt; true when the tween has run its full time (or its object is gone).
	internal bool Tick(float dt)
	{
		if (hasTarget && target == null)
		{
			onComplete = null; // destroyed: dropped silently
			return true;
		}
		if (delay > 0f)
		{
			delay -= dt;
			if (delay > 1e-5f) // float steps may leave a hair of delay
				return false;
			dt = Math.Max(0f, -delay);
			delay = 0f;
		}
		if (!started)
		{
			started = true;
			apply = begin();
			onStart?.Invoke();
		}
		passed += dt;
		float ratio = time > 0f && passed < time - 1e-5f ? passed / time : 1f;
		float value = apply(Ease(ease, ratio));
		onUpdate?.Invoke(value);
		if (ratio < 1f)
			return false;
		if (!loopClamp)
			return true;
		passed = 0f;
		return false;
	}

	static float Ease(LeanTweenType t, float r)
	{
		const float s = 1.70158f, s2 = s * 1.525f;
		float u = 1f - r;
		switch (t)
		{
			case LeanTweenType.easeInQuad: return r * r;
			case LeanTweenType.easeOutQuad: return 1f - u * u;
			case LeanTweenType.easeInCubic: return r * r * r;
			case LeanTweenType.easeOutCubic: return 1f - u * u * u;
			case LeanTweenType.easeInOutCubic: return r < 0.5f ? 4f * r * r * r : 1f - 4f * u * u * u;
			case LeanTweenType.easeInSine: return 1f - (float)Math.Cos(r * Math.PI / 2);
			case LeanTweenType.easeOutSine: return (float)Math.Sin(r * Math.PI / 2);
			case LeanTweenType.easeInCirc: return 1f - (float)Math.Sqrt(1f - r * r);
			case LeanTweenType.easeOutCirc: return (float)Math.Sqrt(1f - u * u);
			case LeanTweenType.easeOutExpo: return r >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * r);
			case LeanTweenType.easeInBack: return r * r * ((s + 1f) * r - s);
			case LeanTweenType.easeOutBack: return 1f - u * u * ((s + 1f) * u - s);
			case LeanTweenType.easeInOutBack:
				if (r < 0.5f) { float a = 2f * r; return a * a * ((s2 + 1f) * a - s2) / 2f; }
				else { float b = 2f * u; return 1f - b * b * ((s2 + 1f) * b - s2) / 2f; }
			// out to the target and back, a few shrinking swings about the start, ending at the start
			case LeanTweenType.easePunch: return (float)(Math.Sin(r * Math.PI * 5) * Math.Exp(-7 * r) * 2.01);
			default: return r;
		}
	}
}

public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static int lastId;
	static bool hooked;

	static void Update()
	{
		foreach (LTDescr t in tweens.ToArray())
		{
			if (t.removed || !t.Tick(Time.deltaTime))
				continue;
			t.removed = true;
			tweens.Remove(t);
			t.onComplete?.Invoke();
			if (t.destroyOnComplete && t.target != null)
				UnityEngine.Object.Destroy(t.target);
		}
	}

	static void Clear()
	{
		foreach (LTDescr t in tweens)
			t.removed = true;
		tweens.Clear();
		Host.OnFrame -= Update;
		Host.OnReset -= Clear;
		hooked = false;
	}

	static LTDescr Add(GameObject go, float time, Func<Func<float, float>> begin)
	{
		if (!hooked)
		{
			hooked = true;
			Host.OnFrame += Update;
			Host.OnReset += Clear;
		}
		LTDescr d = new LTDescr { id = ++lastId, target = go, hasTarget = go != null, time = time, begin = begin };
		tweens.Add(d);
		return d;
	}

	// A transform tween: read the start value when the tween starts, then set lerp(from, to, eased ratio).
	static LTDescr Tween<T>(GameObject go, float time, Func<Transform, T> get, Func<Transform, T, T> target, Func<T, T, float, T> lerp, Action<Transform, T> set)
	{
		Transform tr = go.transform;
		return Add(go, time, () =>
		{
			T from = get(tr), to = target(tr, from);
			return r => { set(tr, lerp(from, to, r)); return r; };
		});
	}

	static Vector3 V(Vector3 a, Vector3 b, float r) => Vector3.LerpUnclamped(a, b, r);
	static Color C(Color a, Color b, float r) => new Color(a.r + (b.r - a.r) * r, a.g + (b.g - a.g) * r, a.b + (b.b - a.b) * r, a.a + (b.a - a.a) * r);
	static Vector3 With(Vector3 v, int axis, float f) { if (axis == 0) v.x = f; else if (axis == 1) v.y = f; else v.z = f; return v; }

	static LTDescr Vec(GameObject go, float time, Func<Transform, Vector3> get, Action<Transform, Vector3> set, Func<Vector3, Vector3> to) =>
		Tween(go, time, get, (t, from) => to(from), V, set);

	// Colour of what shows the object: its SpriteRenderer, else its Renderer's material, else its UI Graphic.
	static LTDescr ColorTween(GameObject go, float time, Func<Color, Color> to, bool graphicOnly)
	{
		return Add(go, time, () =>
		{
			Func<Color> get = null;
			Action<Color> set = null;
			SpriteRenderer sr = graphicOnly ? null : go.GetComponent<SpriteRenderer>();
			Renderer rend = graphicOnly ? null : go.GetComponent<Renderer>();
			Graphic g = go.GetComponent<Graphic>();
			if (sr != null) { get = () => sr.color; set = c => sr.color = c; }
			else if (rend != null && rend.material != null) { get = () => rend.material.color; set = c => { if (rend.material != null) rend.material.color = c; }; }
			else if (g != null) { get = () => g.color; set = c => g.color = c; }
			if (set == null)
				return r => r;
			Color from = get(), target = to(from);
			return r => { set(C(from, target, r)); return r; };
		});
	}

	static Func<Color, Color> Alpha(float a) => c => { c.a = a; return c; };

	public static LTDescr alpha(GameObject go, float to, float time) => ColorTween(go, time, Alpha(to), false);
	public static LTDescr alpha(RectTransform rt, float to, float time) => ColorTween(rt.gameObject, time, Alpha(to), true);
	public static LTDescr alphaText(RectTransform rt, float to, float time) => ColorTween(rt.gameObject, time, Alpha(to), true);
	public static LTDescr color(GameObject go, Color to, float time) => ColorTween(go, time, c => to, false);
	public static LTDescr color(RectTransform rt, Color to, float time) => ColorTween(rt.gameObject, time, c => to, true);

	public static LTDescr delayedCall(float delay, Action callback) => Add(null, 0f, () => r => r).setDelay(delay).setOnComplete(callback);

	public static LTDescr value(float from, float to, float time) => Add(null, time, () => r => from + (to - from) * r);
	public static LTDescr value(GameObject go, float from, float to, float time) => Add(go, time, () => r => from + (to - from) * r);

	public static LTDescr move(GameObject go, Vector3 to, float time) => Vec(go, time, t => t.position, (t, v) => t.position = v, f => to);
	public static LTDescr moveY(GameObject go, float to, float time) => Vec(go, time, t => t.position, (t, v) => t.position = v, f => With(f, 1, to));
	public static LTDescr moveLocal(GameObject go, Vector3 to, float time) => Vec(go, time, t => t.localPosition, (t, v) => t.localPosition = v, f => to);
	public static LTDescr moveLocalX(GameObject go, float to, float time) => Vec(go, time, t => t.localPosition, (t, v) => t.localPosition = v, f => With(f, 0, to));
	public static LTDescr moveLocalY(GameObject go, float to, float time) => Vec(go, time, t => t.localPosition, (t, v) => t.localPosition = v, f => With(f, 1, to));
	public static LTDescr moveLocalZ(GameObject go, float to, float time) => Vec(go, time, t => t.localPosition, (t, v) => t.localPosition = v, f => With(f, 2, to));

	// Along a Catmull-Rom spline through path[1..n-2]; the first and last points only shape the ends (control points).
	public static LTDescr moveSplineLocal(GameObject go, Vector3[] path, float time)
	{
		Transform tr = go.transform;
		LTDescr d = null;
		d = Add(go, time, () => r =>
		{
			Vector3 p = SplinePoint(path, r);
			if (d.orientToPath)
			{
				Vector3 dir = SplinePoint(path, Math.Min(r + 0.01f, 1f)) - SplinePoint(path, Math.Max(r - 0.01f, 0f));
				if (dir.sqrMagnitude > 1e-8f)
					tr.localRotation = Quaternion.LookRotation(dir);
			}
			tr.localPosition = p;
			return r;
		});
		return d;
	}

	static Vector3 SplinePoint(Vector3[] p, float r)
	{
		if (p.Length < 4)
			return V(p[0], p[p.Length - 1], r);
		int segments = p.Length - 3;
		float f = Math.Clamp(r, 0f, 1f) * segments;
		int i = Math.Min((int)f, segments - 1);
		float t = f - i, t2 = t * t, t3 = t2 * t;
		Vector3 a = p[i], b = p[i + 1], c = p[i + 2], e = p[i + 3];
		return (b * 2f + (c - a) * t + (a * 2f - b * 5f + c * 4f - e) * t2 + (b * 3f - a - c * 3f + e) * t3) * 0.5f;
	}

	public static LTDescr rotate(GameObject go, Vector3 to, float time) => Vec(go, time, t => t.rotation.eulerAngles, (t, v) => t.rotation = Quaternion.Euler(v), f => to);
	public static LTDescr rotateLocal(GameObject go, Vector3 to, float time) => Vec(go, time, t => t.localEulerAngles, (t, v) => t.localEulerAngles = v, f => to);
	public static LTDescr rotateX(GameObject go, float to, float time) => Vec(go, time, t => t.localEulerAngles, (t, v) => t.localEulerAngles = v, f => With(f, 0, to));
	public static LTDescr rotateY(GameObject go, float to, float time) => Vec(go, time, t => t.localEulerAngles, (t, v) => t.localEulerAngles = v, f => With(f, 1, to));
	public static LTDescr rotateZ(GameObject go, float to, float time) => Vec(go, time, t => t.localEulerAngles, (t, v) => t.localEulerAngles = v, f => With(f, 2, to));

	// By `degrees` about a world axis through the object's position.
	public static LTDescr rotateAround(GameObject go, Vector3 axis, float degrees, float time) =>
		Tween(go, time, t => t.rotation, (t, from) => from, (from, to, r) => Quaternion.AngleAxis(degrees * r, axis) * from, (t, q) => t.rotation = q);

	// By `degrees` about an axis in the object's own local space.
	public static LTDescr rotateAroundLocal(GameObject go, Vector3 axis, float degrees, float time) =>
		Tween(go, time, t => t.localRotation, (t, from) => from, (from, to, r) => from * Quaternion.AngleAxis(degrees * r, axis), (t, q) => t.localRotation = q);

	public static LTDescr scale(GameObject go, Vector3 to, float time) => Vec(go, time, t => t.localScale, (t, v) => t.localScale = v, f => to);
	public static LTDescr scaleX(GameObject go, float to, float time) => Vec(go, time, t => t.localScale, (t, v) => t.localScale = v, f => With(f, 0, to));
	public static LTDescr scaleZ(GameObject go, float to, float time) => Vec(go, time, t => t.localScale, (t, v) => t.localScale = v, f => With(f, 2, to));

	public static LTDescr size(RectTransform rt, Vector2 to, float time) =>
		Tween(rt.gameObject, time, t => rt.sizeDelta, (t, from) => to, (a, b, r) => (Vector2)V(a, b, r), (t, v) => rt.sizeDelta = v);

	// Removes the tweens without completing them.
	public static void cancel(GameObject go) => tweens.RemoveAll(t => (object)go != null && ReferenceEquals(t.target, go) && Remove(t));
	public static void cancel(RectTransform rt) { if (rt != null) cancel(rt.gameObject); }
	public static void cancel(int id) => tweens.RemoveAll(t => t.id == id && Remove(t));
	public static bool isTweening(GameObject go) => tweens.Exists(t => !t.removed && ReferenceEquals(t.target, go));

	static bool Remove(LTDescr t)
	{
		t.removed = true;
		return true;
	}
}
