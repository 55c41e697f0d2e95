/*
 * Controls one chapter scene and its levels, which are addressed by a 1-based level number through
 * levels[level - 1]. InitChapter disables every level, sets up the camera, subscribes to system
 * events and announces the chapter with ChapterInited. StartLevel then initialises the chosen
 * level and shows the level UI after a short delay. Opening the level select or main menu pauses
 * the active level and switches to ambience audio, and a BackToGame flash resumes it, moving
 * transition objects to their target state on pause and back on resume.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.AI;

//This class works as a Chapter Controler
//all levels within the scene are managed here
public class Chapter : MonoBehaviour
{
	/// <summary>
	/// Records an object's active state before forcing it to targetState, so Load can restore it;
	/// Load does nothing until Save has run once.
	/// </summary>
	[Serializable]
	public class ObjectState
	{
		public GameObject gameObject;
		public bool targetState;
		bool state;
		bool saved = false;

		public void SetData(GameObject obj, bool target)
		{
			gameObject = obj;
			targetState = target;
		}

		public void Save()
		{
			state = gameObject.activeSelf;
			gameObject.SetActive(targetState);
			saved = true;
		}

		public void Load()
		{
			if (!saved)
			{
				return;
			}

			gameObject.SetActive(state);
		}
	}

	public Level[] levels;
	public GameObject content;
	public GameObject player;
	public GameCamera gameCamera;
	public static Chapter instance;
	public static Chapter playChapter;
	public int id;
	public int level;
	public int levelOnFocus;
	public float musicVolume = 0.4f;
	public float ambineceMusicVolume = 0.075f;
	public float ambineceEffectsVolume = 0.075f;
	public bool active;

	public string[] ambientSounds;
	public string ambienceMusic;

	public ObjectState[] tansitionObjects;

	private BaseEventData floorData = null;

	void Start()
	{
		InitChapter();
	}

	public virtual void InitChapter()
	{
		instance = this;
		for (int i = 0; i < levels.Length; i++)
		{
			levels[i].Disable();
		}
		gameCamera.Init(gameCamera.gameObject.GetComponent<Camera>());
		EventManager.OnSystemEvent += HandleSystemEvent;
		EventManager.FireSystemEvent(EventManager.SystemEventType.ChapterInited, this);
	}

	//called when scene is Loaded
	//deactivate/activate
	public virtual void ActivateChapter(bool flag = true)
	{
		if (flag)
		{
			instance = this;
		}
		content.SetActive(flag);
	}

	//called with BackButton
	//Pause the current chapter, and it's current play when you press back button
	public void PauseChapter()
	{
		// Level 0 means no level has been started, and the level - 1 index below would be out of
		// range.
		if (level == 0)
		{
			return;
		}
		if (levels != null && levels.Length != 0 && levels[level - 1] != null)
		{
			levels[level - 1].Activate(false);
			levels[level - 1].Zoom(false);

			Sounds.instance.PlayAmbienceEffects(ambientSounds, ambineceEffectsVolume);
			Sounds.instance.PlayAmbienceMusic(ambienceMusic, ambineceMusicVolume);
		}
		// The active flag keeps a second pause from calling Save again, which would overwrite the
		// stored states with the target ones.
		if (active)
		{
			active = false;
			HandleObjectState(false);
		}
	}

	//called when back to chapter
	//show your current active level
	public void UnPauseChapter()
	{
		if (level == 0)
		{
			return;
		}
		if (levels != null && levels[level - 1] != null)
		{
			levels[level - 1].Activate(true);
			levels[level - 1].Zoom(true);
		}
		if (!active)
		{
			Invoke("ShowUI", 0.2f);
			active = true;
		}
		HandleObjectState(true);
	}

	void HandleObjectState(bool flag)
	{
		if (tansitionObjects == null)
		{
			return;
		}
		foreach (ObjectState obj in tansitionObjects)
		{
			if (flag)
			{
				obj.Load();
			}
			else
			{
				obj.Save();
			}
		}
	}

	void HandleSystemEvent(EventManager.SystemEventType type, object data)
	{
		switch (type)
		{
			case EventManager.SystemEventType.OpenLevelSelect:
				if (active)
				{
					PauseChapter();
				}
				break;
			case EventManager.SystemEventType.OpenMainMenu:
				if (active)
				{
					PauseChapter();
				}
				break;
			case EventManager.SystemEventType.FlashIn:
				// Flash fires FlashIn with its Flash.FlashType as the data, so this cast matches
				// what it sends.
				if ((Flash.FlashType)data == Flash.FlashType.BackToGame)
				{
					UnPauseChapter();
				}
				break;
		}
	}

	//place to init variables
	public virtual void FocusOnLevel(int levelId = -1)
	{
		// Maps a global level number to a position inside this chapter; for chapter id 2 and
		// levelId 5 this gives 5 - 1 - 3 = 1.
		levelOnFocus = GetLevelOrder(levelId - 1);
	}

	//Put your start level code here
	public virtual void StartLevel(int levelId)
	{
		level = levelId;
		levelOnFocus = levelId - 1;
		//Activate Level ID
		levels[level - 1].Init();
		active = true;
		playChapter = this;

		// Overlay 1 is chosen only for chapter 1, level 3; every other level gets overlay 0.
		LevelUI.instance.SetOverlay(id == 1 && level == 3 ? 1 : 0);
		LevelUI.instance.Clear();
		Inventory.instance.Clear();

		Gestures.Enable(true);

		// The UI appears 0.2 seconds later through ShowUI, which hides it again for chapter 5,
		// level 2.
		Invoke("ShowUI", 0.2f);
	}

	private void ShowUI()
	{
		LevelUI.instance.Show(true);
		if (id == 5 && level == 2)
		{
			LevelUI.instance.Hide(true);
		}
	}

	internal void BuildNavigation()
	{
		NavMesh.RemoveAllNavMeshData();
		levels[level - 1].EnableFloor(true);
		GameObject[] floors = levels[level - 1].floor;

		foreach (GameObject obj in floors)
		{
			NavMeshSurface surface = obj.GetComponent<NavMeshSurface>();

			if (surface != null)
			{
				MeshRenderer[] renderers = obj.GetComponentsInChildren<MeshRenderer>();

				// Renderers are enabled only for the bake and disabled right after, leaving the
				// floors invisible.
				foreach (MeshRenderer r in renderers)
				{
					r.enabled = true;
				}
				
				surface.BuildNavMesh();
				
				foreach (MeshRenderer r in renderers)
				{
					r.enabled = false;
				}
			}
		}
	}

	internal int GetLevelOrder(int levelId)
	{
		// The offset is three levels per chapter, so level 7 in chapter 3 becomes 7 - 6 = 1.
		return levelId - ((id - 1) * 3);
	}

	public Transform GetLevelPosition(int levelId)
	{
		int levelIndex = levelId - ((id - 1) * 3);
		// Only positions 1 to 3 map to a level; any other number, such as a level from another
		// chapter, returns null.
		if (levelIndex < 4 && levelIndex > 0)
		{
			return levels[levelIndex - 1].levelLocation;
		}
		return null;
	}

	public void FloorDown(BaseEventData data)
	{
		floorData = data;
	}

	public void FloorClicked(BaseEventData data)
	{
		if (levels == null || levels[level - 1] == null)
		{
			return;
		}
		// The stored pointer-down data takes priority over the click's own data, and it is cleared
		// so the next click starts fresh.
		levels[level - 1].FloorClicked(floorData == null ? data : floorData);
		floorData = null;
	}

	public void OnDestroy()
	{
		EventManager.OnSystemEvent -= HandleSystemEvent;
	}
}
