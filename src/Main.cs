/*
 * Brings up every subsystem when the scene starts, picks the chapter and level to open, and then
 * moves the player between start screen, level select, game and windows. Start stores the
 * singleton and runs Init, which initialises subsystems in a fixed order and ends by loading the
 * chosen chapter. The location field records the active screen, so the back key can act on it.
 * System events from EventManager turn on the game object once a chapter has loaded, and open the
 * start screen on the first chapter switch only.
 */
using UnityEngine;
using UnityEngine.UI;

public class Main : MonoBehaviour {

	public enum Location { LEVEL_SELECT, WINDOW, GAME, NONE };

	/// <summary>
	/// Set to true at the start of Init, before any subsystem is initialised.
	/// </summary>
	public static bool inited;

	public static Main instance = null;

	public Location location;

	// GLOBALS -------------------------------------
	public static bool isRelease = false;

	public static bool debug = false;

	public static bool showIntro = false;

	public static bool oneTapLevelFinish = false;

	int startChapter = 1;
	public int startLevel = 1;

	// DECLARATIONS --------------------------------

	public Settings settings;

	public Model model;

	public Gestures gestures;

	public Game game;

	public Promo promo;

	public Payments payments;

	public Sounds sounds;

	public ChapterManager chapterManager;

	public WindowManager windows;

	public MainMenu mainMenu;

	public QualityManager qualityManager;

	public LevelSelect levelSelect;

	public Flash flash;

	/// <summary>
	/// Read by the first ChapterSwitched event and then cleared, so later chapter switches never
	/// open the start screen on their own.
	/// </summary>
	bool showStartScreen = true;

	// FUNCTIONS -----------------------------------

	void Start() {
		instance = this;
		Init ();
	}

	void Init () {

		Application.targetFrameRate = 60;
		inited = true;
		location = Location.NONE;

		EventManager.OnSystemEvent += HandleSystemEvent;

		settings.Init ();
		ScaleManager.Init ();

		AnalyticsManager.Init ();

		SaveLoad.Load ();
		Language.Init ();
		Config.Init ();
		Model.Init ();
		Ads.Init ();
		Hints.Init ();

		if (!isRelease)
		{
			ChapterManager.UnloadTestScenes ();
		}

		sounds.Init ();
		qualityManager.Init ();

		gestures.Init ();
		flash.Init ();
		chapterManager.Init ();
		mainMenu.Init ();
		windows.Init ();

		promo.Init ();

		levelSelect.Init ();

		game.Init ();

		payments = new Payments ();

		showIntro = Model.firstRun;

		// A startLevel of 0 means "choose for me". On a first run it becomes 14; otherwise the
		// start screen is shown and the saved level is kept.
		if (startLevel == 0)
		{
			if (showIntro)
			{
				startLevel = 14;
			}
			else
				showStartScreen = true;
		}
		
		// A non-zero startLevel overrides the saved current level. With startLevel 0 and a saved
		// level of 0, the chapter below falls back to 1.
		if (startLevel != 0)
		{
			Model.currentLevel = startLevel;
		}
		
		startChapter = Model.currentLevel > 0 ? ChapterManager.GetChapterFromLevel (Model.currentLevel) : 1;
		
		// The intro always forces chapter 5, level 14, whatever was chosen above.
		if (showIntro)
		{
			startChapter = 5;
			startLevel = 14;
		}
		
		chapterManager.LoadChapter (startChapter);
	}

	void Update () {
		// Unity also reports the Android back key as Escape.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			HandleBackButton ();
		}

		if (Input.GetKeyDown(KeyCode.Space))
		{
			LevelUI.instance.ShowTestHint ();
		}
	}

	/// <summary>
	/// NONE is the start screen, so back there asks to exit.
	/// </summary>
	void HandleBackButton () {
		if (location == Location.LEVEL_SELECT) {
			levelSelect.GoBack ();
		} else if (location == Location.GAME) {
			LevelUI.instance.OptionsClicked();
		} else if (location == Location.WINDOW) {
			WindowManager.instance.GoBack ();
		} else if (location == Location.NONE) {
			WindowManager.instance.ShowWindow (WindowManager.WindowType.EXIT, false);
		}
		
	}

	void HandleSystemEvent (EventManager.SystemEventType type, object data)
	{
		if (type == EventManager.SystemEventType.ChapterLoaded)
		{
			game.gameObject.SetActive (true);
		} 
		
		else if (type == EventManager.SystemEventType.ChapterSwitched)
		{
			if (showStartScreen)
			{
				GotoStartscreen ();
			}
			
			showStartScreen = false;
		}
	}

	internal void IntroComplete ()
	{
		showIntro = false;
		// Cleared before chapter 1 is loaded, so the intro's chapter is not replayed.
		ChapterManager.instance.playChapter = -1;


		chapterManager.LoadChapter (1);

		GotoStartscreen ();

		LevelUI.instance.ShowSkipButton (false);
	}

	public void GotoStartscreen()
	{
		if (mainMenu.shown)
			return;

		// The flag says whether the player came from another screen. It must be read before
		// location is reset below.
		EventManager.FireSystemEvent (EventManager.SystemEventType.OpenMainMenu, location != Location.NONE);

		location = Location.NONE;
	}

	internal void BackToGame ()
	{
		location = Location.GAME;

		flash.StartFlash (Flash.FlashType.BackToGame);

		EventManager.FireSystemEvent (EventManager.SystemEventType.BackToGame);
	}

	public void GotoLevelSelect(bool fromGame = false, bool canGoBack = true, bool autoScroll = false)
	{
		// Going back to the game is allowed only when both flags are true.
		LevelSelect.fromGame = fromGame && canGoBack;

		location = Location.LEVEL_SELECT;

		if (!fromGame)
			DoTransferToLevelSelect (autoScroll);
		else
			ChapterManager.instance.GameToLevelSelect (autoScroll);	
	}

	public void DoTransferToLevelSelect (bool autoNext = false)
	{
		mainMenu.Hide ();
		levelSelect.Show (0, autoNext);
		EventManager.FireSystemEvent (EventManager.SystemEventType.OpenLevelSelect, false);
	}

	public void GotoGame(int chapter, int level = 1)
	{
		game.GotoLevel (chapter, level);
	}

	public void StartInitialLevel ()
	{
		if (startLevel > 0)
		{
			// Level 14 starts at once; any other level waits half a second. Invoke finds
			// DoInitialLevelStart by its name.
			float delay = (startLevel == 14) ? 0 : 0.5f;
			Invoke ("DoInitialLevelStart", delay);
		}
	}

	void DoInitialLevelStart ()
	{
		mainMenu.Hide (true);
		StartLevel (startLevel);
	}

	public void StartLevel(int level = 1)
	{
		levelSelect.Hide ();
		game.StartLevel (level);

		// The quality check is skipped for level 14.
		if (level != 14)
		{
			qualityManager.CheckAndUpdate ();
		}
	}

	internal void OpenWindow (WindowManager.WindowType type, bool fromGame = false)
	{
		windows.ShowWindow (type, fromGame);
	}

	public void PromoReady()
	{
		windows.moreGames.BuildList (promo.games);

		if (OutNow.instance != null)
			OutNow.instance.StartSlideShow ();

		if (PromoPopup.instance != null)
			PromoPopup.instance.UpdatePromo ();

		ShowPromoPopup ();
	}

	public void ShowPromoPopup ()
	{
		// The popup opens only on the start screen when no flag blocks it. Any blocked call also
		// clears firstRun, so a later call can show it.
		if (location != Location.NONE || Model.haveRemoveAds || Model.firstRun || Model.adClicked)
		{
			Model.firstRun = false;
			return;
		}

		windows.promoPopupWindow.UpdatePromo ();
		OpenWindow (WindowManager.WindowType.PROMOPOPUP);
	}

	internal void RateUs ()
	{
		Application.OpenURL (Config.RATE_ME_URL);
		Sounds.instance.Play ("UIClick");
	}

	internal void ExitApp ()
	{
		Application.Quit();
	}
}
