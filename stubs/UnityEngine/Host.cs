// Stand-in for the Unity engine's player loop. Host is stand-in only: the example or a test drives the frames
// with it, taps objects and reads the screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		public static float frameTime = 1f / 30f;
		public static event Action OnFrame;
		public static event Action OnReset;
		// Exceptions thrown by scripts (messages, invokes, coroutines, tweens), logged and carried on as Unity does.
		public static readonly List<Exception> errors = new List<Exception>();

		internal static double now;
		internal static bool inStep;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

		internal sealed class Invocation
		{
			internal MonoBehaviour target;
			internal string name;
			internal System.Reflection.MethodInfo method;
			internal double due;
			internal float repeat;
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
			go.sceneData = SceneManager.SceneForNewObjects;
		}

		public static void Step()
		{
			inStep = true;
			try
			{
				Time.frameCount++;
				now += Time.deltaTime;
				Time.unscaledTime += frameTime;
				Input.BeginFrame();
				SceneManager.ProcessPending();

				foreach (Component c in Live())
					if (c is MonoBehaviour mb && !mb.started && mb.live)
					{
						mb.started = true;
						Messages.Send(mb, "Start");
					}
				foreach (Component c in Live())
					if (c.live) c.EngineUpdate();
				SendAll("Update");

				foreach (Invocation i in invokes.FindAll(i => i.due <= now + 1e-6))
				{
					if (!invokes.Contains(i)) continue;
					if (i.repeat > 0f) i.due += i.repeat;
					else invokes.Remove(i);
					if (!i.target.destroyed) Messages.Call(i.target, i.method);
				}

				foreach (Coroutine c in coroutines.ToArray())
				{
					if (c.done) continue;
					GameObject g = c.owner.go;
					if (c.owner.destroyed || (g != null && !g.activeInHierarchy)) c.done = true;
					else if (c.Ready) c.Advance();
				}
				coroutines.RemoveAll(c => c.done);

				if (OnFrame != null)
					foreach (Action a in OnFrame.GetInvocationList())
					{
						try { a(); }
						catch (Exception e) { Report(e); }
					}

				SendAll("LateUpdate");
				GUI.BeginFrame();
				SendAll("OnGUI");

				while (pendingDestroy.Count > 0)
				{
					var list = pendingDestroy.ToArray();
					pendingDestroy.Clear();
					foreach (Object o in list) TearDown(o);
				}
			}
			finally
			{
				inStep = false;
				Input.EndFrame();
			}
		}

		public static void Run(float seconds)
		{
			int steps = Math.Max(1, (int)Math.Ceiling(seconds / frameTime - 1e-4));
			for (int i = 0; i < steps; i++) Step();
		}

		static List<Component> Live()
		{
			var list = new List<Component>();
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.activeInHierarchy) list.AddRange(go.components);
			return list;
		}

		static void SendAll(string message)
		{
			foreach (Component c in Live())
				if (c is MonoBehaviour mb && mb.live && mb.started && !mb.destroyed) Messages.Send(mb, message);
		}

		internal static void Report(Exception e)
		{
			errors.Add(e);
			string at = e.StackTrace?.Split('\n')[0].Trim() ?? "";
			Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + (at.Length > 0 ? "\n  " + at : ""));
		}

		// Sends Awake/OnEnable/OnDisable where a change of activity or parent requires it.
		internal static void RefreshTree(Transform t)
		{
			foreach (Component c in t.go.components.ToArray()) c.Refresh();
			foreach (Transform child in t.children.ToArray()) RefreshTree(child);
		}

		internal static void StopCoroutines(MonoBehaviour mb, IEnumerator routine)
		{
			foreach (Coroutine c in coroutines)
				if (ReferenceEquals(c.owner, mb) && (routine == null || c.root == routine)) c.done = true;
		}

		static void Collect(Transform t, List<GameObject> into)
		{
			into.Add(t.go);
			foreach (Transform child in t.children) Collect(child, into);
		}

		internal static void TearDown(Object o)
		{
			if (o.destroyed) return;
			if (o is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
				return;
			}
			if (o is GameObject g)
			{
				var all = new List<GameObject>();
				Collect(g.transform, all);
				foreach (GameObject x in all)
					foreach (Component c in x.components.ToArray())
						if (c.live) { c.live = false; Messages.Send(c, "OnDisable"); }
				foreach (GameObject x in all)
					foreach (Component c in x.components.ToArray())
						if (c.awoken) Messages.Send(c, "OnDestroy");
				foreach (GameObject x in all)
				{
					foreach (Component c in x.components) c.destroyed = true;
					x.destroyed = true;
				}
				if (g.transform.parentRef != null) g.transform.parentRef.children.Remove(g.transform);
				objects.RemoveAll(x => x.destroyed);
			}
			else if (o is Component c)
			{
				if (c.live) { c.live = false; Messages.Send(c, "OnDisable"); }
				if (c.awoken) Messages.Send(c, "OnDestroy");
				c.destroyed = true;
				c.go?.components.Remove(c);
			}
			else
			{
				if (o is ScriptableObject) Messages.Send(o, "OnDestroy");
				o.destroyed = true;
			}
			invokes.RemoveAll(i => i.target.destroyed);
			foreach (Coroutine co in coroutines)
				if (co.owner.destroyed) co.done = true;
		}

		public static void Reset()
		{
			// Objects are only marked destroyed: no OnDisable or OnDestroy is sent, whereas Unity
			// sends both when a scene's objects are unloaded.
			foreach (GameObject go in objects)
			{
				foreach (Component c in go.components) c.destroyed = true;
				go.destroyed = true;
			}
			objects.Clear();
			pendingDestroy.Clear();
			invokes.Clear();
			coroutines.Clear();
			errors.Clear();
			now = 0;
			inStep = false;
			Time.ResetClock();
			Input.ResetState();
			Camera.mainOverride = null;
			Application.ResetRecords();
			GUI.BeginFrame();
			GUI.color = Color.white;
			GUI.depth = 0;
			EventSystems.EventSystem.current = null;
			Resources.ClearCache();
			SceneManager.ResetScenes();
			OnReset?.Invoke();
		}

		static void PointAt(GameObject go)
		{
			Collider col = go.GetComponent<Collider>();
			Vector3 centre = col != null ? col.bounds.center : go.transform.position;
			Camera cam = Camera.main;
			if (cam == null) return;
			Vector3 p = cam.WorldToScreenPoint(centre);
			Input.mousePosition = new Vector3(p.x, p.y, 0f);
		}

		static void SendMouse(GameObject go, string message)
		{
			if (go == null || !go.activeInHierarchy) return;
			// No collider is needed and nothing in front can block the tap; Unity sends
			// OnMouseDown only to the collider that the pointer's ray hits first.
			Collider hit = go.GetComponent<Collider>();
			if (hit != null && !hit.enabled) return; // a switched-off collider takes no taps
			if (message == "OnMouseDown") PointAt(go); // the pointer stays where it was let go
			// Input is handled inside a frame: what it destroys goes at the end of the next Step, as in Unity.
			bool outside = !inStep;
			inStep = true;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && mb.isActiveAndEnabled && !mb.destroyed) Messages.Send(mb, message);
			if (outside) inStep = false;
		}

		public static void MouseDown(GameObject go) => SendMouse(go, "OnMouseDown");
		public static void MouseUp(GameObject go) => SendMouse(go, "OnMouseUp");

		public static bool Tap(GameObject go)
		{
			if (go == null || !go.activeInHierarchy) return false;
			UI.Button button = go.GetComponent<UI.Button>();
			if (button != null && button.isActiveAndEnabled && button.interactable)
			{
				bool outside = !inStep;
				inStep = true;
				// onClick is invoked directly, with no pointer raycast or EventSystem, so a button
				// covered by another UI element still clicks.
				try { button.onClick.Invoke(); }
				catch (Exception e) { Report(e); }
				if (outside) inStep = false;
				return true;
			}
			bool handled = go.components.Exists(c => c is MonoBehaviour mb && mb.isActiveAndEnabled &&
				(Messages.Has(mb, "OnMouseDown") || Messages.Has(mb, "OnMouseUp")));
			if (!handled) return false;
			MouseDown(go);
			Step();
			MouseUp(go);
			return true;
		}

		public static GameObject FindActive(string name)
		{
			foreach (GameObject go in objects)
				if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public static string Dump()
		{
			var sb = new StringBuilder();
			foreach (GameObject go in objects)
				if (go.transform.parentRef == null && go.activeInHierarchy) Dump(go.transform, 0, sb);
			return sb.ToString();
		}

		static void Dump(Transform t, int depth, StringBuilder sb)
		{
			sb.Append(' ', depth * 2).Append(t.go.name);
			UI.Text text = t.go.GetComponent<UI.Text>();
			if (text != null && !string.IsNullOrEmpty(text.text))
				sb.Append(": \"").Append(text.text.Replace("\n", "\\n")).Append('"');
			sb.Append('\n');
			foreach (Transform child in t.children)
				if (child.go.activeInHierarchy) Dump(child, depth + 1, sb);
		}
	}
}
