// Stand-in for the Unity engine's built-in components: renderers, particles, animator, audio, light, camera,
// canvas, colliders and Physics.Raycast. Nothing is drawn or played; each keeps the state it is given. The camera
// is a plain pinhole camera from its transform, and the colliders are boxes tested against rays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		bool ownsMaterials;

		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }

		public Material sharedMaterial
		{
			get => mats.Length > 0 ? mats[0] : null;
			set { mats = mats.Length > 1 ? (Material[])mats.Clone() : new Material[1]; mats[0] = value; ownsMaterials = false; }
		}

		// As in Unity, reading material gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (mats.Length == 0 || mats[0] == null) { mats = new[] { new Material(Shader.Find("Standard")) }; ownsMaterials = true; }
				else if (!ownsMaterials) OwnMaterials();
				return mats[0];
			}
			set { sharedMaterial = value; ownsMaterials = true; }
		}

		void OwnMaterials()
		{
			for (int i = 0; i < mats.Length; i++)
				if (mats[i] != null) mats[i] = new Material(mats[i]) { name = mats[i].name + " (Instance)" };
			ownsMaterials = true;
		}

		internal override void AfterClone() => ownsMaterials = false;
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class LineRenderer : Renderer
	{
		List<Vector3> points = new List<Vector3>();

		public int positionCount
		{
			get => points.Count;
			set
			{
				while (points.Count < value) points.Add(Vector3.zero);
				if (points.Count > value) points.RemoveRange(value, points.Count - value);
			}
		}

		public void SetPosition(int index, Vector3 position) => points[index] = position;
		public Vector3 GetPosition(int index) => points[index];
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public Gradient colorGradient { get; set; } = new Gradient();
		public bool useWorldSpace { get; set; } = true;
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() => Play(true);
		/// <summary>
		/// withChildren is ignored: child particle systems are neither played nor stopped, unlike
		/// Unity.
		/// </summary>
		public void Play(bool withChildren) { isPlaying = true; }
		public void Stop() => Stop(true);
		public void Stop(bool withChildren) { isPlaying = false; }
	}

	// The animator keeps the parameters it is given (values, by name), the triggers set in order and the last state
	// played, so that a test can read them.
	public class Animator : Behaviour
	{
		static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();
		public readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public readonly List<string> triggers = new List<string>();
		public string playedState;

		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name) h = (h ^ c) * 16777619;
			hashNames[(int)h] = name;
			return (int)h;
		}

		static string NameOf(int hash) => hashNames.TryGetValue(hash, out string n) ? n : hash.ToString();

		public void SetBool(string name, bool value) => values[name] = value;
		public void SetFloat(string name, float value) => values[name] = value;
		public void SetInteger(string name, int value) => values[name] = value;
		public void SetTrigger(string name) { values[name] = true; triggers.Add(name); }
		public void SetTrigger(int id) => SetTrigger(NameOf(id));
		public bool GetBool(string name) => values.TryGetValue(name, out object v) && v is bool b && b;
		public float GetFloat(string name) => values.TryGetValue(name, out object v) && v is float f ? f : 0f;
		public int GetInteger(string name) => values.TryGetValue(name, out object v) && v is int i ? i : 0;
		/// <summary>
		/// Only records the name; no state is entered and parameters drive no transitions, as they
		/// would in Unity.
		/// </summary>
		public void Play(string stateName) => playedState = stateName;
	}

	// Plays nothing: a clip "plays" for its length (a looping one until stopped).
	public class AudioSource : Behaviour
	{
		bool playing, paused;
		float delay;
		AudioClip current;

		// As in Unity, a new clip stops what was playing.
		public AudioClip clip { get => current; set { if (value != current) Stop(); current = value; } }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool mute { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public bool isPlaying => playing && !paused;

		public void Play()
		{
			if (clip == null) return;
			playing = true;
			paused = false;
			time = 0f;
			delay = 0f;
		}

		public void PlayDelayed(float seconds)
		{
			Play();
			delay = seconds;
		}

		public void Stop() { playing = paused = false; time = 0f; }
		public void Pause() => paused = playing;
		public void UnPause() => paused = false;

		internal override void EngineUpdate()
		{
			if (!playing || paused) return;
			if (delay > 0f) { delay -= Time.deltaTime; return; }
			time += Time.deltaTime * Math.Abs(pitch);
			if (!loop && (clip == null || time >= clip.length)) Stop();
		}
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}

	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour { }

	// A pinhole camera looking along its transform's +Z with a vertical field of view over Screen.width x height.
	public class Camera : Behaviour
	{
		internal static Camera mainOverride;

		public static Camera main
		{
			get
			{
				// Unity's Camera.main is read-only and returns the first enabled camera tagged
				// MainCamera; here a set value wins, and otherwise the first enabled camera on an
				// active object is returned, with no tag check.
				if (mainOverride) return mainOverride;
				foreach (GameObject go in Host.objects)
				{
					if (go.destroyed || !go.activeInHierarchy) continue;
					foreach (Component c in go.components)
						if (c is Camera cam && cam.enabled && !cam.destroyed) return cam;
				}
				return null;
			}
			set => mainOverride = value;
		}

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		/// <summary>
		/// Read-only and always follows the screen size; Unity's aspect can also be set.
		/// </summary>
		public float aspect => (float)Screen.width / Screen.height;

		float TanHalf => (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0);

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float nx = p.x / Screen.width * 2f - 1f, ny = p.y / Screen.height * 2f - 1f;
			var local = new Vector3(nx * TanHalf * aspect * p.z, ny * TanHalf * p.z, p.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float nx = l.x / (l.z * TanHalf * aspect), ny = l.y / (l.z * TanHalf);
			return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, l.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 s = WorldToScreenPoint(p);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(ViewportToScreenPoint(v));

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
			return new Ray(near, near - transform.position);
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform => collider != null ? collider.transform : null;
	}

	// A collider is a box in its transform's space (BoxCollider: center and size; others: the unit box).
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		internal virtual Vector3 LocalCenter => Vector3.zero;
		internal virtual Vector3 LocalSize => Vector3.one;

		public Bounds bounds => WorldBox(transform, LocalCenter, LocalSize);

		internal static Bounds WorldBox(Transform t, Vector3 center, Vector3 size)
		{
			var b = new Bounds(t.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
				b.Encapsulate(t.TransformPoint(center + Vector3.Scale(corner, size)));
			}
			return b;
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			if (!enabled || go == null || !go.activeInHierarchy || !Hit(ray, out float d) || d > maxDistance) return false;
			hitInfo = new RaycastHit { collider = this, point = ray.GetPoint(d), distance = d };
			return true;
		}

		// Ray against the box in local space; a ray starting inside the box does not hit it (as in Unity).
		internal bool Hit(Ray ray, out float distance)
		{
			distance = 0f;
			Transform t = transform;
			Vector3 o = t.InverseTransformPoint(ray.origin);
			Vector3 dir = t.InverseTransformPoint(ray.origin + ray.direction) - o;
			Vector3 size = LocalSize;
			var box = new Bounds(LocalCenter, new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)));
			if (!box.IntersectRay(new Ray(o, dir), out float localDistance) || localDistance < 0f) return false;
			distance = Vector3.Distance(ray.origin, t.TransformPoint(o + dir.normalized * localDistance));
			return !float.IsNaN(distance);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;
		internal override Vector3 LocalCenter => center;
		internal override Vector3 LocalSize => size;
	}

	public class MeshCollider : Collider { }

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

		// The nearest enabled collider on an active object whose box the ray enters within maxDistance.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default;
			bool found = false;
			foreach (GameObject go in Host.objects)
			{
				if (go.destroyed || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Component c in go.components)
					if (c is Collider col && col.enabled && !col.destroyed && col.Hit(ray, out float d) && d <= maxDistance && (!found || d < hitInfo.distance))
					{
						hitInfo = new RaycastHit { collider = col, point = ray.GetPoint(d), distance = d };
						found = true;
					}
			}
			return found;
		}
	}
}
