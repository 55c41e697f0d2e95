// Test helpers: each test starts from a fresh world, as a new start of the program would: the engine
// stand-in reset, the game's static state back to its first values (EventManager handlers included)
// and a new save folder. Scenes come from the example's MainScene, levels filled as a scene would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable {
	static List<(FieldInfo field, object value)> statics;

	protected GameTest() {
		Host.Reset();
		if (statics == null) {
			statics = new List<(FieldInfo, object)>();
			foreach (Type t in typeof(Main).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)) {
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly) statics.Add((f, f.GetValue(null)));
			}
		}
		foreach ((FieldInfo f, object v) in statics)
			f.SetValue(null, v is Array a ? a.Clone() : v);
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Application.persistentDataPath);
	}

	public void Dispose() {
		Host.Reset();
	}

	/// <summary>Runs the frame loop for the given game time.</summary>
	protected static void Wait(float seconds) => Host.Run(seconds);

	protected static GameObject Go(string name, Component parent = null, bool active = true) =>
		MainScene.Go(name, parent == null ? null : parent.transform, active);

	protected static T Make<T>(string name, Component parent = null) where T : Component =>
		Go(name, parent).AddComponent<T>();

	/// <summary>Taps the active object called name, as the player would.</summary>
	protected static void Tap(string name) {
		Assert.True(Host.Tap(Host.FindActive(name)), "nothing to tap: " + name);
		Wait(0.1f);
	}

	/// <summary>
	/// Drags an inventory item over frames (the scene's EventTrigger calls its pointer methods) so that
	/// its copy lands on the screen point to, lets go and lets it settle.
	/// </summary>
	protected static void DragItem(InventoryItem item, Vector3 to) {
		Vector3 from = item.image.transform.position;
		Input.mousePosition = from;
		item.OnPointerDown();
		for (int i = 1; i <= 6; i++) {
			Input.mousePosition = Vector3.Lerp(from, to - new Vector3(0, 60, 0), i / 6f);
			Host.Step();
		}
		item.OnPointerUp();
		Wait(1.5f);
	}

	/// <summary>Turns a dial by dragging the pointer round its screen centre (counterclockwise positive), then lets go.</summary>
	protected static void Turn(Component dial, float degrees) {
		Host.MouseDown(dial.gameObject);
		Vector3 c = Input.mousePosition;
		int n = Math.Max(1, Mathf.CeilToInt(Mathf.Abs(degrees) / 30f));
		for (int i = 0; i <= n; i++) {
			float a = degrees * i / n * Mathf.Deg2Rad;
			Input.mousePosition = c + 100f * new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0f);
			Host.Step();
		}
		Wait(1.5f);
		if (dial) Host.MouseUp(dial.gameObject);
		Wait(0.5f);
	}

	/// <summary>A saved game (no intro), then the main scene and chapter scenes as the start builds them.</summary>
	protected static Main Start(int lastCompleteLevel = 0, int startLevel = 0, Action<Level> build = null) {
		Model.lastCompleteLevel = lastCompleteLevel;
		SaveLoad.Save();
		Model.lastCompleteLevel = 0;
		MainScene.RegisterChapters();
		if (build != null) {
			int chapter = ChapterManager.GetChapterFromLevel(startLevel);
			SceneManager.RegisterBuilder(chapter, () => build(MainScene.BuildChapter(chapter).levels[(startLevel - 1) % 3]));
		}
		Main main = MainScene.Build();
		main.startLevel = startLevel;
		MainScene.Start();
		Wait(3f);
		return main;
	}

	/// <summary>Starts the game straight into level id, its objects added by build before the chapter starts.</summary>
	protected static T Play<T>(int id, Action<T> build = null) where T : Level {
		Model.adClicked = true; // no promo popup over the level
		Start(13, id, l => build?.Invoke((T)l));
		Assert.Equal(id, Level.instance.id);
		return (T)Level.instance;
	}
}
