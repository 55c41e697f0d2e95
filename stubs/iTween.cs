// Stand-in for the iTween tweening plug-in (global iTween): the calls the scripts make (ValueTo with a Hash,
// ShakePosition, ShakeRotation, Stop), written from its documented behaviour. Tweens run over the stand-in frame
// loop (ticked from UnityEngine.Host.OnFrame) and are dropped on UnityEngine.Host.OnReset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class iTween
{
	public enum EaseType { linear, easeInCubic, easeOutCubic }

	class Tween
	{
		internal GameObject target;
		internal float time, passed;
		internal Action<float> update; // gets the 0..1 time ratio
		internal Action complete;
	}

	static readonly List<Tween> tweens = new List<Tween>();
	static bool hooked;
	static readonly System.Random random = new System.Random();

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			h[args[i]] = args[i + 1];
		return h;
	}

	// Tweens a float from "from" to "to" over "time", calling the "onupdate" method by name with the value on the
	// "onupdatetarget" object (or the target) each frame, then the "oncomplete" method, if any.
	public static void ValueTo(GameObject target, Hashtable args)
	{
		float from = Convert.ToSingle(args["from"]), to = Convert.ToSingle(args["to"]);
		EaseType ease = args["easetype"] is EaseType e ? e : EaseType.linear;
		GameObject updateTarget = args["onupdatetarget"] as GameObject ?? target;
		GameObject completeTarget = args["oncompletetarget"] as GameObject ?? target;
		string onUpdate = args["onupdate"] as string, onComplete = args["oncomplete"] as string;
		Add(target, Seconds(args), r =>
		{
			float u = 1f - r, eased = ease == EaseType.easeInCubic ? r * r * r : ease == EaseType.easeOutCubic ? 1f - u * u * u : r;
			if (onUpdate != null)
				Send(updateTarget, onUpdate, from + (to - from) * eased);
		}, onComplete == null ? null : () => Send(completeTarget, onComplete, null));
	}

	// Random offsets within ±amount that die away over the time; the start position comes back at the end.
	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Transform t = target.transform;
		Vector3 start = t.localPosition;
		Add(target, time, r => t.localPosition = r >= 1f ? start : start + Jitter(amount, 1f - r), null);
	}

	// Random offsets of up to ±amount degrees per axis that die away; the start rotation comes back at the end.
	public static void ShakeRotation(GameObject target, Vector3 amount, float time)
	{
		Transform t = target.transform;
		Quaternion start = t.localRotation;
		Add(target, time, r => t.localRotation = r >= 1f ? start : start * Quaternion.Euler(Jitter(amount, 1f - r)), null);
	}

	// Stops every tween where it is.
	public static void Stop() => tweens.Clear();

	static float Seconds(Hashtable args) => args["time"] == null ? 1f : Convert.ToSingle(args["time"]);

	static Vector3 Jitter(Vector3 amount, float scale) => new Vector3(Rand(amount.x), Rand(amount.y), Rand(amount.z)) * scale;

	static float Rand(float a) => (float)(random.NextDouble() * 2 - 1) * a;

	static void Send(GameObject go, string method, object arg)
	{
		if (go == null)
			return;
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
		{
			MethodInfo m = mb.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (m == null)
				continue;
			m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
		}
	}

	static void Add(GameObject target, float time, Action<float> update, Action complete)
	{
		if (!hooked)
		{
			hooked = true;
			Host.OnFrame += Tick;
			Host.OnReset += Reset;
		}
		tweens.Add(new Tween { target = target, time = time, update = update, complete = complete });
	}

	static void Reset()
	{
		tweens.Clear();
		Host.OnFrame -= Tick;
		Host.OnReset -= Reset;
		hooked = false;
	}

	static void Tick()
	{
		foreach (Tween t in tweens.ToArray())
		{
			if (!tweens.Contains(t))
				continue;
			if (t.target == null)
			{
				tweens.Remove(t);
				continue;
			}
			t.passed += Time.deltaTime;
			float r = t.time > 0f && t.passed < t.time - 1e-5f ? t.passed / t.time : 1f;
			t.update(r);
			if (r < 1f)
				continue;
			tweens.Remove(t);
			t.complete?.Invoke();
		}
	}
}
