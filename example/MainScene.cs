/*
 * The main scene and the five chapter scenes, built from the game's own classes and wired as the
 * scenes would wire them (inspector fields and the buttons' onClick lists). Build() creates the
 * main scene with Main first, so Main.Start runs first on the first frame and does the rest;
 * Start() runs that frame. RegisterChapters() registers a minimal scene per chapter build index
 * 1-5. Tests reuse all three.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class MainScene
{
	public static Main main;

	/// <summary>
	/// Dimmed grey that Fx gives every GameButton as its disabledColor, while enabledColor is plain
	/// white.
	/// </summary>
	static readonly Color Disabled = new Color(0.4f, 0.4f, 0.4f, 1f);

	// HELPERS -------------------------------------

	public static GameObject Go(string name, Transform parent = null, bool active = true)
	{
		// Setting transform.parent keeps the object's world position, so a child made here starts
		// wherever its parent is rather than at the parent's origin.
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent;
		// An object made inactive here also keeps all of its later children inactive in the
		// hierarchy, which is what Prefabs relies on.
		if (!active)
			go.SetActive(false);
		return go;
	}

	public static T Make<T>(string name, Transform parent = null) where T : Component
	{
		// The component goes on a new object of its own, so two calls never stack components on
		// one object; callers that want several components on one object call AddComponent on it
		// directly.
		return Go(name, parent).AddComponent<T>();
	}

	static Text Label(string name, Transform parent)
	{
		return Make<Text>(name, parent);
	}

	/// <summary>
	/// Unlike Go, the object is created with a RectTransform from the start, so the cast of
	/// go.transform cannot fail.
	/// </summary>
	static RectTransform Rect(string name, Transform parent, float width, float height)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent != null)
			go.transform.parent = parent;
		RectTransform rect = (RectTransform)go.transform;
		rect.sizeDelta = new Vector2(width, height);
		return rect;
	}

	static Canvas MakeCanvas(string name, Transform parent)
	{
		// A 1920 by 1080 rect holds the Canvas, so both the menu and the game UI are sized to that
		// resolution.
		return Rect(name, parent, 1920, 1080).gameObject.AddComponent<Canvas>();
	}

	/// <summary>A button named as the player taps it, its label a child Text "NAMEText".</summary>
	static Button Btn(string name, Transform parent, out Text label)
	{
		// The label is a child of the button, named after it with "Text" appended; for example,
		// "playButton" gets "playButtonText".
		Button button = Make<Button>(name, parent);
		label = Label(name + "Text", button.transform);
		return button;
	}

	/// <summary>
	/// This overload takes a plain Action and wraps it in a lambda, because onClick wants a
	/// UnityAction; passing null leaves the onClick list empty.
	/// </summary>
	static Button Btn(string name, Transform parent, Action click = null)
	{
		Button button = Make<Button>(name, parent);
		if (click != null)
			button.onClick.AddListener(() => click());
		return button;
	}

	/// <summary>The press effect the scene puts on a button.</summary>
	static GameButton Fx(Button button, Text label = null)
	{
		// Both the GameButton and the Image that serves as its background go on the button's own
		// object; label may be null, and then the effect has no text to tint.
		GameButton effect = button.gameObject.AddComponent<GameButton>();
		effect.text = label;
		effect.background = button.gameObject.AddComponent<Image>();
		effect.enabledColor = Color.white;
		effect.disabledColor = Disabled;
		return effect;
	}

	/// <summary>A static label localised by LocalizableText on Start.</summary>
	static Text Localized(string name, Transform parent, string id)
	{
		Text text = Label(name, parent);
		// Only the id is set here; the Text stays empty until LocalizableText runs, and allCaps is
		// on for every label made this way.
		LocalizableText loc = text.gameObject.AddComponent<LocalizableText>();
		loc.id = id;
		loc.allCaps = true;
		return text;
	}

	static BoxEffect Box(string name, Transform parent)
	{
		// The two lines sit 250 above and below the centre, which matches the 500-high mask
		// between them; the mask is 800 wide.
		BoxEffect box = Make<BoxEffect>(name, parent);
		box.topLine = Go("topLine", box.transform);
		box.bottomLine = Go("bottomLine", box.transform);
		box.topLine.transform.localPosition = new Vector3(0, 250, 0);
		box.bottomLine.transform.localPosition = new Vector3(0, -250, 0);
		box.mask = Rect("mask", box.transform, 800, 500);
		return box;
	}

	/// <summary>
	/// A window whose content sits in its box's mask. The scene holds the windows active (see Start).
	/// </summary>
	static T Window<T>(string name, WindowManager manager, string backName) where T : BaseWindow
	{
		// Each window is a child of the manager and also points back at it through window.manager.
		// Its content goes under boxEffect.mask, which is why later builders use that mask as
		// their parent.
		T window = Make<T>(name, manager.transform);
		window.manager = manager;
		window.boxEffect = Box("box", window.transform);
		// A null backName creates no back button, leaving the caller to set one; ExitWindow uses
		// this to make its No button the back button.
		if (backName != null)
			window.backButton = Btn(backName, window.boxEffect.mask);
		return window;
	}

	// MAIN SCENE ----------------------------------

	/// <summary>
	/// Creates the main scene. Nothing runs until the host steps: Main.Start then initialises
	/// every subsystem and loads the first chapter.
	/// </summary>
	public static Main Build()
	{
		// Main is the first component added to the first object of the scene. The remaining
		// objects are made after it and hang off its fields.
		GameObject root = Go("Main");
		main = root.AddComponent<Main>();
		// A release start: 0 lets Main choose (intro on a first run, else the start screen).
		main.startLevel = 0;
		// MakeSettings builds a fresh Settings instance in memory and does not load an asset.
		main.settings = MakeSettings();
		main.qualityManager = root.AddComponent<QualityManager>();
		// Gestures, Flash, ChapterManager and Promo are children of the Main root, so they go
		// wherever that root goes.
		main.gestures = Make<Gestures>("Gestures", root.transform);
		main.flash = Make<Flash>("Flash", root.transform);
		main.flash.fadeOutTexture = Resources.Load<Texture2D>("Textures/fade");
		main.chapterManager = Make<ChapterManager>("ChapterManager", root.transform);
		// The chapter manager shares the same Flash instance that Main holds.
		main.chapterManager.flash = main.flash;
		main.promo = Make<Promo>("Promo", root.transform);
		main.promo.defaultImage = Resources.Load<Texture2D>("Promo/default");

		// Sounds is kept across loads (DontDestroyOnLoad), so it is a root of its own.
		main.sounds = Make<Sounds>("Sounds");
		main.sounds.musicSource = Make<AudioSource>("musicSource", main.sounds.transform);
		main.sounds.musicSource.loop = true;
		main.sounds.ambienceMusic = Make<AudioSource>("ambienceMusic", main.sounds.transform);
		main.sounds.ambienceMusic.loop = true;
		main.sounds.ambienceEfx = Make<AudioSource>("ambienceEfx", main.sounds.transform);

		// The menu canvas is a root of its own. The main menu, level select and window manager are
		// all built on this canvas.
		Canvas menuCanvas = MakeCanvas("MenuCanvas", null);
		main.mainMenu = BuildMainMenu(menuCanvas.transform);
		main.levelSelect = BuildLevelSelect(menuCanvas);
		main.windows = BuildWindows(menuCanvas.transform);

		// The game is built last, on its own GameCanvas under the Game object.
		main.game = BuildGame();
		// The result is also kept in the static main field, which Start reads. Build must
		// therefore run before Start.
		return main;
	}

	/// <summary>
	/// Runs the first frame, in which Main.Start initialises everything. The scene holds the
	/// windows active (GlimpsesWindow.Init needs its grid active) and each box collapses its mask in
	/// Init, so none shows; the stand-in screen cannot see a collapsed box, so the closed windows are
	/// then put away as WindowManager.WindowClosed puts them away.
	/// </summary>
	public static void Start()
	{
		// If Build has not been called, main is null and this method fails at the next line.
		Host.Step();
		WindowManager wm = main.windows;
		// If a window is already open after the first frame, the method leaves every window as it
		// is and returns.
		if (wm.isOpen)
			return;
		// These are the ten windows BuildWindows makes. Each is put away, and then the manager
		// itself is.
		BaseWindow[] windows = { wm.options, wm.shopWindow, wm.moreGames, wm.helpWindow, wm.creditsWindow,
			wm.hintsWindow, wm.glimpseWindow, wm.promoPopupWindow, wm.rateUsWindow, wm.exitWindow };
		foreach (BaseWindow window in windows)
			window.gameObject.SetActive(false);
		wm.gameObject.SetActive(false);
	}

	static Settings MakeSettings()
	{
		// CreateInstance gives an in-memory ScriptableObject, so nothing here is read from or
		// written to an asset.
		Settings s = ScriptableObject.CreateInstance<Settings>();
		// A single Standard-shader material is shared by the fade, lit and default slots, so a
		// change to one changes all three.
		Material material = new Material(Shader.Find("Standard"));
		s.fadeMaterial = material;
		s.litMaterial = material;
		s.defaultMaterial = material;
		// One follow preset (H, V, distance) used by every level id 0..15; V < 0 is above the floor, looking down.
		s.followCameraOffsetPresets = new Vector3[] { new Vector3(0f, -35f, 9f) };
		// The new array is all zeros, so every one of its 16 entries selects preset 0.
		s.levelFollowOffset = new int[16];
		s.startZoomOutDistance = 4f;
		s.followCameraFOV = 40f;
		s.tabletFollowDistance = 2f;
		s.tabletViewDistance = 1f;
		s.tabletMenuDistance = 4f;
		s.tabletUiScale = 0.8f;
		// Memories take the colour of their chapter (nine a chapter).
		s.glimpseColors = new int[Model.maxMemories];
		// Integer division groups the memories by nine: i = 0..8 gives colour 0, and i = 10 gives
		// 10 / 9 = 1.
		for (int i = 0; i < s.glimpseColors.Length; i++)
			s.glimpseColors[i] = i / 9;
		s.glimpseSmallBackgrounds = new Sprite[4];
		s.glimpseBigBackgrounds = new Sprite[4];
		// Exactly four small and four big backgrounds are loaded, with paths ending in 0 through
		// 3.
		for (int i = 0; i < 4; i++)
		{
			s.glimpseSmallBackgrounds[i] = Resources.Load<Sprite>("Glimpses/small" + i);
			s.glimpseBigBackgrounds[i] = Resources.Load<Sprite>("Glimpses/big" + i);
		}
		// The font and language-set arrays are empty, and English is the only supported language.
		s.defaultFonts = new string[0];
		s.fontPresets = new Settings.FontPreset[0];
		s.supportedLanguages = new string[] { "English" };
		s.defaultLanuage = "English";
		s.languageSets = new Settings.LanguageSet[0];
		return s;
	}

	static MainMenu BuildMainMenu(Transform canvas)
	{
		// Every menu part is a child of the MainMenu object, apart from the credits and VIP
		// parents, which are made directly on the canvas.
		MainMenu menu = Make<MainMenu>("MainMenu", canvas);
		Transform t = menu.transform;

		// The logo is a BoxEffect object, and the same object also carries the LogoLocalizator and
		// the Image it drives.
		menu.logoEffect = Box("logo", t);
		menu.logo = menu.logoEffect.gameObject;
		menu.logoLocalizator = menu.logo.AddComponent<LogoLocalizator>();
		menu.logoLocalizator.image = menu.logo.AddComponent<Image>();
		menu.logoLocalizator.germanSprite = Resources.Load<Sprite>("Logo/german");

		// Each of the three menu buttons gets its label through the out parameter, and that label
		// is then handed to its press effect.
		menu.playButton = Btn("playButton", t, out menu.playButtonText);
		menu.playButtonEffect = Fx(menu.playButton, menu.playButtonText);
		menu.settingsButton = Btn("settingsButton", t, out menu.settingsButtonText);
		menu.settingsButtonEffect = Fx(menu.settingsButton, menu.settingsButtonText);
		menu.shopButton = Btn("shopButton", t, out menu.shopButtonText);
		menu.shopButtonEffect = Fx(menu.shopButton, menu.shopButtonText);

		// The out-now banner: its button opens the more-games window.
		menu.outNowBox = Go("outNowBox", t);
		OutNow outNow = menu.outNowBox.AddComponent<OutNow>();
		// The banner button is left with no click listener here.
		outNow.promoButton = Btn("outNowButton", menu.outNowBox.transform);
		outNow.container = Go("container", menu.outNowBox.transform);
		// Two RawImages, each with its own label, sit under one container.
		outNow.image1 = Make<RawImage>("image1", outNow.container.transform);
		outNow.image2 = Make<RawImage>("image2", outNow.container.transform);
		outNow.outNow1 = Label("outNow1", outNow.image1.transform);
		outNow.outNow2 = Label("outNow2", outNow.image2.transform);

		// Credits button and VIP banner sit outside the menu, scaled and shown on their own.
		menu.creditsButtonParent = Go("creditsButtonParent", canvas);
		// The credits label is made as a root, with a null parent. Once the button exists, it is
		// moved under it, so it ends up as the button's child like the other button labels.
		Text creditsText = Localized("creditsButtonText", null, "creditsHeader");
		menu.creditsButton = Btn("creditsButton", menu.creditsButtonParent.transform);
		creditsText.transform.parent = menu.creditsButton.transform;
		menu.creditsButtonEffect = Fx(menu.creditsButton, creditsText);

		menu.vipParent = Go("vipParent", canvas);
		menu.vipBanner = Go("vipBanner", menu.vipParent.transform);
		// The VIP banner is stored in two fields at once: vipBanner and promo refer to the same
		// object.
		menu.promo = menu.vipBanner;
		menu.promoButton = Btn("promoButton", menu.vipBanner.transform);
		// The return value is dropped, because the label is only reached through its parent
		// button.
		Localized("promoButtonText", menu.promoButton.transform, "allIn");
		return menu;
	}

	static LevelSelect BuildLevelSelect(Canvas canvas)
	{
		LevelSelect select = Make<LevelSelect>("LevelSelect", canvas.transform);
		Transform t = select.transform;
		// The level select keeps a reference to the canvas it lives on. It starts with no camera
		// positions for levels.
		select.canvas = canvas;
		select.cameraLevelPositions = new Vector2[0];

		select.chapterBox = Box("chapterBox", t);
		select.chapterNameText = Label("chapterNameText", select.chapterBox.transform);
		select.levelBox = Go("levelBox", t);
		select.levelNameText = Label("levelNameText", select.levelBox.transform);
		select.levelDescriptionText = Label("levelDescriptionText", select.levelBox.transform);
		select.line = Go("line", t);

		select.buttons = Go("buttons", t);
		select.playButton = Btn("playButton", select.buttons.transform, out select.playButtonText);
		// Play is added straight to onClick. The previous and next buttons below get their
		// handlers through the Action overload of Btn.
		select.playButton.onClick.AddListener(select.Play);
		select.playButtonEffect = Fx(select.playButton, select.playButtonText);
		// The Localizator is told which Text to fill and to upper-case it; its id is left unset
		// here.
		select.playButtonLocalizator = select.playButton.gameObject.AddComponent<Localizator>();
		select.playButtonLocalizator.text = select.playButtonText;
		select.playButtonLocalizator.toUpperCase = true;
		select.previousLevelButton = Btn("previousLevelButton", select.buttons.transform, select.PreviousLevel);
		select.previousButtonEffect = Fx(select.previousLevelButton);
		select.nextLevelButton = Btn("nextLevelButton", select.buttons.transform, select.NextLevel);
		select.nextButtonEffect = Fx(select.nextLevelButton);
		// The order in this array is play, previous, next.
		select.buttonEffects = new GameButton[] { select.playButtonEffect, select.previousButtonEffect, select.nextButtonEffect };

		// The object is named closeButton but is stored as backButton, and it calls GoBack when
		// clicked.
		select.backButton = Btn("closeButton", t, select.GoBack);
		select.closeButtonEffect = Fx(select.backButton);

		select.levelIndicator = Make<LevelIndicator>("levelIndicator", t);
		// The three layers of the level indicator are empty child objects named back, middle and
		// front.
		select.levelIndicator.back = Go("back", select.levelIndicator.transform);
		select.levelIndicator.middle = Go("middle", select.levelIndicator.transform);
		select.levelIndicator.front = Go("front", select.levelIndicator.transform);

		select.memoryCount = BuildMemoryCount(t);
		return select;
	}

	static MemoryCount BuildMemoryCount(Transform parent)
	{
		MemoryCount count = Make<MemoryCount>("memoryCount", parent);
		count.holder = Go("holder", count.transform);
		Transform h = count.holder.transform;
		count.countText = Label("countText", h);
		count.maxText = Label("maxText", h);

		LevelGlimpses glimpses = Make<LevelGlimpses>("levelGlimpses", h);
		// The LevelGlimpses object is also made clickable, so a click anywhere on it calls
		// ShowGlimpses.
		Button show = glimpses.gameObject.AddComponent<Button>();
		show.onClick.AddListener(glimpses.ShowGlimpses);
		// The mask is 0 wide and 115 high. The three glimpse images, named glimpse1 to glimpse3,
		// sit inside it.
		glimpses.mask = Rect("glimpsesMask", glimpses.transform, 0, 115);
		glimpses.images = new Image[3];
		for (int i = 0; i < 3; i++)
			glimpses.images[i] = Make<Image>("glimpse" + (i + 1), glimpses.mask.transform);
		count.levelGlimpses = glimpses;

		count.collectAllBox = Make<CollectAllBox>("collectAllBox", h);
		// The collect-all box uses the same 0 by 115 mask shape as the glimpses row, with its text
		// inside the mask.
		count.collectAllBox.mask = Rect("collectAllMask", count.collectAllBox.transform, 0, 115);
		count.collectAllBox.textbox = Label("collectAllText", count.collectAllBox.mask.transform);
		return count;
	}

	// WINDOWS -------------------------------------

	static WindowManager BuildWindows(Transform canvas)
	{
		WindowManager wm = Make<WindowManager>("Windows", canvas);
		// The background Image is the manager's first child, so it is drawn behind the windows
		// made after it.
		wm.background = Make<Image>("background", wm.transform);

		wm.options = BuildOptions(wm);
		wm.shopWindow = BuildShop(wm);
		wm.moreGames = BuildMoreGames(wm);
		wm.helpWindow = BuildHelp(wm);

		// Credits needs nothing more than a header, so it is built inline rather than in a helper
		// of its own.
		wm.creditsWindow = Window<Credits>("CreditsWindow", wm, "creditsBack");
		wm.creditsWindow.header = Label("header", wm.creditsWindow.boxEffect.mask);

		wm.hintsWindow = BuildHints(wm);
		wm.glimpseWindow = BuildGlimpses(wm);

		PromoPopup popup = Window<PromoPopup>("PromoPopup", wm, "promoPopupBack");
		popup.headerText = Label("headerText", popup.boxEffect.mask);
		// The promo image is a RawImage on the image button's own object, so the picture itself is
		// the button.
		popup.imageButton = Btn("promoImage", popup.boxEffect.mask);
		popup.promoImage = popup.imageButton.gameObject.AddComponent<RawImage>();
		wm.promoPopupWindow = popup;

		RateUsWindow rate = Window<RateUsWindow>("RateUsWindow", wm, "rateUsBack");
		rate.header = Label("header", rate.boxEffect.mask);
		rate.promptText = Label("promptText", rate.boxEffect.mask);
		// The rate window's back button comes from Window, and its rate button gets its label
		// through the out parameter.
		rate.rateButton = Btn("rateButton", rate.boxEffect.mask, out rate.rateText);
		wm.rateUsWindow = rate;

		// The exit window's back button is its No button.
		ExitWindow exit = Window<ExitWindow>("ExitWindow", wm, null);
		Transform e = exit.boxEffect.mask;
		// The header Text is stored in the field named exit.
		exit.exit = Label("header", e);
		exit.promptText = Label("promptText", e);
		exit.yesButton = Btn("yesButton", e, out exit.yesText);
		// The No button is put into backButton because Window was given null and created no back
		// button for this window.
		exit.backButton = Btn("noButton", e, out exit.noText);
		wm.exitWindow = exit;

		return wm;
	}

	static OptionsWindow BuildOptions(WindowManager wm)
	{
		// The eight option buttons are all created in the box's mask, each with a label the window
		// can fill.
		OptionsWindow w = Window<OptionsWindow>("OptionsWindow", wm, "optionsBack");
		Transform t = w.boxEffect.mask;
		w.header = Label("header", t);
		w.soundButton = Btn("soundButton", t, out w.soundText);
		w.musicButton = Btn("musicButton", t, out w.musicText);
		w.moreGamesButton = Btn("moreGamesButton", t, out w.moreGamesText);
		w.selectLevelButton = Btn("selectLevelButton", t, out w.selectLevelText);
		w.mainMenuButton = Btn("mainMenuButton", t, out w.mainMenuText);
		w.shopButton = Btn("shopButton", t, out w.shopText);
		w.howToPlayButton = Btn("howToPlayButton", t, out w.howToPlayText);
		w.rateButton = Btn("rateButton", t, out w.rateText);
		return w;
	}

	static Shop BuildShop(WindowManager wm)
	{
		Shop shop = Window<Shop>("ShopWindow", wm, "shopBack");
		Transform t = shop.boxEffect.mask;
		// The four header ids are given in shop order, so item i gets headers[i] and id i; for
		// example, item 2 gets "removeAds".
		string[] headers = { "levelPack1", "levelPack2", "removeAds", "allIn" };
		shop.items = new ShopItem[headers.Length];
		for (int i = 0; i < headers.Length; i++)
		{
			ShopItem item = Make<ShopItem>("shopItem" + i, t);
			item.id = i;
			item.headerTextId = headers[i];
			// The whole item is a Button as well, and it gets a press effect with no label.
			item.bigButton = item.gameObject.AddComponent<Button>();
			Fx(item.bigButton);
			item.headerText = Label("headerText", item.transform);
			item.buyButton = Btn("buyButton" + i, item.transform);
			// The buy label is made under the buy button with the id "shopButton" and is passed to
			// that button's effect as its text.
			Fx(item.buyButton, Localized("buyText", item.buyButton.transform, "shopButton"));
			item.tick = Go("tick", item.transform);
			shop.items[i] = item;
		}
		shop.restoreButton = Btn("restoreButton", t);
		shop.paidText = Label("paidText", t);
		shop.paidTextAmazon = Label("paidTextAmazon", t);
		// The popup and its text and button are made active, inside the shop's mask.
		shop.popup = Go("popup", t);
		shop.popupText = Label("popupText", shop.popup.transform);
		shop.popupButton = Btn("popupButton", shop.popup.transform);
		return shop;
	}

	static MoreGamesWindow BuildMoreGames(WindowManager wm)
	{
		MoreGamesWindow w = Window<MoreGamesWindow>("MoreGamesWindow", wm, "moreGamesBack");
		Transform t = w.boxEffect.mask;
		w.moreGamesHeader = Label("header", t);
		w.advertismentHeader = Label("advertismentHeader", t);
		w.grid = Go("grid", t);

		// The list item prefab, kept under an inactive holder as an asset would be.
		PromoItem item = Make<PromoItem>("promoItem", Prefabs());
		item.header = Label("header", item.transform);
		item.imageButton = Btn("imageButton", item.transform);
		item.image = item.imageButton.gameObject.AddComponent<RawImage>();
		item.playNow = Btn("playNow", item.transform, out item.playNowText);
		w.gamePrefab = item.gameObject;
		return w;
	}

	/// <summary>
	/// This field is static and shared by every build in the process. The holder is made once and
	/// reused by the later Prefabs calls.
	/// </summary>
	static Transform prefabs;

	static Transform Prefabs()
	{
		// Unity's overloaded == also treats a destroyed object as null, so if the holder has been
		// destroyed, a new one is made.
		if (prefabs == null)
			prefabs = Go("Prefabs", null, false).transform;
		return prefabs;
	}

	static HelpWindow BuildHelp(WindowManager wm)
	{
		HelpWindow w = Window<HelpWindow>("HelpWindow", wm, "helpBack");
		Transform t = w.boxEffect.mask;
		w.header = Label("header", t);

		// The inner window refers back to the help window as its manager and has its own
		// BoxEffect, called innerBox. Page content goes in that box's mask.
		w.innerWindow = Make<InnerWindow>("innerWindow", t);
		w.innerWindow.manager = w;
		w.innerWindow.effect = Box("innerBox", w.innerWindow.transform);
		Transform inner = w.innerWindow.effect.mask;

		w.controlsContent = Go("controlsContent", inner);
		w.slideText = Label("slideText", w.controlsContent.transform);
		w.zoomText = Label("zoomText", w.controlsContent.transform);
		w.touchText = Label("touchText", w.controlsContent.transform);
		w.tapText = Label("tapText", w.controlsContent.transform);
		// Only the controls page starts active; the story and how-to-play pages are created
		// inactive.
		w.storyContent = Go("storyContent", inner, false);
		w.storyText1 = Label("storyText1", w.storyContent.transform);
		w.storyText2 = Label("storyText2", w.storyContent.transform);
		w.storyText3 = Label("storyText3", w.storyContent.transform);
		w.howToPlayContent = Go("howToPlayContent", inner, false);
		w.glimpseText = Label("glimpseText", w.howToPlayContent.transform);
		w.collectText = Label("collectText", w.howToPlayContent.transform);

		// The buttons name the other two pages; HelpWindow wires them itself.
		w.button1 = Btn("button1", t, out w.button1Text);
		w.button2 = Btn("button2", t, out w.button2Text);
		return w;
	}

	static HintsWindow BuildHints(WindowManager wm)
	{
		HintsWindow w = Window<HintsWindow>("HintsWindow", wm, "hintsBack");
		Transform t = w.boxEffect.mask;
		w.header = Label("header", t);

		w.upperHolder = Go("upperHolder", t);
		Transform up = w.upperHolder.transform;
		w.hintCountText = Label("hintCountText", up);
		w.stuckText = Label("stuckText", up);
		w.wisdomText = Label("wisdomText", up);
		w.endlessHintsText = Label("endlessHintsText", up);
		// Each action button goes through the same steps: its label comes back through out, its
		// click handler is added, it gets a press effect, and a points Text is made as its child.
		Button hint = Btn("showHintButton", up, out w.showHintText);
		hint.onClick.AddListener(w.ShowHint);
		w.hintButton = Fx(hint, w.showHintText);
		w.hintPointsText = Label("hintPointsText", hint.transform);
		Button skip = Btn("skipPuzzleButton", up, out w.skipPuzzleText);
		skip.onClick.AddListener(w.SkipPuzzle);
		w.skipButton = Fx(skip, w.skipPuzzleText);
		w.skipPointsText = Label("skipPointsText", skip.transform);

		// Tapping the dimmed overlay lowers the more-hints panel again.
		w.disabler = Make<Image>("disabler", t);
		// The overlay Image gets a Button on its own object, so a tap anywhere on it calls
		// HideMoreHintsPopup.
		w.disabler.gameObject.AddComponent<Button>().onClick.AddListener(w.HideMoreHintsPopup);

		w.lowerHolder = Go("lowerHolder", t);
		Transform low = w.lowerHolder.transform;
		w.getMoreHintsText = Label("getMoreHintsText", low);
		Button video = Btn("watchAdButton", low, out w.watchAdText);
		video.onClick.AddListener(w.WatchVideo);
		w.videoButton = Fx(video, w.watchAdText);
		w.adPointsText = Label("adPointsText", video.transform);
		// As with the credits button, the buy label is made as a root, moved under the button once
		// the button exists, and then passed to the button's effect.
		Text buyText = Localized("buyHintsText", null, "shopButton");
		Button buy = Btn("buyHintsButton", low, w.BuyHints);
		buyText.transform.parent = buy.transform;
		w.buyButton = Fx(buy, buyText);

		w.noAdsPopup = Go("noAdsPopup", t);
		w.noAds = Label("noAds", w.noAdsPopup.transform);
		// The OK button is not kept in any field; the only thing connecting it to the window is
		// its listener.
		Btn("noAdsOk", w.noAdsPopup.transform, w.HideNoAds);
		return w;
	}

	static GlimpsesWindow BuildGlimpses(WindowManager wm)
	{
		GlimpsesWindow w = Window<GlimpsesWindow>("GlimpsesWindow", wm, "glimpsesBack");
		w.header = Label("header", w.boxEffect.mask);
		// The grid sits active in the mask. The existing comment on Start says GlimpsesWindow.Init
		// needs it active.
		w.grid = Go("grid", w.boxEffect.mask);

		// The item template goes under the inactive Prefabs holder, like the promo and inventory
		// items.
		GlimpseItem item = Make<GlimpseItem>("glimpseItem", Prefabs());
		item.backgroundColor = item.gameObject.AddComponent<Image>();
		item.glimpseItem = Make<Image>("image", item.transform);
		// The item's image starts inactive, while its coloured background and description start
		// active.
		item.glimpseItem.gameObject.SetActive(false);
		item.description = Label("description", item.transform);
		w.gamePrefab = item.gameObject;

		// The chapter header template is a bare object with one label called chapterName.
		GameObject chapter = Go("chapterHeader", Prefabs());
		Label("chapterName", chapter.transform);
		w.chapterPrefab = chapter;
		return w;
	}

	// GAME ----------------------------------------

	static Game BuildGame()
	{
		// Game is a root of its own, and its canvas is a child of it.
		Game game = Make<Game>("Game");
		game.uiCanvas = MakeCanvas("GameCanvas", game.transform);
		game.levelUi = BuildLevelUI(game.uiCanvas.transform);
		// The inventory goes with the HUD buttons when the HUD hides (menus, cut scenes).
		game.inventory = BuildInventory(game.levelUi.content.transform);
		return game;
	}

	/// <summary>A message box; a tap on it (the scene's EventTrigger on the box) fires BoxTapped.</summary>
	static TextBox MakeTextBox(string name, Transform parent)
	{
		TextBox box = Make<TextBox>(name, parent);
		box.effect = Box("box", box.transform);
		// The text goes in the box's mask, so it sits inside the area that the box collapses.
		box.textfield = Label("text", box.effect.mask);
		// The effect is copied into a local for the lambda to capture. The tapper button then
		// calls Tapped(null) on that particular box's effect.
		BoxEffect effect = box.effect;
		box.tapper = Btn(name + "Tapper", box.transform, () => effect.Tapped(null)).gameObject;
		return box;
	}

	static LevelUI BuildLevelUI(Transform canvas)
	{
		LevelUI ui = Make<LevelUI>("LevelUI", canvas);
		Transform t = ui.transform;
		// Two overlays are made in this order, plain and then underwater, and both are active.
		ui.overlays = new GameObject[] { Go("overlay", t), Go("underwaterOverlay", t) };

		// The buttons Show and Hide slide in and out.
		ui.content = Go("content", t);
		Transform c = ui.content.transform;
		// Only the back button is stored as a GameObject; help and options are stored as Buttons.
		ui.backButton = Btn("backButton", c).gameObject;
		ui.helpButton = Btn("helpButton", c);
		// ButtonAttractAttention goes on the help button and is given that button through its
		// button field.
		ButtonAttractAttention attention = ui.helpButton.gameObject.AddComponent<ButtonAttractAttention>();
		attention.button = ui.helpButton;
		ui.optionsButton = Btn("optionsButton", c);

		// The skip button and the intro skip area hang directly on the LevelUI, outside content,
		// so they do not move with the HUD buttons.
		ui.skipButton = Btn("skipButton", t);
		ui.introSkipArea = Btn("introSkipArea", t);

		ui.hintArrow = Make<HintArrow>("hintArrow", t);
		ui.textBox = MakeTextBox("messageBox", t);
		ui.tutorialBox = MakeTextBox("tutorialBox", t);

		// The memory card: a tap on it puts the memory away.
		GlimpseBox card = Make<GlimpseBox>("glimpseBox", t);
		card.effect = Box("glimpseCard", card.transform);
		BoxEffect cardEffect = card.effect;
		// The card works the same way as MakeTextBox: its effect is captured in a local, and a
		// Button on the effect's object calls Tapped(null).
		card.effect.gameObject.AddComponent<Button>().onClick.AddListener(() => cardEffect.Tapped(null));
		card.glimpse = Make<Image>("glimpse", card.effect.mask);
		card.memoryObject = Make<Image>("memoryObject", card.glimpse.transform);
		card.textfield = Label("text", card.effect.mask);
		ui.glimpseBox = card;

		ui.levelGlimpses = Make<LevelGlimpses>("memoryRow", t);
		ui.levelGlimpses.mask = Rect("mask", ui.levelGlimpses.transform, 0, 115);
		// The in-level memory row repeats the shape of the menu's glimpses row: a 0 by 115 mask
		// with three images. Here they are named memory1 to memory3.
		ui.levelGlimpses.images = new Image[3];
		for (int i = 0; i < 3; i++)
			ui.levelGlimpses.images[i] = Make<Image>("memory" + (i + 1), ui.levelGlimpses.mask);

		// The intro/outro card: a full-screen button over the text, or the logo when there is none.
		IntroScreen intro = Make<IntroScreen>("introScreen", t);
		intro.button = Btn("introButton", intro.transform);
		// The Image gives the full-screen intro button something to draw and something to receive
		// taps on.
		intro.button.gameObject.AddComponent<Image>();
		intro.textBox = Label("introText", intro.transform);
		intro.logo = Box("introLogo", intro.transform);
		intro.logoLocalizator = intro.logo.gameObject.AddComponent<LogoLocalizator>();
		intro.logoLocalizator.image = intro.logo.gameObject.AddComponent<Image>();
		intro.logoLocalizator.germanSprite = Resources.Load<Sprite>("Logo/german");
		ui.introScreen = intro;
		return ui;
	}

	static Inventory BuildInventory(Transform canvas)
	{
		Inventory inventory = Make<Inventory>("Inventory", canvas);
		// The six slots stack downwards 130 apart, so slot i sits at y = -130 * i. For example,
		// slot3 (i = 2) is at -260.
		inventory.slots = new Slot[6];
		for (int i = 0; i < inventory.slots.Length; i++)
		{
			Slot slot = Make<Slot>("slot" + (i + 1), inventory.transform);
			// The position is local, so it is measured from the Inventory object.
			slot.transform.localPosition = new Vector3(0f, -130f * i, 0f);
			slot.background = Make<Image>("background", slot.transform).gameObject;
			slot.text = Label("name", slot.background.transform);
			slot.quantity = Label("quantity", slot.transform);
			inventory.slots[i] = slot;
		}
		// The recipes the levels use (the herb's name is read from the result's name).
		inventory.combinations = new ItemCombination[] {
			new ItemCombination { itemId1 = "Engine03", itemId2 = "Propeller03", resultItemId = "PropellerEngine03" },
			new ItemCombination { itemId1 = "TeapotWater08", itemId2 = "Herb08", resultItemId = "TeapotWaterHerb08" },
		};

		// The item prefab; the scene's EventTrigger sends pointer down/up to the item.
		InventoryItem item = Make<InventoryItem>("inventoryItem", Prefabs());
		item.image = Make<Image>("image", item.transform);
		item.dragImage = Make<Image>("dragImage", item.transform);
		item.dragImage.gameObject.SetActive(false);
		Pointer pointer = item.gameObject.AddComponent<Pointer>();
		// The listeners look the InventoryItem up on the object the event passes in, rather than
		// capturing item. The same listener therefore works for any object that carries one.
		pointer.down.AddListener(g => g.GetComponent<InventoryItem>().OnPointerDown());
		pointer.up.AddListener(g => g.GetComponent<InventoryItem>().OnPointerUp());
		inventory.itemPrefab = item.gameObject;
		return inventory;
	}

	// CHAPTER SCENES ------------------------------

	/// <summary>
	/// Registers for build indices 1-5 a minimal chapter scene: the chapter, its content, a
	/// GameCamera with a Camera, the player, and three levels with their ids, their floors and
	/// what their scripts touch when a level starts; other arrays stay empty.
	/// </summary>
	static readonly Type[] chapterTypes = { typeof(Chapter01), typeof(Chapter02), typeof(Chapter03), typeof(Chapter04), typeof(Chapter05) };

	/// <summary>Levels 1..15 of the five chapters: the real LevelN classes where they exist.</summary>
	static readonly Type[] levelTypes = { typeof(Level1), typeof(Level2), typeof(Level3), typeof(Level4), typeof(Level5),
		typeof(Level6), typeof(Level7), typeof(Level8), typeof(Level9), typeof(Level10), typeof(Level), typeof(Level),
		typeof(Level13), typeof(Level14), typeof(Level) };

	/// <summary>
	/// Each of the five build indices gets a builder that makes its chapter when that index is
	/// loaded.
	/// </summary>
	public static void RegisterChapters()
	{
		for (int i = 1; i <= 5; i++)
		{
			// The loop variable is copied into a local so that each lambda captures its own id. If
			// i were captured directly, every builder would see the value it has after the loop
			// ends, which is 6.
			int id = i;
			SceneManager.RegisterBuilder(id, () => BuildChapter(id));
		}
	}

	public static Chapter BuildChapter(int id)
	{
		GameObject root = Go("Chapter0" + id);
		// The component type is picked by position, with id 1 to 5 mapping to chapterTypes[0] to
		// [4]; an id outside 1..5 throws.
		Chapter chapter = (Chapter)root.AddComponent(chapterTypes[id - 1]);
		chapter.id = id;
		chapter.content = Go("content", root.transform);
		Transform content = chapter.content.transform;

		// All levels in the chapter share one camera. It starts 30 units back and 10 units up,
		// with the same 40-degree field of view as followCameraFOV.
		Camera camera = Make<Camera>("GameCamera", content);
		camera.fieldOfView = 40f;
		camera.transform.position = new Vector3(0f, 10f, -30f);
		GameCamera gameCamera = camera.gameObject.AddComponent<GameCamera>();
		gameCamera.lookAtTarget = Go("lookAtTarget", content);
		chapter.gameCamera = gameCamera;

		// The player has a NavMeshAgent and PlayerMovement. It is shared by the chapter, its
		// camera and each of its levels.
		GameObject player = Go("player", content);
		player.AddComponent<NavMeshAgent>();
		player.AddComponent<PlayerMovement>();
		chapter.player = player;
		gameCamera.player = player;

		chapter.levels = new Level[3];
		for (int i = 0; i < 3; i++)
		{
			// Level ids continue across chapters. Chapter 2 gives (2 - 1) * 3 + 0 + 1 = 4 for i =
			// 0, and then 5 and 6.
			int levelId = (id - 1) * 3 + i + 1;
			chapter.levels[i] = BuildLevel(levelId, id, content, chapter, camera);
		}

		// Chapter03 and Chapter05 get the extra fields they carry, and they get them only after
		// their levels are built.
		if (chapter is Chapter03)
			((Chapter03)chapter).world = Go("world", content);
		if (chapter is Chapter05)
			((Chapter05)chapter).mainCamera = camera.gameObject;
		return chapter;
	}

	static Level BuildLevel(int levelId, int chapterId, Transform content, Chapter chapter, Camera camera)
	{
		GameObject go = Go("Level" + levelId, content);
		// The x position comes from the level's place in its chapter. Level 4 gives (3 % 3 - 1) *
		// 10 = -10, level 5 gives 0, and level 6 gives 10.
		go.transform.localPosition = new Vector3(((levelId - 1) % 3 - 1) * 10f, 0f, 0f);
		// The component type comes from levelTypes[levelId - 1], so ids 11, 12 and 15 get the base
		// Level class.
		Level level = (Level)go.AddComponent(levelTypes[levelId - 1]);
		level.id = levelId;
		level.chapterId = chapterId;
		// Each array starts empty, so it is never null. The floor and, for levels 1 to 10, the
		// interactables are replaced further down.
		level.components = new BaseComponent[0];
		level.interactables = new Interactable[0];
		level.views = new View[0];
		level.popupViews = new View[0];
		level.cutScenes = new CutScene[0];
		level.objectsToShow = new GameObject[0];
		level.objectsToHide = new GameObject[0];
		level.itemsToHide = new GameObject[0];
		level.floor = new GameObject[0];
		level.ambientSounds = new string[0];
		level.gameCamera = chapter.gameCamera;
		level.mainCamera = camera;
		level.player = chapter.player;
		level.playerStart = Go("playerStart", go.transform);
		level.levelCenter = Go("levelCenter", go.transform);
		level.levelLocation = Go("levelLocation", go.transform).transform;

		// The ground the player taps (a flat box, so what stands on it is hit first); the scene's
		// EventTrigger sends pointer down and up to the chapter.
		BoxCollider floor = Make<BoxCollider>("floor" + levelId, go.transform);
		floor.transform.localPosition = Vector3.zero;
		floor.size = new Vector3(10f, 0f, 10f);
		Pointer pointer = floor.gameObject.AddComponent<Pointer>();
		// Every down or up event on the floor sends the chapter a new PointerEventData for the
		// current EventSystem.
		pointer.down.AddListener(g => chapter.FloorDown(new PointerEventData(EventSystem.current)));
		pointer.up.AddListener(g => chapter.FloorClicked(new PointerEventData(EventSystem.current)));
		level.floor = new GameObject[] { floor.gameObject };

		// The hotspot slots the script counts (the script switches them on and off; they stay empty)
		// and the props its Init and its SetCompleteState (a later level's start) touch, put away.
		if (levelId <= hotspots.Length)
		{
			level.interactables = new Interactable[hotspots[levelId - 1]];
			// The props go under an inactive holder, so every object made for them starts inactive
			// in the hierarchy.
			Props(level, Go("props", go.transform, false).transform, props[levelId - 1]);
		}
		// This line needs the statue that the props for level 7 set just above, which means it
		// must stay after the Props call.
		if (level is Level7)
			((Level7)level).statue.AddComponent<Floatable>();
		if (level is Level10)
			WireLevel10((Level10)level);
		if (level is Level14)
			WireLevel14((Level14)level);
		return level;
	}

	/// <summary>
	/// The counts are indexed by levelId - 1. Level 6, for example, gets 28 empty interactable
	/// slots.
	/// </summary>
	static readonly int[] hotspots = { 9, 10, 9, 8, 16, 28, 14, 12, 17, 14 };

	/// <summary>
	/// Each string lists field names of the matching LevelN class, separated by spaces, in the
	/// syntax that Props parses.
	/// </summary>
	static readonly string[] props = {
		"bars[] bigStone smallStone",
		"levelOneShadowHider helmetReactor leftDoor rightDoor",
		"helmet bubbleParticles water",
		"roofTiles1Used roofTiles2Used platform girl elevator levelPointLights[]",
		"elevator hideMeObj levelPointLights[]",
		"hideMeObj levelPointLights[] metalDetectorPathTransforms[1] outsideInteractables[] insideInteractables[] " +
			"leftFrontDoor rightFrontDoor doorInteractableObj doorsView.curtainInteractable",
		"doorBlocker1 doorBlocker2 cubes[] monkRobe chestLidBar chestLid statue stoneHolderDoors[] greenCrystal greenGlimpse purpleGlimpse",
		"level7NavMesh level7ExitLight level7DarkMesh entranceleftDoor entrancerightDoor roof doorBlocker secondFloorObj " +
			"secondFloorCollider level8FloorExtender level8FloorExtenderCollider monkObjects[] firstFloorInteractables[] " +
			"secondFloorInteractables[] navmeshSecondFloor",
		"level7ExitLight level8ExitLight columns[] navMeshColliders[]",
		"floorExtender1 floorExtender2 floorExtenderCollider1 floorExtenderCollider2 barman barmanCharacter",
	};

	/// <summary>
	/// Sets the named fields of owner: a child object named after the field, holding the field's
	/// component (a hotspot with its collider); "name[]" an empty list, "name[1]" a list of one;
	/// "name.field" also sets that field of the object.
	/// </summary>
	static void Props(Component owner, Transform parent, string names)
	{
		// Each space-separated entry sets one field, in the order the entries are written.
		foreach (string prop in names.Split(' '))
		{
			// The entry is split at the first dot only. "doorsView.curtainInteractable" gives the
			// field doorsView, and then curtainInteractable is set on that field's value.
			string[] path = prop.Split(new[] { '.' }, 2);
			// Any bracket suffix is removed before the field is looked up, so "bars[]" is found as
			// the field bars.
			string name = path[0].Split('[')[0];
			FieldInfo field = owner.GetType().GetField(name);
			Type type = field.FieldType;
			// Array fields get an array of length 1 when the entry ends in "[1]" and of length 0
			// otherwise. Any other field gets one new object or component.
			object value = type.IsArray ? Array.CreateInstance(type.GetElementType(), path[0].EndsWith("[1]") ? 1 : 0) : Prop(name, type, parent);
			if (value is Array list && list.Length > 0)
				list.SetValue(Prop(name, type.GetElementType(), parent), 0);
			field.SetValue(owner, value);
			if (path.Length > 1)
				Props((Component)value, parent, path[1]);
		}
	}

	static object Prop(string name, Type type, Transform parent)
	{
		GameObject go = Go(name, parent);
		// For GameObject and Transform fields, the object returned is the new child itself, with
		// no component added.
		if (type == typeof(GameObject))
			return go;
		if (type == typeof(Transform))
			return go.transform;
		// An Interactable gets a BoxCollider first, so the hotspot can be hit, and the
		// Interactable is added after it.
		if (typeof(Interactable).IsAssignableFrom(type))
			go.AddComponent<BoxCollider>();
		return go.AddComponent(type);
	}

	/// <summary>Level10.Update turns its vinyls and waves every frame; OnDestroy unhooks the mixer.</summary>
	static void WireLevel10(Level10 level)
	{
		// The waves, sliders and mixer view go under an inactive child. The two vinyls are active
		// children of the level.
		Transform parts = Go("parts", level.transform, false).transform;
		level.waves = new RadioFrequency[] { Make<RadioFrequency>("wave1", parts), Make<RadioFrequency>("wave2", parts) };
		level.speedControllers = new Slider[] { Make<Slider>("speed1", parts), Make<Slider>("speed2", parts) };
		level.rotators = new GameObject[] { Go("vinyl1", level.transform), Go("vinyl2", level.transform) };
		level.mixerView = Make<MixerView>("mixerView", parts);
	}

	/// <summary>The intro (first run): cameras, helicopter, snow, sweeper, girl and the hazard suits.</summary>
	static void WireLevel14(Level14 level)
	{
		Transform t = level.transform;
		// The intro has no objects to hide. Its two cameras start inactive, as do the helicopter,
		// the sweeper and its particles, and all four hazards.
		level.objectToHideIntro = new GameObject[0];
		level.introCamera = Make<Camera>("introCamera", t).gameObject;
		level.introCamera.SetActive(false);
		level.introCamera2 = Make<Camera>("introCamera2", t).gameObject;
		level.introCamera2.SetActive(false);
		level.top = Go("top", t);
		level.helicopter = Go("helicopter", t, false);
		level.frontSnow = Go("frontSnow", t);
		level.backSnow = Go("backSnow", t);
		level.sweeper = Go("sweeper", t, false);
		level.girl = Go("girl", t);
		// The first two hazards are Animators, whose objects are switched off after they are
		// added. The last two are plain inactive objects.
		level.hazard1 = Make<Animator>("hazard1", t);
		level.hazard1.gameObject.SetActive(false);
		level.hazard2 = Make<Animator>("hazard2", t);
		level.hazard2.gameObject.SetActive(false);
		level.hazard3 = Go("hazard3", t, false);
		level.hazard4 = Go("hazard4", t, false);
		level.sweeperParticles = Go("sweeperParticles", t, false);
	}
}
