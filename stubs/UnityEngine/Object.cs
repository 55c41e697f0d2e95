// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour and ScriptableObject,
// with Unity's lifetime rules (a destroyed object compares equal to null) and component messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		internal int id = ++lastId;
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get => objectName; set => objectName = value; }

		public override string ToString() => name + " (" + GetType().FullName + ")";
		public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
		public override int GetHashCode() => id;

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		// Destroy waits for the end of the frame inside Host.Step, as Unity does; outside a frame it is immediate.
		public static void Destroy(Object obj)
		{
			if (IsNull(obj)) return;
			if (Host.inStep) Host.pendingDestroy.Add(obj);
			else Host.TearDown(obj);
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go == null) return;
			go.transform.root.gameObject.sceneData = SceneManagement.SceneManager.dontDestroyScene;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

		public static Object FindObjectOfType(Type type, bool includeInactive = false)
		{
			foreach (Object o in Find(type, includeInactive)) return o;
			return null;
		}

		static IEnumerable<Object> Find(Type type, bool includeInactive)
		{
			foreach (GameObject go in Host.objects.ToArray())
			{
				if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.components.ToArray())
					if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
			}
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false, null);

		internal Object ShallowCopy()
		{
			var o = (Object)MemberwiseClone();
			o.id = ++lastId;
			o.destroyed = false;
			return o;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform transformRef;
		internal SceneManagement.SceneData sceneData;
		bool active = true;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
		{
			foreach (Type t in components)
				if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		GameObject(string name, bool rect)
		{
			this.name = name;
			transformRef = rect ? new RectTransform() : new Transform();
			transformRef.go = this;
			this.components.Add(transformRef);
			Host.Register(this);
		}

		// Used by Instantiate: an object without components, to be filled with clones.
		internal GameObject(string name, bool activeSelf, Transform clonedTransform)
		{
			this.name = name;
			active = activeSelf;
			transformRef = clonedTransform;
			transformRef.go = this;
			components.Add(transformRef);
			Host.Register(this);
		}

		public Transform transform => transformRef;
		public GameObject gameObject => this;
		/// <summary>
		/// Any int is kept here, unlike Unity, which rejects a layer outside 0 to 31 with an error.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted here, unlike Unity, which throws when the tag is not defined in
		/// the tag manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool activeSelf => active;

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transformRef; t != null; t = t.parentRef)
					if (!t.go.active) return false;
				return !destroyed;
			}
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Host.RefreshTree(transformRef);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (req.m_Type0 == typeof(RectTransform)) UseRectTransform();
				else if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			Cloner.FillEmptyArrays(c);
			components.Add(c);
			c.Refresh();
			return c;
		}

		// Unity turns the Transform into a RectTransform when a UI component is added.
		internal void UseRectTransform()
		{
			if (transformRef is RectTransform) return;
			var old = transformRef;
			var rt = new RectTransform();
			rt.go = this;
			rt.CopyPoseFrom(old);
			rt.parentRef = old.parentRef;
			rt.children.AddRange(old.children);
			foreach (Transform child in rt.children) child.parentRef = rt;
			if (rt.parentRef != null) rt.parentRef.children[rt.parentRef.children.IndexOf(old)] = rt;
			old.destroyed = true;
			components[0] = rt;
			transformRef = rt;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t && !c.destroyed) return t;
			return default;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components)
				if (c is T t && !c.destroyed) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(transformRef, includeInactive, list, true);
			return list.Count > 0 ? list[0] : default;
		}

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(transformRef, includeInactive, list, false);
			return list.ToArray();
		}

		static bool Collect<T>(Transform t, bool includeInactive, List<T> list, bool firstOnly)
		{
			if (!includeInactive && !t.go.activeInHierarchy) return false;
			foreach (Component c in t.go.components)
				if (c is T x && !c.destroyed) { list.Add(x); if (firstOnly) return true; }
			foreach (Transform child in t.children)
				if (Collect(child, includeInactive, list, firstOnly) && firstOnly) return true;
			return false;
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transformRef; t != null; t = t.parentRef)
			{
				if (!t.go.activeInHierarchy) continue;
				T c = t.go.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		// Lifetime state of the messages: Awake sent, OnEnable sent (and not yet OnDisable), Start sent.
		internal bool awoken, live, started;

		public GameObject gameObject => go;
		public Transform transform => go?.transformRef;
		public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }

		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

		internal virtual bool IsEnabled => true;
		internal virtual void AfterClone() { }
		internal virtual void EngineUpdate() { }

		// Sends Awake, OnEnable or OnDisable as the object's activity and the component's enabled flag require.
		internal void Refresh()
		{
			if (destroyed || go == null) return;
			bool activeNow = go.activeInHierarchy;
			if (activeNow && !awoken)
			{
				awoken = true;
				Messages.Send(this, "Awake");
				if (destroyed) return;
			}
			bool shouldLive = activeNow && IsEnabled;
			if (shouldLive != live)
			{
				live = shouldLive;
				Messages.Send(this, live ? "OnEnable" : "OnDisable");
			}
			if (!activeNow && this is MonoBehaviour mb) Host.StopCoroutines(mb, null);
		}
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;

		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				Refresh();
			}
		}

		internal override bool IsEnabled => isEnabled;
		public bool isActiveAndEnabled => isEnabled && go != null && go.activeInHierarchy;
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			Messages.Send(so, "Awake");
			Messages.Send(so, "OnEnable");
			return so;
		}
	}

	// Unity's messages are found by name on the script's own classes (any access level, the most derived
	// declaration first, without parameters) and sent by reflection. Lookups are cached per type.
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();
		const BindingFlags Flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static MethodInfo Find(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Flags))
					if (m.Name == name && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition) { found = m; break; }
				if (found != null) break;
			}
			cache[(type, name)] = found;
			return found;
		}

		internal static bool Has(object target, string name) => Find(target.GetType(), name) != null;

		internal static void Send(Object target, string name)
		{
			MethodInfo m = Find(target.GetType(), name);
			if (m != null) Call(target, m);
		}

		internal static void Call(Object target, MethodInfo m)
		{
			object result;
			try { result = m.Invoke(target, null); }
			catch (TargetInvocationException e) { Host.Report(e.InnerException ?? e); return; }
			// Any message that returns an IEnumerator is started as a coroutine here, Awake and
			// Update included, unlike Unity, where only messages such as Start can act as
			// coroutines.
			if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
		}
	}
}
