// Stand-in for the Unity engine's runtime services: Time, Screen, Input (a state the host sets), Application,
// Debug, Resources (files under a folder), GUI (recorded only), WWW (offline), AsyncOperation and the
// inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime => Host.frameTime * timeScale;
		public static float time => (float)Host.now;
		/// <summary>
		/// Any value is accepted here, including negatives, unlike Unity, which rejects a time
		/// scale outside its allowed range.
		/// </summary>
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
		public static float unscaledTime { get; internal set; }

		internal static void ResetClock()
		{
			frameCount = 0;
			unscaledTime = 0f;
			timeScale = 1f;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// These sizes can be set here and stay fixed until the host changes them, unlike Unity,
		/// where Screen.width and Screen.height are read-only and follow the window.
		/// </summary>
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
	}

	/// <summary>
	/// Only Began and Stationary exist here, while Unity's TouchPhase also has Moved, Ended and
	/// Canceled.
	/// </summary>
	public enum TouchPhase { Began, Stationary = 2 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	// The host sets the input state. A pressed key is "down" during the next Step only.
	public static class Input
	{
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static Touch[] touchList = new Touch[0];

		/// <summary>
		/// Settable here so the host can drive input, while Unity's Input.mousePosition is
		/// read-only.
		/// </summary>
		public static Vector3 mousePosition { get; set; }
		public static void PressKey(KeyCode key) => pressed.Add(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static void SetTouches(params Touch[] touches) => touchList = (Touch[])(touches ?? new Touch[0]).Clone();
		public static int touchCount => touchList.Length;
		public static Touch GetTouch(int index) => touchList[index];

		internal static void BeginFrame()
		{
			down.Clear();
			down.UnionWith(pressed);
			pressed.Clear();
		}

		internal static void EndFrame() => down.Clear();

		internal static void ResetState()
		{
			pressed.Clear();
			down.Clear();
			touchList = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}

	public enum SystemLanguage
	{
		English = 10, German = 15
	}

	public static class Application
	{
		static string dataPath;
		public static readonly List<string> openedUrls = new List<string>();
		public static bool quitRequested;

		/// <summary>
		/// The path can be set here, and by default it is a folder under the system temp directory,
		/// while Unity's persistentDataPath is read-only and chosen by the platform.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null) dataPath = Path.Combine(Path.GetTempPath(), "unity-stand-in", "persistent");
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
			set => dataPath = value;
		}

		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>
		/// Nothing is opened here: the URL is only recorded and printed, while Unity hands it to
		/// the system browser or handler.
		/// </summary>
		public static void OpenURL(string url)
		{
			openedUrls.Add(url);
			Console.WriteLine("OpenURL: " + url);
		}

		/// <summary>
		/// Only a flag is set here and the program keeps running, while a Unity player closes.
		/// </summary>
		public static void Quit()
		{
			quitRequested = true;
			Console.WriteLine("Application.Quit");
		}

		internal static void ResetRecords()
		{
			openedUrls.Clear();
			quitRequested = false;
			targetFrameRate = -1;
			systemLanguage = SystemLanguage.English;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
	}

	// Text assets are files under root (path without extension). There is no art or sound: a request for a
	// sprite, texture or audio clip gets a blank placeholder named after the file, and so does an untyped request
	// that finds no file (the scripts load only audio that way).
	public static class Resources
	{
		static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();
		static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".psd", ".tga" };
		static readonly string[] audioExtensions = { ".wav", ".mp3", ".ogg", ".aif" };

		public static string root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path, Type type)
		{
			if (loaded.TryGetValue((path, type), out Object cached) && cached) return cached;
			string file = FindFile(path);
			string ext = file == null ? "" : Path.GetExtension(file).ToLowerInvariant();
			string name = Path.GetFileName(path);
			bool image = Array.IndexOf(imageExtensions, ext) >= 0, audio = Array.IndexOf(audioExtensions, ext) >= 0;
			Object result = null;
			if (type == typeof(Sprite)) result = new Sprite(name, new Texture2D(1, 1) { name = name });
			else if (type == typeof(Texture2D) || type == typeof(Texture) || (type == typeof(Object) && image)) result = new Texture2D(1, 1) { name = name };
			else if (type == typeof(AudioClip) || (type == typeof(Object) && (audio || file == null))) result = new AudioClip(name, 0f);
			else if (file != null && !image && !audio && type.IsAssignableFrom(typeof(TextAsset))) result = new TextAsset(File.ReadAllText(file)) { name = name };
			if (result != null) loaded[(path, type)] = result;
			return result;
		}

		static string FindFile(string path)
		{
			string full = Path.Combine(root, path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			if (File.Exists(full + ".txt")) return full + ".txt";
			if (File.Exists(full)) return full;
			foreach (string f in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
				if (!f.EndsWith(".meta")) return f;
			return null;
		}

		internal static void ClearCache() => loaded.Clear();
	}

	// Nothing is drawn: DrawTexture calls of the current frame are recorded with the colour they were given.
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static int depth { get; set; }
		public static readonly List<(Rect position, Texture image, Color color)> drawn = new List<(Rect, Texture, Color)>();

		public static void DrawTexture(Rect position, Texture image) => drawn.Add((position, image, color));
		internal static void BeginFrame() => drawn.Clear();
	}

	// No network in this stand-in: a request is done on the next frame with the error "offline" and no content.
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly int frame;

		public WWW(string url)
		{
			this.url = url;
			frame = Time.frameCount;
		}

		public string url { get; }
		public bool isDone => Time.frameCount > frame;
		public override bool keepWaiting => !isDone;
		public string error => isDone ? "offline" : null;
		public string text => "";
		public Texture2D texture => null;
		public void Dispose() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public abstract class PropertyAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
	public class SpaceAttribute : PropertyAttribute
	{
		public readonly float height;
		public SpaceAttribute() { height = 8f; }
		public SpaceAttribute(float height) { this.height = height; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// Only one required type is held here, while Unity's RequireComponent can take up to
		/// three.
		/// </summary>
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class TextAreaAttribute : PropertyAttribute
	{
		public readonly int minLines, maxLines;
		public TextAreaAttribute() : this(3, 3) { }
		public TextAreaAttribute(int minLines, int maxLines) { this.minLines = minLines; this.maxLines = maxLines; }
	}
}
