// Stand-in for the Unity engine's Transform and RectTransform: a real hierarchy with local and world position,
// rotation and scale (scale composes per axis, as Unity's lossyScale does).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// There is no World member here, unlike Unity, where World is 0, so any value other than Self
	/// takes the world-space branch in Rotate and Translate.
	/// </summary>
	public enum Space { Self = 1 }

	public class Transform : Component
	{
		internal Transform parentRef;
		internal List<Transform> children = new List<Transform>();
		Vector3 localPos = Vector3.zero;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		internal void CopyPoseFrom(Transform t)
		{
			localPos = t.localPos;
			localRot = t.localRot;
			localScl = t.localScl;
		}

		public Vector3 localPosition { get => localPos; set => localPos = value; }
		public Quaternion localRotation { get => localRot; set => localRot = value.normalized; }
		public Vector3 localScale { get => localScl; set => localScl = value; }
		public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }

		public Vector3 position
		{
			get => parentRef == null ? localPos : parentRef.TransformPoint(localPos);
			set => localPos = parentRef == null ? value : parentRef.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => parentRef == null ? localRot : parentRef.rotation * localRot;
			set => localRot = (parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value).normalized;
		}

		public Vector3 lossyScale => parentRef == null ? localScl : Vector3.Scale(parentRef.lossyScale, localScl);

		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Vector3 right => rotation * Vector3.right;

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPos + localRot * Vector3.Scale(localScl, p);
			return parentRef == null ? local : parentRef.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = parentRef == null ? p : parentRef.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRot) * (local - localPos);
			return new Vector3(v.x / localScl.x, v.y / localScl.y, v.z / localScl.z);
		}

		public Vector3 TransformDirection(Vector3 d) => rotation * d;

		public Transform parent { get => parentRef; set => SetParent(value, true); }
		public Transform root { get { Transform t = this; while (t.parentRef != null) t = t.parentRef; return t; } }
		public int childCount => children.Count;

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentRef) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (p == null) go.sceneData = parentRef.root.go.sceneData;
			if (parentRef != null) parentRef.children.Remove(this);
			parentRef = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScl = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Host.RefreshTree(this);
		}

		static float Div(float a, float b) => b == 0f ? a : a / b;

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		public void SetSiblingIndex(int index)
		{
			// Root transforms keep their order here, unlike Unity, which reorders root objects
			// within their scene.
			if (parentRef == null) return;
			List<Transform> list = parentRef.children;
			list.Remove(this);
			list.Insert(System.Math.Max(0, System.Math.Min(index, list.Count)), this);
		}

		public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
		public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(dir, worldUp);
		}

		public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = localRot * q;
			else rotation = q * rotation;
		}

		public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self) localRotation = localRot * q;
			else rotation = q * rotation;
		}

		public void Translate(Vector3 translation) => Translate(translation, Space.Self);

		public void Translate(Vector3 translation, Space relativeTo) =>
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
	}

	// In this stand-in there is no layout: anchoredPosition is the local position's x and y.
	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
	}
}
