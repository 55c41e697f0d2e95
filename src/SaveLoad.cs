/*
 * Persists the player's purchases, progress, hint count and mute choices to a binary file in
 * Unity's persistent data folder. Save copies the current values from Model, Sounds and Hints into
 * a fresh GameData and writes it. Load reads the file back into the shared static data field,
 * which other code such as Sounds.Load then reads. Load must run before anything reads data, and
 * data stays null until one of these calls assigns it.
 */
using System;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class SaveLoad {
	/// <summary>
	/// Appended straight to Application.persistentDataPath, so it needs its leading slash.
	/// </summary>
	public static string fileName = "/mindsweeper1.dat";

	public static bool Save() {
		try {
			BinaryFormatter bf = new BinaryFormatter();
			using FileStream file = File.Create (Application.persistentDataPath + fileName);
			data = new GameData ();
			data.haveLevelPack1 = Model.haveLevelPack1;
			data.haveLevelPack2 = Model.haveLevelPack2;
			data.haveRemoveAds = Model.haveRemoveAds;
			data.haveAllIn = Model.haveAllIn;
			data.memories = Model.memories;
			data.muteSound = Sounds.muteSfx;
			data.muteMusic = Sounds.muteMusic;
			data.lastCompleteLevel = Model.lastCompleteLevel;
			data.hints = Hints.hintsPoints;
			// Every written file carries firstRun as false.
			data.firstRun = false;
			bf.Serialize (file, data);
			file.Close ();
		}
		catch(Exception e) {
			Debug.Log (e.Message);
			return false;
		}
		return true;

	}
	public static GameData data;

	public static void Load(){
		try {
			// A missing file leaves data as it was, which is null on a first run.
			if (File.Exists (Application.persistentDataPath + fileName)) {
				BinaryFormatter bf = new BinaryFormatter ();
				// The binder accepts only the GameData type name and throws on anything else. The
				// empty catch below then leaves data unchanged.
				bf.Binder = new GameDataBinder ();
				using (FileStream file = File.Open (Application.persistentDataPath + fileName, FileMode.Open))
					data = (GameData)bf.Deserialize (file);
			}
		}
		catch (Exception) {
		}
	}

	sealed class GameDataBinder : SerializationBinder {
		public override Type BindToType(string assemblyName, string typeName) {
			if (typeName == typeof(GameData).FullName)
				return typeof(GameData);
			throw new SerializationException ("Unexpected type " + typeName);
		}
	}
}

[Serializable]
public class GameData {
	public bool haveLevelPack1;
	public bool haveLevelPack2;
	public bool haveRemoveAds;
	public bool haveAllIn;
	public bool firstRun;
	public bool muteSound;
	public bool muteMusic;
	public int lastCompleteLevel;
	public int hints = -1;
	public int[] memories = new int[36]; 
} 
