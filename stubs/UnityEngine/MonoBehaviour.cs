// Stand-in for the Unity engine's MonoBehaviour: Invoke by method name and coroutines, run by the frame loop in Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) => Debug.Log(message);

		public void Invoke(string methodName, float time) => Schedule(methodName, time, -1f);

		/// <summary>
		/// repeatRate is not checked here. Unity throws when repeatRate is not above 0.00001.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Schedule(methodName, time, repeatRate);

		void Schedule(string methodName, float time, float repeat)
		{
			MethodInfo m = Messages.Find(GetType(), methodName);
			if (m == null)
			{
				Host.Report(new MissingMethodException("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called."));
				return;
			}
			Host.invokes.Add(new Host.Invocation { target = this, name = methodName, method = m, due = Host.now + time, repeat = repeat });
		}

		public void CancelInvoke() => Host.invokes.RemoveAll(i => ReferenceEquals(i.target, this));
		public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => ReferenceEquals(i.target, this) && i.name == methodName);

		public bool IsInvoking(string methodName) => Host.invokes.Exists(i => ReferenceEquals(i.target, this) && i.name == methodName);

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if (go != null && !go.activeInHierarchy)
			{
				Host.Report(new InvalidOperationException("Coroutine couldn't be started because the the game object '" + name + "' is inactive!"));
				return null;
			}
			var c = new Coroutine(this, routine);
			Host.coroutines.Add(c);
			c.Advance();
			return c;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null) routine.done = true;
		}

		public void StopAllCoroutines() => Host.StopCoroutines(this, null);
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	// A running coroutine: a stack of iterators (a yielded IEnumerator runs as a nested routine) and what it waits for.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		int resumeFrame;
		double resumeTime;
		object waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			root = routine;
			stack.Push(routine);
		}

		internal bool Ready
		{
			get
			{
				if (Time.frameCount < resumeFrame || Host.now < resumeTime - 1e-6) return false;
				if (waitFor is Coroutine c) return c.done;
				if (waitFor is AsyncOperation op) return op.isDone;
				return true;
			}
		}

		internal void Advance()
		{
			waitFor = null;
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { done = true; Host.Report(e); return; }
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				resumeFrame = Time.frameCount + 1;
				resumeTime = y is WaitForSeconds w ? Host.now + w.seconds : 0;
				waitFor = y;
				return;
			}
		}
	}
}
