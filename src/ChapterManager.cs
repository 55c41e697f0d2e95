/*
 * Loads chapter scenes additively and coordinates them with Flash transitions through EventManager
 * system events. LoadChapter starts an async load, and when the new chapter fires ChapterInited it
 * is stored and switched in, directly on the first load or after a LoadChapter flash later. Flash
 * completion events then switch the active chapter, unload scenes no longer needed, or, for a
 * Reload flash, unload and reload the current chapter scene. chapters and scenes are static arrays
 * indexed by chapter id minus 1, and -1 marks no chapter.
 */
using System;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.AI;

public class ChapterManager : MonoBehaviour
{

	public static ChapterManager instance = null;

	public enum FlashType
	{
		LoadChapter,
		StartLevel,
		BackToGame,
		Reload,
		GameToLevelSelect
	}

	public int numChapters = 5;
	public static Chapter[] chapters;
	public static Scene[] scenes;
	public int playChapter = -1;
	public int playLevel = -1;
	public int currentChapter = -1;
	public int oldChapter = -1;

	private FlashType flashType;
	private bool loading;
	private bool fading = false;
	private bool initialChpaterLoaded = false;

	public static bool inited = false;
	public Texture2D fadeOutTexture;

	private LoadSceneMode loadMode;
	private float loadingFade;
	private bool fadeDirection = true;
	private float fadeInSpeed = 0.2f;
	private float fadeOutSpeed = 1.0f;

	private int drawDepth = -1000;

	public Flash flash;
	private bool autoScroll;

	public void Init()
	{
		instance = this;
		// The event handlers ignore everything until inited is set here, after both arrays are
		// allocated.
		chapters = new Chapter[numChapters];
		scenes = new Scene[numChapters];
		SceneManager.sceneLoaded += ChapterLoaded;
		EventManager.OnSystemEvent += HandleSystemEvent;
		inited = true;
	}

	public void UnloadChapters(bool skipPlayChapter = true)
	{
		if (currentChapter == -1)
		{
			return;
		}

		DeactivateAll();
		for (int i = 0; i < SceneManager.sceneCount; i++)
		{
			Scene scene = SceneManager.GetSceneAt(i);
			// Keeps the Main scene, the current chapter and, when skipPlayChapter is true, the
			// chapter being played; the && order reads scenes[playChapter - 1] only when
			// playChapter is set.
			if (scene.name == "Main" ||
				scene == scenes[currentChapter - 1] ||
				(playChapter != -1 && scene == scenes[playChapter - 1] && skipPlayChapter))
			{
				continue;
			}
			SceneManager.UnloadSceneAsync(scene);
		}
	}

	public static void UnloadTestScenes()
	{
		for (int i = 0; i < SceneManager.sceneCount; i++)
		{
			Scene scene = SceneManager.GetSceneAt(i);
			if (scene.name == "Main")
			{
				continue;
			}
			SceneManager.UnloadSceneAsync(scene);
		}
	}

	void DeactivateAll(bool skipCurrentChapter = true)
	{
		for (int i = 0; i < chapters.Length; i++)
		{
			if (skipCurrentChapter && currentChapter - 1 == i)
			{
				continue;
			}
			ActivateChapter(i + 1, false);
		}
	}

	internal void GameToLevelSelect(bool auto = false)
	{
		autoScroll = auto;
		flash.StartFlash(Flash.FlashType.GameToLevelSelect, 0f);
	}

	void ActivateChapter(int chapterId, bool flag = true)
	{
		// Skips -1 and any id whose chapter has not reported ChapterInited yet.
		if (chapterId != -1 && chapters != null && chapters[chapterId - 1] != null)
		{
			chapters[chapterId - 1].ActivateChapter(flag);
		}
	}

	internal bool StartLevel(int chapter, int level, bool showFlash = true)
	{
		// showTransitionVideo is always true, so a shown flash is a Reload and the method returns
		// true.
		bool showTransitionVideo = true;
		playChapter = chapter;
		playLevel = level;
		if (showFlash)
		{
			flash.StartFlash(showTransitionVideo ? Flash.FlashType.Reload : Flash.FlashType.StartLevel);
		}

		return showTransitionVideo;
	}

	void HandleSystemEvent(EventManager.SystemEventType type, object data)
	{
		if (!inited)
		{
			return;
		}
		if (type == EventManager.SystemEventType.ChapterInited)
		{
			loading = false;
			Chapter chapter = data as Chapter;
			chapters[chapter.id - 1] = chapter;
			// After a Reload the new chapter is switched in and the flash fades out at once;
			// otherwise a later load flashes first, while the very first chapter switches in
			// without one.
			if (flashType != FlashType.Reload)
			{
				if (initialChpaterLoaded)
				{
					flash.StartFlash(Flash.FlashType.LoadChapter);
				}
				else
				{
					SwitchActiveChapters();
				}
			}
			else
			{
				flashType = FlashType.LoadChapter;
				SwitchActiveChapters();
				flash.FlashOut();
			}
			if (!initialChpaterLoaded)
			{
				// Only the first chapter to initialise starts Main's initial level.
				Main.instance.StartInitialLevel();
			}
			initialChpaterLoaded = true;
		}
		else if (type == EventManager.SystemEventType.BackToGame)
		{
			if (playChapter != -1)
			{
				currentChapter = playChapter;
			}
		}
		else if (type == EventManager.SystemEventType.OpenMainMenu)
		{
			if (playChapter == -1)
			{
				return;
			}
			playChapter = -1;
			flash.StartFlash(Flash.FlashType.Reload);
		}
		else if (type == EventManager.SystemEventType.FlashIn)
		{
			FlashInComplete((Flash.FlashType)data);
		}
		else if (type == EventManager.SystemEventType.FlashOut)
		{
			FlashOutComplete((Flash.FlashType)data);
		}
	}

	public void LoadChapter(int chapterId, bool instant = false)
	{
		if (loading)
		{
			return;
		}
		oldChapter = currentChapter;
		currentChapter = chapterId;

		// Returning to the played chapter from another one needs no load, because its scene is
		// still present; a LoadChapter flash switches to it.
		if (playChapter != -1 && playChapter == chapterId && oldChapter != currentChapter)
		{
			flash.StartFlash(Flash.FlashType.LoadChapter);
			return;
		}

		loadMode = LoadSceneMode.Additive;
		loading = true;
		// The chapter id is used as the build index, so chapter N must be scene N in the build
		// settings.
		SceneManager.LoadSceneAsync(currentChapter, loadMode);
	}

	void ChapterLoaded(Scene scene, LoadSceneMode loadMode)
	{
		if (!inited)
		{
			return;
		}
		EventManager.FireSystemEvent(EventManager.SystemEventType.ChapterLoaded, currentChapter);
		// Any scene loaded after Init is recorded as the current chapter's scene.
		scenes[currentChapter - 1] = scene;
	}

	void SwitchActiveChapters()
	{
		ActivateChapter(oldChapter, false);
		ActivateChapter(currentChapter);
		// Errors from SetActiveScene are swallowed so ChapterSwitched still fires.
		try
		{
			SceneManager.SetActiveScene(scenes[currentChapter - 1]);
		}
		catch (Exception)
		{

		}
		EventManager.FireSystemEvent(EventManager.SystemEventType.ChapterSwitched, chapters[currentChapter - 1]);
	}

	void FlashInComplete(Flash.FlashType type)
	{
		if (type == Flash.FlashType.Intro)
		{
			return;
		}
		if (type == Flash.FlashType.Reload)
		{
			// flashType stays Reload until the reloaded chapter's ChapterInited, which then fades
			// the flash out.
			flashType = FlashType.Reload;
			SceneManager.UnloadSceneAsync(scenes[currentChapter - 1]);
			LoadChapter(currentChapter);
		}
		else
		{
			if (type == Flash.FlashType.GameToLevelSelect)
			{
				Main.instance.DoTransferToLevelSelect(autoScroll);
			}
			else
			{
				SwitchActiveChapters();
				UnloadChapters();
			}
			flash.FlashOut(0.2f);
		}
	}

	void FlashOutComplete(Flash.FlashType type)
	{
		if (type == Flash.FlashType.Intro)
		{
			return;
		}
		UnloadChapters();
	}

	public static int GetChapterFromLevel(int level = 1)
	{
		// Rounds up at three levels per chapter: level 4 gives ceil(1.33) = 2, and level 3 gives
		// 1.
		return (int)Math.Ceiling(level / 3d);
	}

}
