// Test helpers: each test starts from a fresh world (engine stand-in reset, EventManager handlers
// cleared, a new save folder) and builds what it needs as a scene would hold it.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable {
	protected GameTest() {
		Host.Reset();
		foreach (FieldInfo f in typeof(EventManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Application.persistentDataPath);
	}

	public void Dispose() {
		Host.Reset();
	}

	/// <summary>Runs the frame loop for the given game time.</summary>
	protected static void Wait(float seconds) => Host.Run(seconds);

	/// <summary>A new object with the component T, under parent when given.</summary>
	protected static T Make<T>(string name, Component parent = null) where T : Component {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
	}
}
