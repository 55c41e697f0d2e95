// The front end from the program's start: start screen, level select, windows, shop, hints, back key.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test drives the game through taps, the back key and waits, then checks where Main says the
/// player is, which window WindowManager has open, the Model flags and which named objects are
/// active.
/// </summary>
public class FrontEndTests : GameTest {
	/// <summary>
	/// Host.FindActive can return null, as Shows relies on, so Txt on a name that is not showing
	/// throws a null reference instead of returning empty text.
	/// </summary>
	static string Txt(string name) => Host.FindActive(name).GetComponent<Text>().text;
	static bool Shows(string name) => Host.FindActive(name) != null;
	/// <summary>
	/// Reports NONE whenever no window is open, so a currentWindowType left over from a closed
	/// window is never counted.
	/// </summary>
	static WindowManager.WindowType Window => WindowManager.instance.isOpen ? WindowManager.instance.currentWindowType : WindowManager.WindowType.NONE;
	static Main.Location Where => Main.instance.location;

	/// <summary>
	/// The one-second wait lets the window or screen that Escape opens finish arriving before the
	/// next tap.
	/// </summary>
	static void Back() {
		Input.PressKey(KeyCode.Escape);
		Wait(1);
	}

	/// <summary>A saved game at the start screen, the promo popup a later start opens put away.</summary>
	static void AtStartScreen(int lastCompleteLevel = 0) {
		// Start(4) puts the saved game after level 4, which LaterStartResumesAtTheSavedLevel shows
		// as chapter 2 with level 5 offered.
		Start(lastCompleteLevel);
		Tap("promoPopupBack");
		Wait(1);
	}

	/// <summary>Level 1 played from the start screen; add puts in what its scene holds (the level start reloads it).</summary>
	static Level InGame(System.Action<Level> add = null) {
		AtStartScreen();
		// Registered before the first play tap, so the level 1 that this start loads is built with
		// add's objects already in it.
		if (add != null)
			UnityEngine.SceneManagement.SceneManager.RegisterBuilder(1, () => add(MainScene.BuildChapter(1).levels[0]));
		// The first play tap goes from the start screen to level select, and the second plays the
		// level it shows, which is level 1 for a fresh save.
		Tap("playButton");
		Wait(2);
		Tap("playButton");
		Wait(3);
		Assert.Equal(1, Level.instance.id);
		return Level.instance;
	}

	/// <summary>A hotspot of the level: a collider the player taps.</summary>
	static T Hotspot<T>(string name, Level level) where T : Component {
		T c = Make<T>(name, level);
		c.gameObject.AddComponent<BoxCollider>();
		return c;
	}

	[Fact]
	public void BootStartsEverySubsystemAndShowsTheStartScreen() { // J01
		// Location NONE is the start screen; an empty Host.errors means the whole boot logged no
		// error.
		AtStartScreen();
		Assert.True(Main.inited);
		Assert.NotNull(Sounds.instance);
		Assert.NotNull(Payments.instance);
		Assert.NotNull(LevelSelect.instance);
		Assert.NotNull(WindowManager.instance);
		Assert.Equal(1, Chapter.instance.id);
		Assert.Equal(Main.Location.NONE, Where);
		Assert.True(Shows("playButton") && Shows("settingsButton") && Shows("creditsButton"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TextsComeFromTheLanguageFile() { // J02
		// The expected strings are the language file's texts, not the object names.
		AtStartScreen();
		Assert.Equal("PLAY", Txt("playButtonText"));
		Assert.Equal("CREDITS", Txt("creditsButtonText"));
		Tap("settingsButton");
		Assert.Equal("SETTINGS", Txt("header"));
		Assert.Equal("SOUND ON", Txt("soundButtonText"));
	}

	[Fact]
	public void FirstRunPlaysTheIntroThenShowsTheStartScreen() { // J25 J26 J146
		// Without the Start helper there is no saved progress, so the boot runs the intro first:
		// level 14 of chapter 5.
		MainScene.RegisterChapters();
		MainScene.Build();
		MainScene.Start();
		Wait(1);
		Assert.Equal(14, Level.instance.id);
		Assert.Equal(5, Chapter.instance.id);
		Wait(15);
		Assert.StartsWith(Language.GetText("intro1"), Txt("introText"));
		Tap("introButton");
		Wait(5);
		Tap("introSkipArea");
		// Skipping the intro brings the program back to chapter 1 and the start screen.
		Tap("skipButton");
		Wait(3);
		Assert.Equal(1, Chapter.instance.id);
		Assert.Equal(Main.Location.NONE, Where);
		Assert.True(Shows("playButton"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void LaterStartResumesAtTheSavedLevel() { // J25 J26
		// lastCompleteLevel 4 makes level 5 the next one, and it lies in chapter 2, so that
		// chapter is loaded at boot.
		AtStartScreen(4);
		Assert.Equal(2, Chapter.instance.id);
		Tap("playButton");
		Wait(2);
		Assert.StartsWith("5.", Txt("levelNameText"));
	}

	[Fact]
	public void StartScreenButtonsOpenTheirScreens() { // J03
		// Each window is tapped shut only after Wait(1), because WindowAnimatesInAndOut shows a
		// window stays busy for that second.
		AtStartScreen();
		Tap("settingsButton");
		Assert.Equal(WindowManager.WindowType.OPTIONS, Window);
		Wait(1);
		Tap("optionsBack");
		Wait(1);
		Tap("creditsButton");
		Assert.Equal(WindowManager.WindowType.CREDITS, Window);
		Wait(1);
		Tap("creditsBack");
		Wait(1);
		Tap("promoButton");
		Assert.Equal(WindowManager.WindowType.SHOP, Window);
		Wait(1);
		Tap("shopBack");
		Wait(1);
		Tap("playButton");
		Wait(2);
		Assert.Equal(Main.Location.LEVEL_SELECT, Where);
		Assert.False(Shows("settingsButton"));
		Assert.True(Shows("levelNameText"));
	}

	[Fact]
	public void SelectLevelFromTheGameAndBackToIt() { // J04
		// The level is inactive while level select covers it and active again once closeButton
		// returns to it.
		Level level = InGame();
		Assert.Equal(Main.Location.GAME, Where);
		Assert.True(level.active);
		Back();
		Tap("selectLevelButton");
		Wait(2);
		Assert.Equal(Main.Location.LEVEL_SELECT, Where);
		Assert.False(level.active);
		Tap("closeButton");
		Wait(2);
		Assert.Equal(Main.Location.GAME, Where);
		Assert.True(level.active);
		Assert.False(Shows("levelNameText"));
	}

	[Fact]
	public void LevelSelectBrowsesAndWrapsAcrossChapters() { // J05
		// Browsing back from level 1 wraps to level 13 in chapter 5, and browsing forward from
		// there wraps to chapter 1.
		AtStartScreen();
		Tap("playButton");
		Wait(2);
		Tap("previousLevelButton");
		Wait(3);
		Assert.Equal(5, Chapter.instance.id);
		Assert.StartsWith("13.", Txt("levelNameText"));
		Tap("nextLevelButton");
		Wait(3);
		Assert.Equal(1, Chapter.instance.id);
		Tap("nextLevelButton");
		Wait(2);
		Assert.StartsWith("2.", Txt("levelNameText"));
		Assert.Equal(Language.GetText("levelDescription2"), Txt("levelDescriptionText"));
	}

	[Fact]
	public void LevelSelectPlaysAnOpenLevelOrGoesBack() { // J06
		// With pack 2 owned and 10 levels done, level 11 is open and plays straight from level
		// select. The null mask checks that level select still works without it.
		Model.haveLevelPack2 = true;
		AtStartScreen(10);
		Main.instance.levelSelect.memoryCount.levelGlimpses.mask = null; // a row without its mask, as Init allows
		Tap("playButton");
		Wait(2);
		Tap("closeButton");
		Wait(2);
		Assert.Equal(Main.Location.NONE, Where);
		Assert.True(Shows("settingsButton"));
		Tap("playButton");
		Wait(2);
		Tap("playButton");
		Wait(3);
		Assert.Equal(Main.Location.GAME, Where);
		Assert.Equal(11, Level.instance.id);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void FinishedLevelOpensLevelSelectWhichMovesOn() { // J07
		// The exit, with canTeleport set, takes the place of the level's first interactable, so
		// tapping it finishes level 1 and sets lastCompleteLevel to 1.
		InGame(level => {
			ExitInteractable exit = Hotspot<ExitInteractable>("exit", level);
			exit.canTeleport = true;
			level.interactables[0] = exit;
		});
		Tap("exit");
		Wait(4);
		Assert.Equal(Main.Location.LEVEL_SELECT, Where);
		Assert.Equal(1, Model.lastCompleteLevel);
		// Level select first opens on the finished level, then moves on to the next one after a
		// few seconds.
		Wait(3);
		Assert.StartsWith("2.", Txt("levelNameText"));
		Tap("playButton");
		Wait(3);
		Main.oneTapLevelFinish = true; // the game's own quick finish: a floor tap ends the level
		Tap("floor2");
		Wait(7);
		Assert.StartsWith("3.", Txt("levelNameText"));
		Tap("playButton");
		Wait(3);
		Tap("floor3");
		Wait(7);
		Assert.StartsWith("4.", Txt("levelNameText"));
		// After the third finished level the rate-us window opens over level select a moment
		// later.
		Wait(1.5f);
		Assert.Equal(WindowManager.WindowType.RATEUS, Window);
	}

	[Fact]
	public void WindowOpensOverTheGameAndClosesBack() { // J08
		// In the game, Back opens options instead of the exit window and dims the level behind a
		// background at alpha 0.3.
		Level level = InGame();
		Back();
		Assert.Equal(Main.Location.WINDOW, Where);
		Assert.Equal(WindowManager.WindowType.OPTIONS, Window);
		Assert.False(level.active);
		Assert.Equal(0.3f, WindowManager.instance.background.color.a, 2);
		Tap("optionsBack");
		Wait(1);
		Assert.Equal(Main.Location.GAME, Where);
		Assert.Equal(WindowManager.WindowType.NONE, Window);
		Assert.True(level.active);
	}

	[Fact]
	public void WindowAnimatesInAndOut() { // J09
		// busy is true for the whole in and out animation, which lasts under a second.
		AtStartScreen();
		Tap("creditsButton");
		Assert.True(WindowManager.instance.busy);
		Wait(1);
		Assert.False(WindowManager.instance.busy);
		Assert.True(Shows("creditsBack"));
		Tap("creditsBack");
		Assert.True(WindowManager.instance.busy);
		Wait(1);
		Assert.False(WindowManager.instance.busy);
		Assert.False(Shows("creditsBack"));
	}

	[Fact]
	public void OptionsWindowLeadsToTheOtherScreens() { // J10
		// Each screen reached from options is closed back to the game, so Back opens options again
		// each time.
		InGame();
		Back();
		Tap("moreGamesButton");
		Wait(2);
		Assert.Equal(WindowManager.WindowType.MORE, Window);
		Tap("moreGamesBack");
		Wait(1);
		Back();
		Tap("howToPlayButton");
		Wait(2);
		Assert.Equal(WindowManager.WindowType.HELP, Window);
		Tap("helpBack");
		Wait(1);
		Back();
		Tap("shopButton");
		Wait(2);
		Assert.Equal(WindowManager.WindowType.SHOP, Window);
		Tap("shopBack");
		Wait(1);
		Assert.Equal(Main.Location.GAME, Where);
		Back();
		Tap("mainMenuButton");
		Wait(2);
		Assert.Equal(Main.Location.NONE, Where);
		Assert.Equal(WindowManager.WindowType.NONE, Window);
		Assert.True(Shows("settingsButton"));
	}

	[Fact]
	public void SoundAndMusicTogglesSurviveARestart() { // J11
		AtStartScreen();
		Tap("settingsButton");
		Wait(1);
		Tap("soundButton");
		Tap("musicButton");
		Assert.Equal("SOUND OFF", Txt("soundButtonText"));
		Assert.Equal("MUSIC OFF", Txt("musicButtonText"));
		Assert.True(Sounds.instance.musicSource.mute);
		Assert.True(Sounds.instance.ambienceEfx.mute);
		string save = Application.persistentDataPath;
		// persistentDataPath is set after the new instance is made, so the second boot reads the
		// settings the first one saved.
		new FrontEndTests(); // the program ends; a new start reads the same save
		Application.persistentDataPath = save;
		MainScene.RegisterChapters();
		MainScene.Build();
		MainScene.Start();
		// Music and ambience are muted straight after boot, before the settings window is opened.
		Wait(3);
		Assert.True(Sounds.instance.musicSource.mute);
		Assert.True(Sounds.instance.ambienceEfx.mute);
		Tap("promoPopupBack");
		Wait(1);
		Tap("settingsButton");
		Assert.Equal("SOUND OFF", Txt("soundButtonText"));
	}

	[Fact]
	public void BuyingAnswersUnpaid() { // J12
		AtStartScreen();
		Tap("shopButton");
		Wait(1);
		// The first shop item is bought: the popup says it is waiting, then after half a second
		// that it failed, and no pack flag is set.
		Host.Tap(Host.FindActive("buyButton0"));
		Assert.Equal("PLEASE WAIT", Txt("popupText"));
		Wait(0.5f);
		Assert.Equal("SOMETHING WENT WRONG", Txt("popupText"));
		Assert.False(Model.haveLevelPack1);
		Tap("popupButton");
		Assert.False(Shows("popup"));
		Tap("shopBack");
		Wait(1);
		Assert.Equal(WindowManager.WindowType.NONE, Window);
	}

	[Fact]
	public void RestoreIsHiddenAndReportsNothing() { // J13
		AtStartScreen();
		Tap("shopButton");
		Wait(1);
		Assert.False(Shows("restoreButton"));
		// The restore button is hidden, but calling DoRestore directly still grants nothing and
		// leaves the buy buttons in place.
		Payments.instance.DoRestore();
		Wait(0.5f);
		Assert.False(Model.haveLevelPack1 || Model.haveLevelPack2 || Model.haveRemoveAds || Model.haveAllIn);
		Assert.True(Shows("buyButton0"));
	}

	[Fact]
	public void LaterLevelsLockAndPacksLeadToTheShop() { // J27
		// With one level done, level 3 is locked, so play stays in level select. Three taps back
		// go 3, 2, 1 and then wrap to 13, which pack 2 locks, so its button reads SHOP.
		AtStartScreen(1);
		Tap("playButton");
		Wait(3);
		Tap("nextLevelButton");
		Wait(1);
		Assert.StartsWith("3.", Txt("levelNameText"));
		Tap("playButton");
		Wait(1);
		Assert.Equal(Main.Location.LEVEL_SELECT, Where);
		Tap("previousLevelButton");
		Tap("previousLevelButton");
		Tap("previousLevelButton");
		Wait(3);
		Assert.StartsWith("13.", Txt("levelNameText"));
		Assert.Equal("SHOP", Txt("playButtonText"));
		Tap("playButton");
		Wait(1);
		Assert.Equal(WindowManager.WindowType.SHOP, Window);
	}

	[Fact]
	public void PurchaseFlagsGateLevels() { // J28
		AtStartScreen(12);
		Tap("playButton");
		Wait(3);
		Tap("playButton");
		Wait(1);
		Tap("buyButton1");
		Wait(0.5f);
		Tap("popupButton");
		Tap("shopBack");
		Wait(1);
		Assert.False(Model.haveLevelPack2);
		Assert.Equal("SHOP", Txt("playButtonText"));
		// A completed purchase of SHOP_ITEM_2 sets haveLevelPack2, and the locked level's button
		// reads PLAY again at once, without reopening level select.
		Payments.instance.ProcessPurchase(new UnityEngine.Purchasing.PurchaseEventArgs(new UnityEngine.Purchasing.Product(
			new UnityEngine.Purchasing.ProductDefinition(Payments.SHOP_ITEM_2, UnityEngine.Purchasing.ProductType.NonConsumable))));
		Assert.True(Model.haveLevelPack2);
		Assert.Equal("PLAY", Txt("playButtonText"));
		Tap("playButton");
		Wait(3);
		Assert.Equal(13, Level.instance.id);
	}

	[Fact]
	public void HintsWindowShowsThePoints() { // J14
		// A new save holds 10 hint points. Outside a puzzle, skipping is not offered.
		InGame();
		Tap("helpButton");
		Wait(1);
		Assert.Equal(WindowManager.WindowType.HINTS, Window);
		Assert.Equal("HINTS LEFT: 10", Txt("hintCountText"));
		Assert.False(Shows("skipPuzzleButton"));
		Assert.True(Shows("watchAdButton"));
	}

	[Fact]
	public void ShowHintAndSkipPuzzleSpendPoints() { // J15
		Puzzle puzzle = null;
		// The opener opens the puzzle view. Skipping costs 5 points (10 to 5) and a hint costs 1
		// (5 to 4); each closes the hints window.
		Level level = InGame(l => {
			puzzle = Make<Puzzle>("puzzle", l);
			puzzle.camera = Make<Camera>("puzzleCamera", puzzle);
			puzzle.camera.enabled = false;
			l.views = new View[] { puzzle };
			Touchable opener = Hotspot<Touchable>("opener", l);
			opener.touchableType = Touchable.TouchableType.OpenView;
			l.components = new BaseComponent[] { opener };
		});
		Tap("opener");
		Wait(2);
		Assert.True(Shows("backButton"));
		Tap("helpButton");
		Wait(1);
		Tap("skipPuzzleButton");
		Wait(1);
		Assert.Equal(5, Hints.hintsPoints);
		Assert.Equal(WindowManager.WindowType.NONE, Window);
		Tap("helpButton");
		Wait(1);
		Tap("showHintButton");
		Wait(1);
		Assert.Equal(4, Hints.hintsPoints);
		Assert.Equal(WindowManager.WindowType.NONE, Window);
	}

	[Fact]
	public void VideoEarnsAPointWhenTooFewToSpend() { // J16
		// With 0 points a hint cannot be bought, so the lower holder moves to 185 and the disabler
		// covers the buttons. One ad earns 1 point and moves the holder back to 0.
		Hints.hintsPoints = 0;
		InGame();
		Tap("helpButton");
		Wait(1);
		Tap("showHintButton");
		Wait(1);
		Assert.Equal(185f, Host.FindActive("lowerHolder").transform.localPosition.y, 1);
		Assert.True(Shows("disabler"));
		Tap("watchAdButton");
		Wait(1);
		Assert.Equal(1, Hints.hintsPoints);
		Assert.Equal("HINTS LEFT: 1", Txt("hintCountText"));
		Assert.Equal(0f, Host.FindActive("lowerHolder").transform.localPosition.y, 1);
		Tap("buyHintsButton");
		Wait(2);
		Assert.Equal(WindowManager.WindowType.SHOP, Window);
	}

	[Fact]
	public void HelpPagesAndCredits() { // J17
		// The second help tab's button is relabelled CONTROLS, so the same button leads back to
		// the controls page.
		AtStartScreen();
		Tap("creditsButton");
		Wait(1);
		Assert.Equal("CREDITS", Txt("header"));
		Tap("creditsBack");
		Wait(1);
		Tap("settingsButton");
		Wait(1);
		Tap("howToPlayButton");
		Wait(2);
		Assert.True(Shows("controlsContent"));
		Assert.Equal("HOW TO PLAY", Txt("button1Text"));
		Assert.Equal("STORY", Txt("button2Text"));
		Tap("button2");
		Wait(2);
		Assert.True(Shows("storyContent"));
		Assert.False(Shows("controlsContent") || Shows("howToPlayContent"));
		Assert.Equal("CONTROLS", Txt("button2Text"));
	}

	[Fact]
	public void MemoriesGalleryShowsTheCollectedOnes() { // J18
		// Memories 0 and 10 are marked collected, so 2 of the 40 gallery items show their picture.
		Model.memories = new int[Model.maxMemories];
		Model.memories[0] = Model.memories[10] = 1;
		AtStartScreen();
		Tap("playButton");
		Wait(3);
		Tap("levelGlimpses");
		Wait(1);
		Assert.Equal(WindowManager.WindowType.GLIMPSES, Window);
		GameObject grid = WindowManager.instance.glimpseWindow.grid;
		Assert.Equal(40, grid.transform.childCount);
		Assert.Equal(2, grid.GetComponentsInChildren<GlimpseItem>().Count(g => g.glimpseItem.gameObject.activeSelf));
	}

	[Fact]
	public void MoreGamesListsThePromoConfig() { // J19
		// The promo items keep the configured order, and each item's play button opens its own
		// page.
		AtStartScreen();
		Tap("outNowButton");
		Wait(1);
		Assert.Equal(WindowManager.WindowType.MORE, Window);
		Assert.Equal("MORE GAMES", WindowManager.instance.moreGames.moreGamesHeader.text);
		Assert.Equal("ADVERTISEMENT", Txt("advertismentHeader"));
		PromoItem[] items = WindowManager.instance.moreGames.grid.GetComponentsInChildren<PromoItem>();
		Assert.Equal(new[] { "Puzzle Trip", "Quiet Rooms" }, items.Select(i => i.header.text));
		Host.Tap(items[1].playNow.gameObject);
		Assert.Contains("https://play.example/quiet-rooms", Application.openedUrls);
	}

	[Fact]
	public void PromoPopupOpensItsGame() { // J20
		// Start(1) opens the promo popup. After one scroll interval its second image shows, and
		// tapping the image sets adClicked and closes the window.
		Start(1);
		Assert.Equal(WindowManager.WindowType.PROMOPOPUP, Window);
		Wait(OutNow.SCROLL_INTERVAL + 0.5f);
		Assert.Same(Main.instance.promo.games[1].sprite, OutNow.instance.image2.texture);
		Tap("promoImage");
		Wait(1);
		Assert.Contains("https://play.example/puzzle-trip", Application.openedUrls);
		Assert.True(Model.adClicked);
		Assert.Equal(WindowManager.WindowType.NONE, Window);
	}

	[Fact]
	public void RateUsOpensTheStorePage() { // J21
		// Rating opens exactly one page, the store address from Config.
		AtStartScreen();
		Tap("settingsButton");
		Wait(1);
		Tap("rateButton");
		Assert.Equal(new[] { Config.RATE_ME_URL }, Application.openedUrls);
	}

	[Fact]
	public void ExitAsksThenQuitsOnYes() { // J22
		// At the start screen, Back asks before quitting; answering no leaves quitRequested false.
		AtStartScreen();
		Back();
		Assert.Equal(WindowManager.WindowType.EXIT, Window);
		Tap("noButton");
		Wait(1);
		Assert.Equal(WindowManager.WindowType.NONE, Window);
		Assert.False(Application.quitRequested);
		Back();
		Tap("yesButton");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void BackKeyActsOnEachScreen() { // J23
		// Back closes options, returns to the game from level select, and on the start screen
		// opens the exit window.
		InGame();
		Back();
		Assert.Equal(WindowManager.WindowType.OPTIONS, Window);
		Back();
		Assert.Equal(Main.Location.GAME, Where);
		Back();
		Tap("selectLevelButton");
		Wait(2);
		Back();
		Wait(1);
		Assert.Equal(Main.Location.GAME, Where);
		Back();
		Tap("mainMenuButton");
		Wait(2);
		Back();
		Assert.Equal(WindowManager.WindowType.EXIT, Window);
	}

	[Fact]
	public void LevelStartIsTracked() { // J24
		// The start of level 1 is recorded as LevelStart_1, with version 4 in its data.
		InGame();
		Assert.Contains(UnityEngine.Analytics.Analytics.events, e => e.name == "LevelStart_1" && (int)e.data["version"] == 4);
	}

	[Fact]
	public void EveryLevelStartsFromTheLevelSelect() { // J35
		// With both packs owned and all 13 levels done, none is locked. Each pass taps next once,
		// so the first pass lands on level 1 and pass n on level n.
		Model.haveLevelPack1 = Model.haveLevelPack2 = true;
		Start(13);
		Tap("playButton");
		for (int id = 1; id <= 13; id++) {
			Wait(2);
			Tap("nextLevelButton");
			Wait(3);
			Tap("playButton");
			Wait(3);
			Assert.Equal((id, Main.Location.GAME), (Level.instance.id, Where));
			Back();
			Tap("selectLevelButton");
		}
		Assert.Empty(Host.errors);
	}
}
