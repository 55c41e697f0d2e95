/*
 * The start: builds the main scene, registers the chapter scenes and runs the frame loop, reading
 * typed lines from stdin as the device's input:
 *   tap NAME      tap the active object called NAME (its button, or OnMouseDown/OnMouseUp)
 *   key NAME      press a key (a KeyCode name, e.g. Escape) for one frame
 *   wait SECONDS  run the frame loop for that much game time
 *   show          print the screen (the active objects with their texts)
 *   quit          stop reading
 * Empty lines and lines starting with # are skipped. At the end of input the screen is printed once.
 * SAVE_DIR, when set, is the folder the save file goes to.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string saveDir = Environment.GetEnvironmentVariable("SAVE_DIR");
		if (!string.IsNullOrEmpty(saveDir))
		{
			Directory.CreateDirectory(saveDir);
			Application.persistentDataPath = saveDir;
		}

		MainScene.RegisterChapters();
		MainScene.Build();
		MainScene.Start();

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			string[] parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			string arg = parts.Length > 1 ? parts[1].Trim() : "";
			if (parts[0] == "quit")
				break;
			switch (parts[0])
			{
				case "tap":
					GameObject go = Host.FindActive(arg);
					if (go == null)
						Console.WriteLine("no active object called " + arg);
					else if (!Host.Tap(go))
						Console.WriteLine("nothing to tap on " + arg);
					break;
				case "key":
					if (Enum.TryParse(arg, true, out KeyCode key))
					{
						Input.PressKey(key);
						Host.Step();
					}
					else
						Console.WriteLine("no key called " + arg);
					break;
				case "wait":
					if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
						Host.Run(seconds);
					else
						Console.WriteLine("wait needs seconds, not " + arg);
					break;
				case "show":
					Console.WriteLine(Host.Dump());
					break;
				default:
					Console.WriteLine("unknown command: " + parts[0]);
					break;
			}
		}

		Console.WriteLine(Host.Dump());
		return 0;
	}
}
