/*
 * Runs the level lifecycle. StartLevel splits a global level number into chapter and level. If
 * ChapterManager reports that the chapter must load first, the start waits for a ChapterInited
 * system event. LevelComplete saves progress and reports analytics. After the last level it goes
 * to the start screen; otherwise it shows a video-ad flash or returns to level select.
 */
using UnityEngine;
using UnityEngine.UI;

public class Game : MonoBehaviour {

	public bool busy;
	public static Game instance=null;
	public Canvas uiCanvas;
	public Camera levelCamera;
	int chapter = 1;	
	public int level = 1;
	public LevelUI levelUi;
	public Inventory inventory; 
	public bool startLevelAfterLoad;
	public int levelToStart = -1;
	public static bool showAdAfterLevel = false;

	public void Init()
	{
		instance = this;
		gameObject.SetActive (true);
		uiCanvas.gameObject.SetActive (false);
		levelUi.Init ();
		inventory.Init ();
		EventManager.OnSystemEvent += HandleSystemEvent;
	}

	void HandleSystemEvent (EventManager.SystemEventType type, object data)
	{
		if (type == EventManager.SystemEventType.ChapterInited && startLevelAfterLoad)
			DoLevelStart ();
		else if (type == EventManager.SystemEventType.FlashIn)
			FlashInComplete((Flash.FlashType)data);
	}

	public void GotoLevel(int chapterId, int levelId)
	{
		if (busy) return;
		uiCanvas.gameObject.SetActive (true);
		chapter = chapterId;
		level = levelId;
	}

	internal void GoToNextChapter ()
	{
		// Chapters wrap from 4 back to 1.
		chapter = chapter >= 4 ? 1 : chapter+=1;
		GotoLevel (chapter, 1);
	}

	public void LevelComplete()
	{
		Sounds.instance.Play ("LevelTransition", 0.5f, false, false);
		WindowManager.instance.CloseWindow (true);

		// save game
		if (Model.LevelComplete ((chapter-1) * 3 + level))
			SaveLoad.Save ();

		// track custom event google analytics
		int levelId = (chapter-1) * 3 + level;
		// Levels are numbered three per chapter: chapter 2, level 1 gives (2-1)*3+1 = 4. The same
		// number selects the save entry and is compared with Model.NUMBER_OF_LEVELS.
		AnalyticsManager.TrackCustomEvent (AnalyticsManager.LEVEL_COMPLETE + levelId);

		// check if last level
		if (levelId == Model.NUMBER_OF_LEVELS) {
			Main.instance.GotoStartscreen ();
			Main.instance.OpenWindow (WindowManager.WindowType.MORE, false);
		} else if (!Model.haveRemoveAds)
			ShowVideoAd ();
		else
			ContinueAfterLevel ();
	}

	void ShowVideoAd()
	{
		// The ad is shown only after this flash finishes covering the screen, when FlashIn reaches
		// HandleSystemEvent and then FlashInComplete.
		Flash.instance.StartFlash (Flash.FlashType.VideoAd, 0f);
	}

	void FlashInComplete(Flash.FlashType type)
	{
		if (type == Flash.FlashType.VideoAd)
			Ads.ShowVideoAd (false);
	}

	internal void AdComplete (bool success, bool isRewarded=false)
	{
		// A rewarded video only grants hint points and refreshes an open hints window. Only a
		// non-rewarded ad continues to level select.
		if (isRewarded)
		{
			Hints.AddHintPoints (Config.hintPointsPerRewardedVideo);
			if (HintsWindow.instance != null)
				HintsWindow.instance.UpdateControls ();
		}
		else
			ContinueAfterLevel ();
	}

	void ContinueAfterLevel ()
	{
		Main.instance.GotoLevelSelect (true, false, true);	
	}

	internal void StartLevel (int levelId)
	{
		uiCanvas.gameObject.SetActive (true);
		LevelUI.instance.Hide (true);
		chapter = ChapterManager.GetChapterFromLevel (levelId);
		level = levelId - (chapter - 1) * 3;

		if (ChapterManager.instance.StartLevel (chapter, level, true))
			startLevelAfterLoad = true;
		else
			DoLevelStart ();

		//track google analytics event
		AnalyticsManager.TrackCustomEvent (AnalyticsManager.LEVEL_START+levelId);
	}

	void DoLevelStart()
	{
		// If the chapter is not loaded yet, startLevelAfterLoad stays set, so a later
		// ChapterInited event tries again.
		if (ChapterManager.chapters [chapter - 1] == null)
			return;
		startLevelAfterLoad = false;
		Main.instance.location = Main.Location.GAME;
		ChapterManager.chapters [chapter - 1].StartLevel (level);
	}
}
