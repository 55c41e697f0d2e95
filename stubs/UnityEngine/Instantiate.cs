// Stand-in for the Unity engine's Object.Instantiate: a deep copy of a hierarchy. Engine components copy all
// their state; script components get a fresh instance with their serialized fields copied (public or
// [SerializeField]), as Unity does. References into the copied hierarchy are pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static readonly Assembly engine = typeof(Object).Assembly;

		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, (Vector3 position, Quaternion rotation)? pose)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}

			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component from, Component to)>();
			GameObject root = CloneNode(source, null, map, pairs);
			root.name = source.name + "(Clone)";
			Transform rt = root.transform;
			if (parent != null)
			{
				rt.parentRef = parent;
				parent.children.Add(rt);
			}
			if (pose.HasValue)
			{
				rt.position = pose.Value.position;
				rt.rotation = pose.Value.rotation;
			}
			else if (parent != null && worldPositionStays)
			{
				rt.position = source.transform.position;
				rt.rotation = source.transform.rotation;
			}
			foreach (var (from, to) in pairs) CopyFields(from, to, map);
			Host.RefreshTree(rt);
			return map[original];
		}

		static GameObject CloneNode(GameObject s, Transform parentClone, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var t = (Transform)s.transform.ShallowCopy();
			t.children = new List<Transform>();
			t.parentRef = parentClone;
			t.awoken = t.live = t.started = false;
			var d = new GameObject(s.name, s.activeSelf, t) { layer = s.layer, tag = s.tag };
			if (parentClone != null) parentClone.children.Add(t);
			map[s] = d;
			map[s.transform] = t;
			for (int i = 1; i < s.components.Count; i++)
			{
				Component c = s.components[i];
				if (c.destroyed) continue;
				Component k = c.GetType().Assembly == engine ? (Component)c.ShallowCopy() : (Component)Activator.CreateInstance(c.GetType(), true);
				k.go = d;
				k.awoken = k.live = k.started = false;
				if (k is Behaviour kb) kb.isEnabled = ((Behaviour)c).isEnabled;
				d.components.Add(k);
				map[c] = k;
				pairs.Add((c, k));
			}
			foreach (Transform child in s.transform.children)
				if (!child.go.destroyed) CloneNode(child.go, t, map, pairs);
			return d;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			bool isEngine = to.GetType().Assembly == engine;
			for (Type t = to.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				if (!isEngine && t.Assembly == engine) break;
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (isEngine) f.SetValue(to, CopyValue(f.GetValue(to), map, 0));
					else if (Serialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
				}
			}
			to.AfterClone();
		}

		// As Unity's serializer does, a script's serialized arrays and lists start empty, not null.
		internal static void FillEmptyArrays(Component c)
		{
			for (Type t = c.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
					if (Serialized(f) && f.GetValue(c) == null && (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
						f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
		}

		static bool Serialized(FieldInfo f) =>
			!f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) &&
			(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && SerializableType(f.FieldType);

		static bool SerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
			if (t.Assembly == engine) return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			switch (v)
			{
				// A null value comes back as null, so a serialized field that holds a null custom
				// [Serializable] class instance stays null in the clone. Unity's serializer does
				// not keep such a field null; the clone gets a new instance of that class.
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object m) ? m : o;
				case string _: return v;
				case Events.UnityEventBase e: return e.Copy();
				case Array a:
					Array b = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
					return b;
				case IList list when v.GetType().IsGenericType:
					var n = (IList)Activator.CreateInstance(v.GetType());
					foreach (object x in list) n.Add(CopyValue(x, map, depth + 1));
					return n;
				case IDictionary dict:
					var nd = (IDictionary)Activator.CreateInstance(v.GetType());
					foreach (DictionaryEntry e in dict) nd[e.Key] = e.Value;
					return nd;
			}
			Type t = v.GetType();
			if (t.IsValueType || t.Assembly == engine || depth > 7 || !SerializableType(t)) return v;
			object c = memberwiseClone.Invoke(v, null);
			for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
				foreach (FieldInfo f in k.GetFields(Fields))
					if (Serialized(f)) f.SetValue(c, CopyValue(f.GetValue(v), map, depth + 1));
			return c;
		}
	}
}
