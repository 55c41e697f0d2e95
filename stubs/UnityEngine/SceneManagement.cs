// Stand-in for the Unity engine's UnityEngine.SceneManagement. Scenes are not files here: the host registers a
// builder per build index, and loading a scene runs it. The main scene "Main" (build index 0) holds whatever
// exists outside a builder. Loads and unloads complete at the start of the next Host.Step.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	internal sealed class SceneData
	{
		internal int handle;
		internal string name;
		internal bool loaded;
	}

	public struct Scene
	{
		readonly SceneData data;

		internal Scene(SceneData data) { this.data = data; }

		public string name => data?.name;
		public bool isLoaded => data != null && data.loaded;
		public int handle => data != null ? data.handle : 0;
		public bool IsValid() => data != null;
		internal SceneData Data => data;

		/// <summary>
		/// Any scene gives its roots here, an unloaded or invalid one just an empty array, unlike
		/// Unity, which throws for a scene that is not loaded.
		/// </summary>
		public GameObject[] GetRootGameObjects()
		{
			var roots = new List<GameObject>();
			foreach (GameObject go in Host.objects)
				if (!go.destroyed && go.transform.parentRef == null && go.sceneData == data) roots.Add(go);
			return roots.ToArray();
		}

		public static bool operator ==(Scene a, Scene b) => a.data == b.data;
		public static bool operator !=(Scene a, Scene b) => a.data != b.data;
		public override bool Equals(object other) => other is Scene s && s.data == data;
		public override int GetHashCode() => handle;
	}

	public static class SceneManager
	{
		static readonly List<SceneData> scenes = new List<SceneData>();
		static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
		static readonly List<(SceneData scene, AsyncOperation op)> unloads = new List<(SceneData, AsyncOperation)>();
		static readonly List<(int buildIndex, LoadSceneMode mode, AsyncOperation op)> loads = new List<(int, LoadSceneMode, AsyncOperation)>();
		static SceneData active, building;
		static int lastHandle;
		internal static readonly SceneData dontDestroyScene = new SceneData { handle = -1, name = "DontDestroyOnLoad", loaded = true };

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		static SceneManager() => ResetScenes();

		internal static void ResetScenes()
		{
			scenes.Clear();
			unloads.Clear();
			loads.Clear();
			sceneLoaded = null;
			building = null;
			active = NewScene("Main");
		}

		static SceneData NewScene(string name)
		{
			var s = new SceneData { handle = ++lastHandle, name = name, loaded = true };
			scenes.Add(s);
			return s;
		}

		// New roots belong to the scene being built, else to the active scene.
		internal static SceneData SceneForNewObjects => building ?? active;

		public static void RegisterBuilder(int buildIndex, Action builder) => builders[buildIndex] = builder;

		public static int sceneCount => scenes.Count;
		public static Scene GetSceneAt(int index) => new Scene(scenes[index]);

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.IsValid() || !scene.isLoaded)
				throw new ArgumentException("SceneManager.SetActiveScene failed; scene '" + scene.name + "' is not loaded and therefore cannot be set active");
			active = scene.Data;
			return true;
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			loads.Add((sceneBuildIndex, mode, op));
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			// The last loaded scene can be unloaded here, unlike Unity, which refuses to unload
			// it.
			if (!scene.IsValid() || !scene.isLoaded || scene.Data == dontDestroyScene)
			{
				Debug.LogError("Scene to unload is invalid");
				return null;
			}
			var op = new AsyncOperation();
			if (!unloads.Exists(u => u.scene == scene.Data)) unloads.Add((scene.Data, op));
			return op;
		}

		// Called by Host.Step at the start of a frame: finish the unloads, then the loads (running their builders).
		internal static void ProcessPending()
		{
			foreach (var (scene, op) in unloads.ToArray())
			{
				unloads.RemoveAt(0);
				Unload(scene);
				op.isDone = true;
			}
			foreach (var (buildIndex, mode, op) in loads.ToArray())
			{
				loads.RemoveAt(0);
				if (mode == LoadSceneMode.Single)
					foreach (SceneData s in scenes.ToArray()) Unload(s);
				// Scenes are named from their build index, as in "Scene2", while Unity uses the
				// scene asset's name.
				SceneData scene = NewScene("Scene" + buildIndex);
				if (mode == LoadSceneMode.Single || active == null) active = scene;
				building = scene;
				try
				{
					if (builders.TryGetValue(buildIndex, out Action build)) build();
				}
				catch (Exception e) { Host.Report(e); }
				finally { building = null; }
				op.isDone = true;
				if (sceneLoaded != null)
					foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
					{
						try { handler(new Scene(scene), mode); }
						catch (Exception e) { Host.Report(e); }
					}
			}
		}

		static void Unload(SceneData scene)
		{
			foreach (GameObject root in new Scene(scene).GetRootGameObjects()) Host.TearDown(root);
			scene.loaded = false;
			scenes.Remove(scene);
			if (active == scene) active = scenes.Count > 0 ? scenes[0] : null;
		}
	}
}
