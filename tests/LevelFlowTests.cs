/*
 * Tests a level's flow: chapter loading and switching, the first-run intro, level start and
 * set-up, the screen flash, pausing behind menus, camera touch control, walking, views, cut
 * scenes, the exit and outro, hints, puzzle skipping and chapter sound. Scene fills a level with a
 * hotspot, a view and two Touchables; PlayFromMenu enters a level through level select as a player
 * does, while Play enters it directly. Record subscribes to system, level and puzzle events and
 * logs each as one string, type then data, so tests check order and counts by string search.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelFlowTests : GameTest {
	static GameCamera Cam => Level.instance.gameCamera;
	static bool BackShown => LevelUI.instance.backButton.activeSelf;

	/// <summary>
	/// A plain level as a scene holds it: a hotspot at (4,0,3) leading to view 0 (its pose camera
	/// switched off), a Touchable "peek" that opens view 0 and a Touchable "stone" with a hint.
	/// </summary>
	static View Scene(Level l, View view = null) {
		GameObject spot = Go("hotspot", l);
		spot.transform.localPosition = new Vector3(4f, 0f, 3f);
		// The collider is added before the Interactable, as Exit's note says Awake takes it.
		spot.AddComponent<BoxCollider>();
		Interactable hotspot = spot.AddComponent<Interactable>();
		hotspot.reactionId = "0";
		l.interactables = new Interactable[] { hotspot };
		// A view passed in, such as a KeypadView, takes view 0's place; otherwise a plain View is
		// made.
		view = view ?? Make<View>("view0", l);
		view.camera = Make<Camera>("pose", view);
		view.camera.transform.position = new Vector3(0f, 3f, -5f);
		view.camera.fieldOfView = 30f;
		view.camera.enabled = false;
		view.interactable = hotspot;
		l.views = new View[] { view };
		Touchable peek = Make<Touchable>("peek", l);
		peek.touchableType = Touchable.TouchableType.OpenView;
		// Only stone keeps a hint, so ShowHint points at stone.
		peek.hasHint = false;
		Touchable stone = Make<Touchable>("stone", l);
		stone.touchableType = Touchable.TouchableType.Normal;
		// Stone stays after its action, so ClearHint can tap it once the hint is shown.
		stone.destroyAfterAction = false;
		l.components = new BaseComponent[] { peek, stone };
		return view;
	}

	/// <summary>A saved game at last, level select, level last + 1 played from it as the player does.</summary>
	static Main PlayFromMenu(int last, System.Action<Level> build = null) {
		Model.haveLevelPack2 = true;
		Main main = Start(last);
		// Worked example: last 10 gives id 11, and (11 - 1) % 3 = 1 picks the second level held by
		// its chapter.
		int id = last + 1, chapter = ChapterManager.GetChapterFromLevel(id);
		if (build != null)
			SceneManager.RegisterBuilder(chapter, () => build(MainScene.BuildChapter(chapter).levels[(id - 1) % 3]));
		Tap("playButton");
		Wait(2f);
		// The first play tap opens level select; this tap on level select's own play button starts
		// the offered level.
		Host.Tap(main.levelSelect.playButton.gameObject);
		Wait(3f);
		Assert.Equal(id, Level.instance.id);
		return main;
	}

	/// <summary>An exit hotspot the player reaches at once (collider first, as Interactable.Awake takes it).</summary>
	static Interactable Exit(Level l) {
		GameObject exit = Go("exit", l);
		exit.AddComponent<BoxCollider>();
		ExitInteractable hotspot = exit.AddComponent<ExitInteractable>();
		hotspot.canTeleport = true;
		return hotspot;
	}

	static List<string> Record() {
		List<string> log = new List<string>();
		EventManager.OnSystemEvent += (t, d) => log.Add(t + " " + d);
		EventManager.OnLevelEvent += (t, l, d) => log.Add(t + " " + d);
		// Puzzle events log the puzzle's id instead of their data, so SkipPuzzle looks for
		// "Complete 0".
		EventManager.OnPuzzleEvent += (t, p, d) => log.Add(t + " " + p.id);
		return log;
	}

	// J33
	[Fact]
	public void LoadAndSwitchChapters() {
		// A save at level 3 starts in chapter 2.
		Main main = Start(3);
		Assert.Equal(2, Chapter.instance.id);
		Tap("playButton");
		Wait(2f);
		// Previous goes from the offered level 4 back to 3, in chapter 1, so the chapter is
		// switched.
		Host.Tap(main.levelSelect.previousLevelButton.gameObject);
		// Steps frame by frame, at most 600 times, until chapter 1's track is set; one more step
		// then shows it already playing.
		for (int i = 0; i < 600 && Sounds.instance.musicSource.clip.name != "MB_CH1"; i++)
			Host.Step();
		Host.Step();
		Assert.True(Sounds.instance.musicSource.isPlaying); // the new track fades in audibly
		Wait(4f);
		Assert.Equal(1, Chapter.instance.id);
		// Two scenes stay loaded after the switch, and level select offers level 3.
		Assert.Equal(2, SceneManager.sceneCount);
		Assert.StartsWith("3.", main.levelSelect.levelNameText.text);
		Assert.Empty(Host.errors);
	}

	// J34 J46: the first run plays the intro in chapter 5 with its game camera off; the story card
	// takes taps only after 2.4 s and a tap then starts one intro flash.
	[Fact]
	public void FirstRunIntro() {
		List<string> log = Record();
		MainScene.RegisterChapters();
		MainScene.Build();
		Wait(3f);
		Chapter05 chapter = (Chapter05)Chapter.instance;
		Assert.Equal(14, Level.instance.id);
		Assert.False(chapter.mainCamera.activeSelf);
		Text text = LevelUI.instance.introScreen.textBox;
		// Polls in 0.1 s steps, up to 300 times (30 s), until the story card is shown.
		for (int i = 0; i < 300 && !text.gameObject.activeInHierarchy; i++)
			Wait(0.1f);
		Assert.StartsWith(Language.GetText("intro1"), text.text);
		// Flashes are counted before the taps: a tap before the card accepts taps returns false,
		// and after 2.5 s two quick taps add only one flash.
		int flashes = log.FindAll(s => s == "StartFlash Intro").Count;
		Assert.False(Host.Tap(Host.FindActive("introButton")));
		Wait(2.5f);
		Tap("introButton");
		Tap("introButton");
		Assert.Equal(flashes + 1, log.FindAll(s => s == "StartFlash Intro").Count);
	}

	// J34: level 9 starts with chapter 3's world turned over and the NavMesh baked on its floor.
	[Fact]
	public void ChapterThreeTurnsWorldForLevel9() {
		UnityEngine.AI.NavMeshSurface surface = null;
		// The builder adds the NavMeshSurface to the first floor; buildCount 1 shows exactly one
		// bake.
		Play<Level9>(9, l => surface = l.floor[0].AddComponent<UnityEngine.AI.NavMeshSurface>());
		Assert.Equal(1, surface.buildCount);
		// The world's rotation must be within 0.1 degree of (180, 90, 0).
		Assert.True(Quaternion.Angle(Quaternion.Euler(180f, 90f, 0f), ((Chapter03)Chapter.instance).world.transform.rotation) < 0.1f);
		Assert.Empty(Host.errors);
	}

	// J35
	[Fact]
	public void StartLevel() {
		Level level = Play<Level>(11);
		Assert.True(level.active);
		Assert.Equal(Main.Location.GAME, Main.instance.location);
		Assert.True(LevelUI.instance.content.activeSelf);
		// The start event name is LEVEL_START followed by the level id.
		Assert.Contains(UnityEngine.Analytics.Analytics.events, e => e.name == AnalyticsManager.LEVEL_START + 11);
		Assert.Empty(Host.errors);
	}

	// J36
	[Fact]
	public void LevelSetUp() {
		Level level = Play<Level>(11, l => { Scene(l); l.playerStart.transform.localPosition = new Vector3(1f, 0f, 2f); });
		// The player is placed at playerStart, and components[1] is stone.
		Assert.Equal(level.playerStart.transform.position, level.player.transform.position);
		Assert.True(level.interactables[0].isEnabled);
		Assert.True(level.components[1].isEnabled);
		Assert.True(LevelUI.instance.helpButton.gameObject.activeSelf);
		Assert.Equal(GameCamera.CameraMode.Follow, Cam.mode);
	}

	// J37
	[Fact]
	public void ScreenFlash() {
		List<string> log = Record();
		Play<Level>(11);
		// The flash must start, flash in, and flash out in that order, each after the one before.
		int start = log.IndexOf("StartFlash Reload");
		Assert.True(start >= 0);
		Assert.True(log.IndexOf("FlashIn Reload") > start);
		Assert.True(log.FindLastIndex(e => e.StartsWith("FlashOut")) > log.IndexOf("FlashIn Reload"));
		Assert.DoesNotContain("StartFlash LoadChapter", log); // the reloaded chapter shows under the same flash
	}

	// J38
	[Fact]
	public void PauseBehindMenus() {
		GameObject roof = null;
		PlayFromMenu(10, l => {
			Chapter chapter = l.GetComponentInParent<Chapter>();
			// The roof is a chapter transition object with target state off: it is hidden while
			// level select is up and shown again back in the game.
			roof = Go("roof", chapter);
			chapter.tansitionObjects = new[] { new Chapter.ObjectState { gameObject = roof, targetState = false } };
		});
		Level level = Level.instance;
		Tap("optionsButton");
		Wait(1f);
		Tap("selectLevelButton");
		Wait(3f);
		Assert.False(level.active);
		Assert.Equal(GameCamera.CameraMode.Menu, Cam.mode);
		Assert.False(roof.activeSelf);
		// Level select's back button resumes the same Level object and its Follow camera.
		Host.Tap(Main.instance.levelSelect.backButton.gameObject);
		Wait(3f);
		Assert.True(level.active);
		Assert.True(roof.activeSelf);
		Assert.Equal(GameCamera.CameraMode.Follow, Cam.mode);
		Assert.Equal(Main.Location.GAME, Main.instance.location);
		Assert.Empty(Host.errors);
	}

	// J39
	[Fact]
	public void CameraPinch() {
		Play<Level>(11);
		Camera camera = Cam.GetComponent<Camera>();
		Assert.Equal(GameCamera.CameraMode.Follow, Cam.mode);
		// Two touches 400 px apart, then 100 px apart: pinching in raises the field of view to 45.
		Input.SetTouches(new Touch { position = new Vector2(500, 500) }, new Touch { fingerId = 1, position = new Vector2(900, 500) });
		Wait(0.1f);
		Input.SetTouches(new Touch { position = new Vector2(650, 500) }, new Touch { fingerId = 1, position = new Vector2(750, 500) });
		Wait(1.5f);
		Assert.Equal(45f, camera.fieldOfView, 1);
		// With no touches the field of view returns to 40.
		Input.SetTouches();
		Wait(1.5f);
		Assert.Equal(40f, camera.fieldOfView, 1);
		foreach (float dx in new[] { 30f, -30f }) { // two fingers slide sideways together: look around, up to 40°
			Input.SetTouches(new Touch { position = new Vector2(500, 500), deltaPosition = new Vector2(dx, 0) },
				new Touch { fingerId = 1, position = new Vector2(900, 500), deltaPosition = new Vector2(dx, 0) });
			Wait(0.5f);
			// Each slide pins lookH at 40 in the direction moved.
			Assert.Equal(dx > 0 ? 40f : -40f, Cam.lookH);
		}
		Input.SetTouches();
		Wait(0.1f);
		// Lifting both fingers resets lookH to 0.
		Assert.Equal(0f, Cam.lookH);
	}

	// J40
	[Fact]
	public void WalkOnFloorTap() {
		GameObject floor = null;
		Level level = Play<Level>(11, l => {
			floor = Go("floor", l);
			// The floor is 20 by 20 and 0.1 thick, so its top is 0.05 above its centre.
			floor.AddComponent<BoxCollider>().size = new Vector3(20f, 0.1f, 20f);
			// What the floor's EventTrigger does on a click (the stand-in has no EventTrigger).
			floor.AddComponent<Button>().onClick.AddListener(() => Chapter.instance.FloorClicked(null));
			l.floor = new GameObject[] { floor };
		});
		// Target 3 units across and 2 forward on the floor's top; the mouse position is set to its
		// screen point so the tap on the floor lands there.
		Vector3 target = floor.transform.position + new Vector3(3f, 0.05f, 2f);
		Input.mousePosition = Camera.main.WorldToScreenPoint(target);
		Tap("floor");
		Wait(3f);
		// The player must end within 0.2 of the target.
		Assert.True(Vector3.Distance(target, level.player.transform.position) < 0.2f);
	}

	// J41
	[Fact]
	public void WalkToHotspot() {
		Level level = Play<Level>(11, l => Scene(l));
		Tap("hotspot");
		Wait(4f);
		// The player walks to the hotspot, the camera switches to View, and the hotspot's collider
		// is off while its view is open.
		Assert.True(Vector3.Distance(level.interactables[0].transform.position, level.player.transform.position) < 0.2f);
		Assert.Equal(GameCamera.CameraMode.View, Cam.mode);
		Assert.False(level.interactables[0].collider.enabled);
	}

	// J42
	[Fact]
	public void OpenView() {
		List<string> log = Record();
		Level level = Play<Level>(11, l => Scene(l));
		Tap("peek");
		Wait(2f);
		Assert.Equal(GameCamera.CameraMode.View, Cam.mode);
		// The game camera takes the view camera's field of view, 30.
		Assert.Equal(30f, Cam.GetComponent<Camera>().fieldOfView, 1);
		Assert.True(BackShown);
		Assert.Contains("OpenView 0", log);
		Assert.Contains("OpenViewComplete 0", log);
	}

	// J43
	[Fact]
	public void LeaveView() {
		Level level = Play<Level>(11, l => l.views = new[] { Scene(l), null }); // an empty slot, as Init allows
		Tap("peek");
		Wait(2f);
		Tap("backButton");
		Wait(2f);
		Assert.Equal(GameCamera.CameraMode.Follow, Cam.mode);
		Assert.False(BackShown);
		// Leaving the view turns the hotspot's collider back on.
		Assert.True(level.interactables[0].collider.enabled);
	}

	// J44
	[Fact]
	public void StaticCutScene() {
		Level level = Play<Level>(11, l => {
			CutScene scene = Make<CutScene>("cutScene", l);
			scene.transform.position = new Vector3(5f, 8f, -9f);
			scene.sceneCamera = Make<Camera>("sceneCamera", scene);
			scene.sceneCamera.fieldOfView = 25f;
			scene.sceneCamera.enabled = false;
			scene.duration = 2f;
			l.cutScenes = new CutScene[] { scene };
			View view = Make<View>("cutView", l);
			view.isCutScene = true;
			view.duration = 2f;
			view.camera = Make<Camera>("cutCamera", view);
			view.camera.fieldOfView = 20f;
			view.camera.enabled = false;
			l.views = new View[] { view };
		});
		// With no delay the camera jumps to the cut scene's position at once, UI hidden for its 2
		// s duration, then back to Follow.
		level.ShowCutScene(0);
		Wait(0.5f);
		Assert.Equal(GameCamera.CameraMode.CutScene, Cam.mode);
		Assert.Equal(new Vector3(5f, 8f, -9f), Cam.transform.position);
		Assert.False(LevelUI.instance.content.activeSelf);
		Wait(2f);
		Assert.Equal(GameCamera.CameraMode.Follow, Cam.mode);
		Assert.True(LevelUI.instance.content.activeSelf);
		// A cut-scene view: UI off at once, camera to the view after the delay, back after its duration.
		level.ShowCutScene(0, 1f, true);
		Assert.False(LevelUI.instance.content.activeSelf);
		Wait(2.5f);
		Assert.Equal(GameCamera.CameraMode.View, Cam.mode);
		Assert.Equal(20f, Cam.GetComponent<Camera>().fieldOfView, 0);
		Wait(2.5f);
		Assert.Equal(GameCamera.CameraMode.Follow, Cam.mode);
		Assert.True(LevelUI.instance.content.activeSelf);
		// With isFinal set the view does not end: after 5 s the camera is still in View and the UI
		// stays hidden.
		level.views[0].isFinal = true; // a final one stays
		level.ShowCutScene(0, 0.5f, true);
		Wait(5f);
		Assert.Equal(GameCamera.CameraMode.View, Cam.mode);
		Assert.False(LevelUI.instance.content.activeSelf);
		Assert.Empty(Host.errors);
	}

	// J45
	[Fact]
	public void ExitAndOutro() {
		Level3 level = Play<Level3>(3, l => {
			foreach (string n in new[] { "helmet", "bubbleParticles", "water", "submarineHatch", "bolt", "playerModel" })
				typeof(Level3).GetField(n).SetValue(l, Go(n, l));
			l.submarine = Make<Animator>("submarine", l);
			l.submarineParts = new Renderer[0];
			// The outro also reaches level 1's and level 2's parts in the same chapter, so they
			// are filled too.
			Level1 level1 = l.transform.parent.GetComponentInChildren<Level1>();
			level1.bars = new GameObject[0];
			level1.bigStone = level1.smallStone = Go("stones", level1);
			Level2 level2 = l.transform.parent.GetComponentInChildren<Level2>();
			level2.leftDoor = level2.rightDoor = Go("doors", level2);
			// Nine interactable slots, with only the first, the exit, set.
			l.interactables = new Interactable[9];
			l.interactables[0] = Exit(l);
		});
		float distance = level.gameCamera.Distance;
		Tap("exit");
		Assert.False(LevelUI.instance.content.activeSelf);
		// Tapping the exit hides the UI and pulls the camera back 40 units.
		Assert.Equal(distance + 40f, level.gameCamera.Distance, 1);
		Wait(5f);
		Assert.Equal(Language.GetText("chapterEnding1"), LevelUI.instance.introScreen.textBox.text);
		Tap("introButton");
		Wait(10f);
		Assert.False(LevelUI.instance.introScreen.gameObject.activeSelf);
		// Once the intro screen is closed, the submarine's Animator is on and the completion event
		// for level 3 is logged.
		Assert.True(level.submarine.enabled);
		Assert.Contains(UnityEngine.Analytics.Analytics.events, e => e.name == AnalyticsManager.LEVEL_COMPLETE + 3);
		Assert.Empty(Host.errors);
	}

	// J47
	[Fact]
	public void LevelCompleteToLevelSelect() {
		// Last 10 means level 11 is played; finishing it opens level select, which moves on to 12
		// after the wait.
		Main main = PlayFromMenu(10, l => l.interactables = new[] { Exit(l) });
		Tap("exit");
		Wait(3f);
		Assert.Equal(Main.Location.LEVEL_SELECT, main.location);
		Assert.Contains(UnityEngine.Analytics.Analytics.events, e => e.name == AnalyticsManager.LEVEL_COMPLETE + 11);
		Wait(6f);
		Assert.StartsWith("12.", main.levelSelect.levelNameText.text);
		Assert.Empty(Host.errors);
	}

	// J47: the last level ends at the start screen with the MORE window, no ad.
	[Fact]
	public void LastLevelEndsAtStartScreen() {
		// Finishing level 13, the last, sets lastCompleteLevel to 13 and ends at the start screen
		// with the MORE window open.
		Main main = PlayFromMenu(12, l => l.interactables = new[] { Exit(l) });
		Tap("exit");
		Wait(2f);
		Assert.Equal(Main.Location.WINDOW, main.location);
		Assert.True(main.windows.moreGames.gameObject.activeSelf);
		Assert.True(main.mainMenu.gameObject.activeSelf);
		Assert.Equal(13, Model.lastCompleteLevel);
		Assert.Empty(Host.errors);
	}

	// J48
	[Fact]
	public void ShowHint() {
		Level level = Play<Level>(11, l => Scene(l));
		Tap("helpButton");
		Wait(1f);
		Tap("showHintButton");
		Wait(1f);
		// Of the two Touchables only stone has a hint, so the hint names it, with score 17.
		Assert.EndsWith("name: stone, score: 17", level.hint.ToString());
		Assert.Same(level.components[1].transform, LevelUI.instance.hintArrow.target);
		// Hint points start at 10, so showing a hint leaves 10 minus its cost.
		Assert.Equal(10 - Config.hintPointsForShowHint, Hints.hintsPoints);
	}

	// J49
	[Fact]
	public void ClearHint() {
		Level level = Play<Level>(11, l => Scene(l));
		Tap("helpButton");
		Wait(1f);
		Tap("showHintButton");
		Wait(1f);
		// Stone is moved far behind the camera; the arrow must still lie within the screen.
		level.components[1].transform.position = new Vector3(0f, 0f, -1000f);
		Wait(0.1f);
		Vector3 arrow = LevelUI.instance.hintArrow.transform.position;
		Assert.InRange(arrow.x, 0f, Screen.width);
		Assert.InRange(arrow.y, 0f, Screen.height);
		// Tapping the hinted stone clears the hint and the arrow's target and shows the help
		// button again.
		Tap("stone");
		Assert.Null(level.hint);
		Assert.Null(LevelUI.instance.hintArrow.target);
		Assert.True(LevelUI.instance.helpButton.gameObject.activeSelf);
	}

	// J50
	[Fact]
	public void SkipPuzzle() {
		List<string> log = Record();
		Level level = Play<Level>(11, l => {
			KeypadView keypad = Make<KeypadView>("keypad", l);
			keypad.numbers = new KeypadNumber[0];
			keypad.code = "4719";
			Scene(l, keypad);
		});
		Tap("peek");
		Wait(2f);
		Tap("helpButton");
		Wait(1f);
		Tap("skipPuzzleButton");
		Wait(1f);
		// Skipping completes puzzle 0, the keypad, and takes its cost from the 10 starting points.
		Assert.Contains("Complete 0", log);
		Assert.Equal(10 - Config.hintPointsForPuzzleSkip, Hints.hintsPoints);
		Assert.Empty(Host.errors);
	}

	// J51
	[Fact]
	public void LongPressGoesBack() {
		Level level = Play<Level>(11, l => Scene(l));
		Tap("peek");
		Wait(2f);
		// One finger held still for 1.2 s and then lifted acts as the back button.
		Input.SetTouches(new Touch { position = new Vector2(300, 300), phase = TouchPhase.Stationary });
		Wait(1.2f);
		Input.SetTouches();
		Wait(2f);
		Assert.Equal(GameCamera.CameraMode.Follow, Cam.mode);
		Assert.False(BackShown);
	}

	// J52
	[Fact]
	public void ChapterMusicAndAmbience() {
		PlayFromMenu(10, l => {
			l.ambienceMusic = "wind";
			l.ambientSounds = l.GetComponentInParent<Chapter>().ambientSounds = new[] { "gull" };
		});
		Sounds sounds = Sounds.instance;
		// Level 11's chapter plays MB_CH4, with the level's ambience at the level's volume.
		Assert.Equal("MB_CH4", sounds.musicSource.clip.name);
		Assert.Equal("wind", sounds.ambienceMusic.clip.name);
		Assert.Equal(Level.instance.ambineceMusicVolume, sounds.ambienceMusic.volume);
		Assert.Equal("gull", sounds.ambienceEfx.clip.name);
		Tap("optionsButton");
		Wait(1f);
		Tap("selectLevelButton");
		Wait(3f);
		// Back in the game the ambient effect restarts at intervals.
		Host.Tap(Main.instance.levelSelect.backButton.gameObject);
		var plays = new List<float>();
		bool was = false;
		// Over 80 s, each switch of isPlaying from off to on is logged; was is updated after each
		// check.
		for (float end = Time.time + 80f; Time.time < end; was = sounds.ambienceEfx.isPlaying) {
			Wait(Host.frameTime);
			if (sounds.ambienceEfx.isPlaying && !was)
				plays.Add(Time.time);
		}
		// Gaps of at most 9.1 s fit 80 / 9.1, about 8.8, into 80 s, so at least 8 starts are
		// expected.
		Assert.True(plays.Count >= 8);
		for (int i = 1; i < plays.Count; i++)
			Assert.InRange(plays[i] - plays[i - 1], 4.9f, 9.1f);
		Assert.Empty(Host.errors);
	}
}
