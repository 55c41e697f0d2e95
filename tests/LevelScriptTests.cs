// The level scripts (J135-J146, J32): each LevelN started through its chapter, its steps driven by
// its puzzles, components and inventory as the scene holds them.
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

public class LevelScriptTests : GameTest {
	/// <summary>
	/// True when any recorded event's name matches exactly. Several facts assert it false just
	/// before the last wait and true after it, which pins the moment completion is reported.
	/// </summary>
	static bool Tracked(string name) => Analytics.events.Any(e => e.name == name);

	/// <summary>
	/// Reorders the arguments so the parent comes first, as in the other helpers, and passes the
	/// active flag on. Facts pass false for objects they later expect the script to show, such as
	/// bagGiven or boatGirl.
	/// </summary>
	static GameObject G(Component l, string name, bool active = true) => Go(name, l, active);

	/// <summary>View id of level l (its index in views; other places hold plain views), with its pose camera.</summary>
	static T V<T>(Level l, int id, string name = null) where T : View {
		// When id lies past the end, the array grows to id + 1 and each gap below id gets a plain
		// View named "view" + i, so no slot below id stays null. For example, with two views and
		// id 5 the new length is 6, and slots 2 to 4 are filled with view2 to view4 before slot 5
		// is written below.
		if (l.views.Length <= id) {
			View[] views = new View[id + 1];
			l.views.CopyTo(views, 0);
			for (int i = l.views.Length; i < id; i++)
				views[i] = V<View>(l, i, "view" + i, views);
			l.views = views;
		}
		// The default name is the view type's name, so V<StoneView>(l, 3) makes an object called
		// "StoneView". An id already in range replaces whatever view sat at that index.
		return V<T>(l, id, name ?? typeof(T).Name, l.views);
	}

	/// <summary>
	/// Writes into the given array rather than l.views, so it works both while the array is being
	/// grown and afterwards.
	/// </summary>
	static T V<T>(Level l, int id, string name, View[] views) where T : View {
		T view = Make<T>(name, l);
		view.id = id;
		// The camera is a child named "pose", disabled, and placed 5 units back along local -z. A
		// few facts move it further out, such as -9 for the bar view in level 10.
		view.camera = Make<Camera>("pose", view);
		view.camera.enabled = false;
		view.camera.transform.localPosition = new Vector3(0f, 0f, -5f);
		// The assignment stores the view in its slot and yields it for the cast in one step.
		return (T)(views[id] = view);
	}

	/// <summary>A touchable named as the script looks it up, telling its listeners (Normal: a tap is its action).</summary>
	static Touchable T(Component parent, string name, Component listener, Touchable.TouchableType type = Touchable.TouchableType.Normal) {
		// The listener list holds only the listener's game object. Level 2's hatchCap later
		// overwrites it to notify two objects.
		Touchable t = Make<Touchable>(name, parent);
		t.touchableType = type;
		t.listeners = new[] { listener.gameObject };
		return t;
	}

	/// <summary>Hotspot index of level l (with its collider); exits are ExitInteractables.</summary>
	static Interactable I(Level l, int index, string name, bool exit = false) {
		// Each hotspot gets a BoxCollider and canTeleport set to true. The exit flag switches the
		// component to ExitInteractable.
		Interactable ia = exit ? Make<ExitInteractable>(name, l) : Make<Interactable>(name, l);
		ia.gameObject.AddComponent<BoxCollider>();
		ia.canTeleport = true;
		// Array.Resize keeps existing entries and leaves new slots null, so hotspots can be placed
		// in any order, and an index beyond the preset length still fits.
		if (l.interactables.Length <= index)
			System.Array.Resize(ref l.interactables, index + 1);
		return l.interactables[index] = ia;
	}

	/// <summary>Where c shows on screen: an inventory item's image, or a scene object through the (moving) camera.</summary>
	static Vector3 At(Component c) => c is InventoryItem item ? item.image.transform.position : Camera.main.WorldToScreenPoint(c.transform.position);

	/// <summary>Drags the slider towards progress over frames, holds, lets go.</summary>
	static void Slide(Slider s, float progress) {
		// The press goes to the slider's own object, and the pointer then moves while the button
		// is held.
		Host.MouseDown(s.gameObject);
		// The target is interpolated unclamped in the parent's space, so progress above 1
		// overshoots the end. For level 6's curtain, from (-3,0,-1) to (-3,2,-1) with progress
		// 1.3, the target is (-3,2.6,-1).
		Vector3 from = s.transform.position, to = s.transform.parent.TransformPoint(Vector3.LerpUnclamped(s.startPosition, s.endPosition, progress));
		// Ten frames, each moving the pointer one tenth of the way in world space. Frame 1 is at
		// 10% and frame 10 lands on the target.
		for (int i = 1; i <= 10; i++) {
			Input.mousePosition = Camera.main.WorldToScreenPoint(Vector3.Lerp(from, to, i / 10f));
			Host.Step();
		}
		// The pointer holds still for one second before release, so the release happens at rest on
		// the target.
		Wait(1f);
		Host.MouseUp(s.gameObject);
	}

	/// <summary>Drags the item (collected first if absent) over frames as the scene's EventTrigger does, dropping its copy on target.</summary>
	static void Drop(string type, Component target) {
		// An absent item is first collected at screen point (500,500), followed by a 1.2 s wait
		// before the drag. An item already in the inventory is dragged as it is.
		if (Inventory.instance.GetItemOfType(type) == null) {
			Inventory.instance.CollectItem(type, new Vector3(500, 500, 0));
			Wait(1.2f);
		}
		// Looks the item up again, because the first lookup returned null whenever the item had to
		// be collected.
		DragItem(Inventory.instance.GetItemOfType(type), At(target));
	}

	/// <summary>What chapter 1's earlier levels show in their solved state.</summary>
	static void Chapter1Props(Level l) {
		// The chapter sits two levels above the level in the hierarchy. Slots 0 and 1 are cast to
		// Level1 and Level2, so a chapter in another order throws InvalidCastException.
		Level[] levels = l.transform.parent.parent.GetComponent<Chapter>().levels;
		Level1 one = (Level1)levels[0];
		one.bars = new[] { G(one, "bar") };
		one.bigStone = G(one, "bigStone");
		one.smallStone = G(one, "smallStone");
		Level2 two = (Level2)levels[1];
		two.leftDoor = G(two, "leftDoor");
		two.rightDoor = G(two, "rightDoor");
	}

	/// <summary>
	/// Fills the earlier levels' props first, so the chapter can place them, then sizes Level3's
	/// hotspots to nine before its own objects are added.
	/// </summary>
	static void Level3Props(Level3 l) {
		Chapter1Props(l);
		l.interactables = new Interactable[9];
		l.helmet = G(l, "diverHelmet");
		l.bubbleParticles = G(l, "bubbles");
		l.water = G(l, "water");
	}

	/// <summary>A private serialized field, set as the scene sets it.</summary>
	static void Set(object o, string field, object value) =>
		o.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(o, value);

	[Fact]
	public void Level14IntroAdvancesAndSkips() { // J146
		// No setup callback is passed; the intro is driven through objects found by name.
		Level14 level = Play<Level14>(14);
		Assert.True(level.helicopter.activeSelf);
		Wait(13f);
		// After 13 s the intro text holds a blank line between paragraphs, which shows the text
		// has moved past its first part.
		Assert.Contains("\n\n", Host.FindActive("introText").GetComponent<Text>().text);
		Wait(3f);
		Tap("introButton");
		Wait(2f);
		Assert.True(level.sweeper.activeSelf);
		Assert.True(level.hazard3.activeSelf);
		Wait(2f);
		// Skipping takes two taps, the skip area and then the skip button. Afterwards the game is
		// back at chapter 1 with the main menu shown.
		Tap("introSkipArea");
		Tap("skipButton");
		Wait(3f);
		Assert.Equal(1, Chapter.instance.id);
		Assert.True(MainScene.main.mainMenu.shown);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void Level13MachineEndsInTheFinalOutro() { // J145
		Level13 level = Play<Level13>(13, l => {
			// The machine is view 5. Its five tube targets use the scene's naming, "TubeUseTarget"
			// and then "TubeUseTarget (1)" to "(4)", and all report to the machine.
			CentralMachineView machine = V<CentralMachineView>(l, 5);
			Text[] texts = new Text[5];
			for (int i = 0; i < 5; i++) {
				T(machine, i == 0 ? "TubeUseTarget" : "TubeUseTarget (" + i + ")", machine);
				// The private fields are numbered from 1 while the loop counts from 0, so i = 0
				// fills tubeObj1 with tube0. Each tube starts inactive.
				Set(machine, "tubeObj" + (i + 1), G(l, "tube" + i, false));
				texts[i] = Make<Text>("tubeText" + i, machine);
			}
			Set(machine, "tubeTexts", texts);
			l.playerObj = G(l, "playerObj");
			l.playerShadow = G(l, "playerShadow");
			l.sweeperObj = G(l, "sweeper", false);
			l.monitorGraph = G(l, "monitorGraph", false);
			l.sweeperParticles = G(l, "sweeperParticles", false);
			l.introCamera2 = Make<Animator>("introCamera2", l).gameObject;
			l.introCamera2.SetActive(false);
			l.hazard1 = Make<Animator>("hazard1", l);
			l.hazard2 = Make<Animator>("hazard2", l);
			l.hazard3 = G(l, "hazard3", false);
			l.hazard4 = G(l, "hazard4", false);
			l.rfWave = Make<RadioFrequency>("wave", l);
			// The wave needs a LineRenderer on its own object, assigned to lr.
			l.rfWave.lr = l.rfWave.gameObject.AddComponent<LineRenderer>();
		});
		for (int i = 0; i < 5; i++)
			Tap(i == 0 ? "TubeUseTarget" : "TubeUseTarget (" + i + ")");
		Wait(10f);
		Assert.True(level.sweeperObj.activeSelf);
		Assert.True(level.introCamera2.activeSelf);
		Tap("introButton");
		// After the first intro tap and 16 s, the wave has been told to go flat and the second
		// camera is off. A second intro tap then finishes the level.
		Wait(16f);
		Assert.Equal(0f, level.rfWave.targetAmplitude);
		Assert.False(level.introCamera2.activeSelf);
		Tap("introButton");
		Wait(1f);
		Assert.True(Tracked("LevelComplete_13"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void Level1TutorialStonesCrankPadlockAndExit() { // J135
		Level1 level = Play<Level1>(1, l => {
			l.tutorial = Make<Tutorial>("tutorial", l);
			// The walk spot sits outside the interactables array and gets its own collider,
			// because tapping it is what ends the tutorial.
			l.walkSpot = Make<Interactable>("walkSpot", l);
			l.walkSpot.gameObject.AddComponent<BoxCollider>();
			l.walkSpot.canTeleport = true;
			// Hotspot 4 is the handle spot and 2 the screw spot; both are asserted enabled as
			// their steps finish.
			I(l, 4, "handleSpot");
			I(l, 2, "screwSpot");
			I(l, 8, "exit", true);
			StoneView stones = V<StoneView>(l, 3);
			// Eight stones, each a StoneCube on an object with a MeshRenderer.
			stones.stones = Enumerable.Range(0, 8).Select(i => Make<MeshRenderer>("stone" + i, stones).gameObject.AddComponent<StoneCube>()).ToArray();
			HandleView crank = V<HandleView>(l, 6);
			crank.handleUsed = Make<Rotator>("handleUsed", crank);
			// The crank's limit is -900 degrees, and the fact turns it to -1000, past that limit.
			crank.handleUsed.minAngle = -900f;
			crank.handleUsed.listeners = new[] { crank.gameObject };
			crank.handlePlace = G(l, "handlePlace");
			crank.handleStone = G(l, "handleStone");
			DoorLockView padlock = V<DoorLockView>(l, 7);
			T(padlock, "padlockBody", padlock);
			padlock.key = T(padlock, "key", padlock).gameObject;
			// The key stays after its action, so its object remains in the view after the tap.
			padlock.key.GetComponent<Touchable>().destroyAfterAction = false;
			padlock.padlock = G(l, "padlock");
			padlock.padlockHandle = G(l, "padlockHandle");
			// Views 8 and 9 are cut scenes of 2 s each.
			V<View>(l, 8).isCutScene = true;
			V<View>(l, 9).isCutScene = true;
			l.views[8].duration = l.views[9].duration = 2f;
			l.bigStone = G(l, "bigStone");
			l.smallStone = G(l, "smallStone");
			l.door = G(l, "door");
			l.bars = new[] { G(l, "bar") };
			l.stoneParticles = Make<ParticleSystem>("stoneParticles", l);
			l.handleStone = Make<Touchable>("handleStone", l);
			l.yellowGlimpse = Make<Touchable>("yellowGlimpse", l);
			l.corkscrew = Make<Touchable>("corkscrew", l);
		});
		Wait(1f);
		Assert.True(level.tutorial.active);
		Assert.NotNull(Host.FindActive("tutorialBox"));
		Tap("walkSpot");
		Assert.False(level.tutorial.active);

		level.OpenView(3);
		Wait(2f);
		// SkipPuzzle returns true here. Hotspot 4 is enabled 4 s later, and after another 7 s the
		// big stone has moved to z 1.4.
		Assert.True(level.SkipPuzzle());
		Wait(4f);
		Assert.True(level.interactables[4].isEnabled);
		Wait(7f);
		Assert.Equal(1.4f, level.bigStone.transform.localPosition.z, 2);

		level.OpenView(6);
		Wait(2f);
		Turn(level.views[6].GetComponent<HandleView>().handleUsed, -1000f);
		Wait(3f);
		// After the crank turn the area mask is 9, and after the padlock it is 521, which is 9
		// plus 512.
		Assert.Equal(9, level.playerAgent.areaMask);
		Assert.True(level.interactables[2].isEnabled);
		Wait(6f);

		level.OpenView(7);
		Wait(2f);
		Tap("padlockBody");
		Wait(1f);
		Tap("key");
		Wait(4f);
		Assert.Equal(521, level.playerAgent.areaMask);
		Tap("exit");
		Wait(1f);
		Assert.True(Tracked("LevelComplete_1"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ChapterShowsEarlierLevelsSolved() { // J32
		// Only the props are built. The asserts read the earlier levels through the running
		// chapter, expecting the same values the level 1 and level 2 facts reach once solved.
		Play<Level3>(3, Level3Props);
		Level[] levels = Chapter.instance.levels;
		Assert.Equal(-3.55f, ((Level1)levels[0]).bars[0].transform.localPosition.y, 2);
		Assert.Equal(1.4f, ((Level1)levels[0]).bigStone.transform.localPosition.z, 2);
		Assert.Equal(-0.8f, ((Level2)levels[1]).leftDoor.transform.localPosition.z, 2);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void Level2StairsShaftTableAndHelmetExit() { // J136
		Level2 level = Play<Level2>(2, l => {
			Chapter1Props(l);
			l.interactables = new Interactable[10];
			PuzzleCircleView cylinder = V<PuzzleCircleView>(l, 0);
			cylinder.playerHelmet = G(l, "playerHelmet");
			cylinder.circlePiece = G(l, "circlePiece");
			// A single StoneCircle is enough for the cylinder puzzle to be skipped.
			cylinder.circles = new[] { Make<StoneCircle>("circle", cylinder) };
			ShaftView shaft = V<ShaftView>(l, 1);
			// The hatch keeps its scene name "hatch (1)" and turns down to -900 degrees, and the
			// fact turns it to -1000. Its listener is the shaft view.
			Rotator hatch = Make<Rotator>("hatch (1)", shaft);
			hatch.minAngle = -900f;
			hatch.listeners = new[] { shaft.gameObject };
			shaft.hatch = hatch;
			shaft.openCloseUpViewTarget = Make<Touchable>("closeUp", shaft);
			// Overwrites the listener list T sets, so the cap tap reaches both the shaft view and
			// the level.
			T(l, "hatchCap", shaft).listeners = new[] { shaft.gameObject, l.gameObject };
			LockView tableLock = V<LockView>(l, 4);
			// Range(1, 4) yields 1 to 4, giving lockRotator001 to lockRotator004.
			tableLock.lockNumbers = Enumerable.Range(1, 4).Select(i => Make<LockNumber>("lockRotator00" + i, tableLock)).ToArray();
			V<View>(l, 7).isCutScene = true;
			l.views[7].duration = 2f;
			Interactable exit = I(l, 7, "exit", true);
			// The exit uses ReactionType.Exit and sits at (2,0,1).
			exit.reactionType = Interactable.ReactionType.Exit;
			exit.transform.localPosition = new Vector3(2f, 0f, 1f);
			// A pickable touchable whose itemId is the name later tapped in the inventory. The
			// worn helmet starts inactive.
			Touchable helmet = T(l, "helmetPickup", l, Touchable.TouchableType.Pickable);
			helmet.componentId = "helmet";
			helmet.itemId = "Helmet02";
			l.helmet = G(l, "helmetWorn", false);
			l.hatch = hatch.gameObject;
			l.levelOneShadowHider = G(l, "shadowHider");
			l.stairs = new[] { G(l, "stair") };
			l.stones = new ParticleSystem[0];
			l.playerModel = G(l, "playerModel");
			// playerMesh is a child of the player's transform, and its local position is checked
			// once the level ends.
			l.playerMesh = G(l.player.transform, "playerMesh");
			l.gemUsed = G(l, "gemUsed");
			l.endLadderBottom = G(l, "ladderBottom").transform;
			// All six hint fields share one touchable.
			l.helmetReactor = l.boy = l.tableLock = l.tablePhoto = l.gem = l.glimpseTable = Make<Touchable>("reactor", l);
		});
		level.OpenView(0);
		Wait(2f);
		level.SkipPuzzle();
		Wait(2f);
		// The mask reads 112 once the cylinder puzzle is skipped.
		Assert.Equal(112, level.playerAgent.areaMask);
		Wait(4f);
		Tap("hatchCap");
		Wait(3f);
		Turn(level.hatch.GetComponent<Rotator>(), -1000f);
		Wait(3f);
		Assert.True(level.interactables[7].isEnabled);
		level.OpenView(4);
		Wait(2f);
		level.SkipPuzzle();
		Wait(4f);
		Assert.Equal(-0.8f, level.leftDoor.transform.localPosition.z, 2);
		// The first exit tap does not complete the level, because the helmet is not yet worn.
		// Picking it up and tapping Helmet02 shows the worn helmet, and the second exit tap then
		// completes the level.
		Tap("exit");
		Wait(5f);
		Assert.False(Tracked("LevelComplete_2"));
		Tap("helmetPickup");
		Wait(2f);
		Tap("Helmet02");
		Assert.True(level.helmet.activeSelf);
		Tap("exit");
		Wait(5f);
		Assert.True(Vector3.Distance(new Vector3(0f, -0.7f, 0f), level.playerMesh.transform.localPosition) < 0.01f); // lowered a little under the player
		Assert.True(Tracked("LevelComplete_2"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void Level3CageChestPropellerAndSubmarineLeaves() { // J137
		Level3 level = Play<Level3>(3, l => {
			Level3Props(l);
			CageView cage = V<CageView>(l, 0);
			// Six stops, 0.2 apart, from 0 to 1.
			cage.positions = new[] { 0f, 0.2f, 0.4f, 0.6f, 0.8f, 1f };
			cage.lockPuzzleSlider = Make<Slider>("lockPuzzleSlider", cage);
			cage.lockPuzzleButton = Make<Slider>("lockPuzzleButton", cage);
			cage.lockPuzzleButton.listeners = new[] { cage.gameObject };
			V<ChestLockView>(l, 2);
			l.waterAreaObj = G(l, "waterArea", false);
			l.waterAreaCollider = Make<MeshCollider>("waterAreaCollider", l);
			l.waterAreaCollider.enabled = false;
			l.cageDoor = l.chestLid = G(l, "door");
			l.cageSlider = l.glimpseSubmarine = l.propeller = l.engine = l.crowbar = Make<Touchable>("hintProp", l);
			l.chestLock = Make<Touchable>("chestLock", l);
			l.hammer = Make<Touchable>("hammer", l);
			l.hammer.isEnabled = false;
			PropellerView engine = V<PropellerView>(l, 6);
			// Targets are named engineTarget, enginePropellerTarget, propellerTarget, nutTarget
			// and wrenchTarget, each reporting to the propeller view.
			engine.targets = new[] { "engine", "enginePropeller", "propeller", "nut", "wrench" }.Select(n => T(engine, n + "Target", engine)).ToArray();
			engine.engine = G(engine, "engine", false);
			engine.propeller = G(engine, "propeller", false);
			engine.nut = G(engine, "nut");
			engine.wrench = Make<MeshRenderer>("wrenchUsed", engine).gameObject.AddComponent<Rotator>();
			// The wrench's limit is -1080 degrees, and the fact turns it to -1200.
			engine.wrench.minAngle = -1080f;
			engine.wrench.listeners = new[] { engine.gameObject };
			// View 8 is both a cut scene and the final view, and hotspot 8 is the exit.
			V<View>(l, 8).isCutScene = l.views[8].isFinal = true;
			I(l, 8, "exit", true);
			l.playerModel = G(l, "playerModel");
			l.bolt = G(l, "bolt");
			l.submarineHatch = G(l, "submarineHatch");
			l.submarine = Make<Animator>("submarine", l);
			l.submarine.enabled = false;
			l.submarineParts = new Renderer[0];
		});
		level.OpenView(0);
		Wait(2f);
		Assert.True(level.SkipPuzzle());
		Wait(3f);
		// After the cage, the mask is 384 and the water area's collider is enabled.
		Assert.Equal(384, level.playerAgent.areaMask);
		Assert.True(level.waterAreaCollider.enabled);
		level.OpenView(2);
		Wait(2f);
		Assert.True(level.SkipPuzzle());
		Wait(3f);
		Assert.True(level.hammer.isEnabled);
		// Uses == rather than Assert.Null because Unity's equality treats a destroyed object as
		// null, while Assert.Null only sees a null reference.
		Assert.True(level.chestLock == null);
		// Skipping the chest lock leaves view 3 current.
		Assert.Same(level.views[3], level.currentView);
		level.OpenView(6);
		Wait(2f);
		Tap("enginePropellerTarget");
		Wait(2f);
		Turn(level.views[6].GetComponent<PropellerView>().wrench, -1200f);
		Wait(4f);
		Assert.True(level.interactables[8].isEnabled);
		Tap("exit");
		Wait(6f);
		Assert.True(level.water.activeSelf);
		Tap("introButton");
		Wait(4f);
		Assert.True(level.submarine.enabled);
		Wait(4f);
		Assert.True(Tracked("LevelComplete_3"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void Level10PatrolCupsLeverPlatformKeypadDoorAndExit() { // J144
		Level10 level = Play<Level10>(10, l => {
			l.interactables = new Interactable[14];
			I(l, 12, "exit", true);
			ShellGameView cups = V<ShellGameView>(l, 2);
			// Three cups, with cup 1 marked right. The fact taps cup0 first and checks the puzzle
			// is not yet complete.
			cups.cups = Enumerable.Range(0, 3).Select(i => Make<Cup>("cup" + i, cups)).ToArray();
			cups.rightCup = 1;
			l.mixerView = V<MixerView>(l, 8);
			l.mixerTouch = Make<Touchable>("mixerTouch", l);
			Touchable autograph = T(l, "autograph", l, Touchable.TouchableType.Pickable);
			autograph.itemId = "Autograph10";
			autograph.isEnabled = false;
			// The autograph starts disabled, and its object also carries the Floatable used as the
			// signature.
			l.signature = autograph.gameObject.AddComponent<Floatable>();
			KeypadView keypad = l.keypadView = V<KeypadView>(l, 9);
			keypad.numbers = new KeypadNumber[0];
			// Views 12 to 14 are 2 s cut scenes; view 15 is a cut scene and final.
			foreach (int i in new[] { 12, 13, 14 })
				V<View>(l, i).isCutScene = true;
			l.views[12].duration = l.views[13].duration = l.views[14].duration = 2f;
			// fatMan and dj are one Character.
			l.fatMan = l.dj = Make<Character>("fatMan", l);
			l.vynil = Make<Floatable>("vinyl", l);
			l.vynil.gameObject.AddComponent<Touchable>().isEnabled = false;
			l.cupsTouch = Make<Touchable>("cupsTouch", l);
			T(l, "leverTouch", l);
			l.danceFloorCharacters = new GameObject[0];
			l.platform = G(l, "platform");
			l.discoFrame = l.bars = G(l, "discoFrame");
			V<View>(l, 15).isCutScene = l.views[15].isFinal = true;
			l.floorExtender1 = G(l, "floorExtender1");
			l.floorExtender2 = G(l, "floorExtender2");
			l.floorExtenderCollider1 = Make<BoxCollider>("floorCollider1", l);
			l.floorExtenderCollider2 = Make<BoxCollider>("floorCollider2", l);
			l.barman = Make<Animator>("barman", l);
			l.barmanCharacter = l.barman.gameObject.AddComponent<Barman>();
			// The barman gives Autograph10, the same id the pickup carries.
			l.barmanCharacter.itemToGive = "Autograph10";
			BarClosedOffView bar = V<BarClosedOffView>(l, 6);
			bar.barman = l.barmanCharacter;
			// The bar view is moved into the scene, and its camera is set 9 units back.
			bar.transform.localPosition = new Vector3(-13.8f, 0.3f, 72f);
			bar.camera.transform.localPosition = new Vector3(0f, 0f, -9f);
			l.nachosBlock = Make<Touchable>("nachosBlock", l);
			l.door = G(l, "door");
			l.endLevelTransform = G(l, "endLevel").transform;
		});
		Wait(11f);
		// After 11 s of the opening the nachos block is disabled.
		Assert.False(level.nachosBlock.isEnabled);
		level.OpenView(2);
		Wait(2f);
		Tap("cup0");
		Assert.False(level.views[2].GetComponent<Puzzle>().isComplete);
		Wait(2f);
		Tap("cup1");
		Wait(3f);
		Assert.Equal("That was good. You can have my record.", LevelUI.instance.textBox.textfield.text);
		Assert.True(level.cupsTouch == null);
		Assert.True(level.vynil.GetComponent<Touchable>().isEnabled);
		level.OpenView(8);
		Wait(2f);
		Assert.True(level.SkipPuzzle());
		Wait(3f);
		Assert.True(level.mixerTouch == null);
		Tap("autograph");
		level.OpenView(6);
		Wait(2f);
		// Dropping the autograph on the barman sets his state to 2, and a message box then has to
		// be tapped away.
		Drop("Autograph10", level.barman);
		Assert.Equal(2, level.barmanCharacter.state);
		Tap("messageBoxTapper");
		Wait(2f);
		// The mask goes from 25 after the bar to 17 after the lever, when the barman has gone and
		// the platform sits at z -7.31.
		Assert.Equal(25, level.playerAgent.areaMask);
		Tap("leverTouch");
		Wait(14f);
		Assert.False(level.barman.gameObject.activeSelf);
		Assert.Equal(-7.31f, level.platform.transform.localPosition.z, 2);
		Assert.Equal(17, level.playerAgent.areaMask);
		level.OpenView(9);
		Wait(2f);
		level.SkipPuzzle();
		Wait(4f);
		Assert.True(level.interactables[12].isEnabled);
		Tap("exit");
		Wait(3f);
		Assert.True(Tracked("LevelComplete_10"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void Level4PlankRoofLockTilesElectricAndElevatorDown() { // J138
		Level4 level = Play<Level4>(4, l => {
			l.interactables = new Interactable[9];
			I(l, 1, "woodenBarSpot");
			I(l, 2, "chimneySpot");
			I(l, 7, "elevatorSpot");
			V<RoofDoorLockView>(l, 5).pins = new Slider[0];
			ElectricPuzzleView electric = V<ElectricPuzzleView>(l, 8);
			// 31 fuses, each with four wires. The skip flags treat the first 30 as a grid six
			// wide: i < 6 is the top row, i >= 24 the bottom row, i % 6 == 0 the left column and i
			// % 6 == 5 the right. For example, fuse 7 is at row 1, column 1 and skips nothing,
			// while fuse 29 skips bottom and right.
			electric.fuses = Enumerable.Range(0, 31).Select(i => Make<MeshRenderer>("fuse" + i, electric).gameObject.AddComponent<Fuse>()).ToArray();
			for (int i = 0; i < 31; i++) {
				Fuse f = electric.fuses[i];
				f.fuseSwitch = f.gameObject;
				f.wires = Enumerable.Range(0, 4).Select(w => Make<MeshRenderer>("wire", f).gameObject.AddComponent<FuseConnection>()).ToArray();
				f.skipTopNeighbour = i < 6;
				f.skipBottomNeighbour = i >= 24;
				f.skipLeftNeighbour = i % 6 == 0;
				f.skipRightNeighbour = i % 6 == 5;
			}
			// The 31st fuse becomes the switch, and Take(30) removes it from the grid.
			electric.switchFuse = electric.fuses[30];
			electric.fuses = electric.fuses.Take(30).ToArray();
			electric.arrow = Make<PressureArrow>("arrow", electric);
			electric.wire1 = electric.wire2 = electric.flash = electric.endBox = Make<MeshRenderer>("wire", electric);
			V<View>(l, 9).isCutScene = true;
			l.views[9].duration = 5f;
			T(l, "woodenBarTarget", l);
			l.tilesTarget = T(l, "tilesTarget", l);
			// The tiles target neither disappears nor disables after its action, so the fact can
			// tap it twice in a row.
			l.tilesTarget.destroyAfterAction = l.tilesTarget.disableAfterAction = false;
			l.levelPointLights = new GameObject[0];
			l.platform = G(l, "platform");
			l.elevator = G(l, "elevator");
			l.roofTiles1Used = G(l, "roofTiles1Used", false);
			l.roofTiles2Used = G(l, "roofTiles2Used", false);
			l.girl = G(l, "girl");
			l.cog1 = G(l, "cog1");
			l.cog2 = G(l, "cog2");
			Touchable lever = T(l, "lever", l);
			// The lever also stays after its action, because it is pulled twice.
			lever.destroyAfterAction = lever.disableAfterAction = false;
			l.leverTouch = lever;
			l.lever = lever.gameObject;
			l.button = Make<Blinkable>("button", l);
			l.door = G(l, "door");
			l.doorLock = Make<Touchable>("doorLock", l);
			l.electricPuzzle = Make<Touchable>("electricPuzzle", l);
			// Three tile fields share one touchable, which starts disabled.
			l.roofTiles1 = l.roofTiles2 = l.tilesPlaceTarget = Make<Touchable>("roofTiles", l);
			l.roofTiles1.isEnabled = false;
			T(l, "lockpick", l, Touchable.TouchableType.Pickable).itemId = "Lockpick04";
			l.chimneyLockSlider1 = l.chimneyLockSlider2 = l.metalSlider = l.elevatorSlider = Make<Slider>("slider", l);
		});
		Tap("woodenBarTarget");
		// Tapping the wooden bar sets the mask to 57 and enables the chimney spot.
		Assert.Equal(57, level.playerAgent.areaMask);
		Assert.True(level.interactables[2].isEnabled);
		Tap("lockpick");
		Wait(2f);
		Assert.NotNull(Inventory.instance.GetItemOfType("Lockpick04"));
		level.OpenView(5);
		Wait(2f);
		Assert.True(level.SkipPuzzle());
		Wait(4.5f);
		Assert.Null(Inventory.instance.GetItemOfType("Lockpick04"));
		Assert.True(level.doorLock == null);
		// DeltaAngle maps the door's yaw into -180 to 180, so a yaw of 210 reads as -150.
		Assert.Equal(-150f, Mathf.DeltaAngle(0f, level.door.transform.localEulerAngles.y), 1);
		Assert.True(level.roofTiles1.isEnabled);
		Tap("tilesTarget");
		Tap("tilesTarget");
		Wait(5f);
		Assert.Equal(9.369f, level.elevator.transform.localPosition.y, 2);
		Assert.True(level.interactables[7].isEnabled);
		Tap("lever");
		Wait(6f);
		// Pulling the lever before the electric puzzle leaves the elevator at 9.369. After the
		// puzzle, the same pull lowers it to 7.149.
		Assert.Equal(9.369f, level.elevator.transform.localPosition.y, 2);
		level.OpenView(8);
		Wait(2f);
		Assert.True(level.SkipPuzzle());
		Wait(3f);
		Assert.True(level.electricPuzzle == null);
		Assert.Same(level.views[7], level.currentView);
		Tap("lever");
		Wait(6f);
		Assert.Equal(7.149f, level.elevator.transform.localPosition.y, 2);
		// View 9 was built without isFinal, so this assert checks that the script sets it.
		Assert.True(level.views[9].isFinal);
		Assert.True(Tracked("LevelComplete_4"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void Level5SafeSymbolsColoursLadderAndExit() { // J139
		Level5 level = Play<Level5>(5, l => {
			l.interactables = new Interactable[16];
			I(l, 15, "exit", true);
			SafeView safe = V<SafeView>(l, 5);
			safe.pins = new LockPin[0];
			safe.wheel = Make<Rotator>("safePuzzleRotator", safe);
			SymbolsView symbols = V<SymbolsView>(l, 8);
			symbols.symbols = new[] { Make<Symbols>("symbols", symbols) };
			symbols.symbols[0].symbols = G(symbols, "symbolRow");
			ColorPuzzleView colours = V<ColorPuzzleView>(l, 11);
			colours.fields = new[] { Make<ColorField>("field", colours) };
			// The single colour field points at gear 1, so two gears are built.
			colours.fields[0].gear = 1;
			colours.gears = new[] { G(colours, "gear0"), G(colours, "gear1") };
			V<View>(l, 14);
			l.leftDeskDoor = l.rightDeskDoor = G(l, "deskDoor");
			l.leftSymbols1 = l.leftSymbols2 = l.rightSymbols1 = l.rightSymbols2 = G(l, "deskSymbols");
			l.deskTopDoor = l.deskBottomDoor = Make<Touchable>("deskInnerDoor", l);
			l.leftDoor = G(l, "leftPaintingDoor");
			l.rightDoor = G(l, "rightPaintingDoor");
			l.gears = Enumerable.Range(0, 6).Select(i => G(l, "gear" + i)).ToArray();
			l.colorPuzzleTouch = Make<Touchable>("colorPuzzleTouch", l);
			l.woodBars = l.drawerKey = Make<Touchable>("drawerKey", l);
			l.deskTopDoor.isEnabled = l.drawerKey.isEnabled = false;
			T(l, "ladderTarget", l);
			l.safeTouch = Make<Touchable>("safeTouch", l);
			l.goldBarTouch = Make<Touchable>("goldBar", l);
			l.goldBarTouch.isEnabled = false;
			l.paper1 = Make<Slider>("paper1", l);
			l.safeBars = new[] { G(l, "safeBar") };
			l.safeDoor = G(l, "safeDoor");
			l.elevator = G(l, "elevator");
			l.hideMeObj = G(l, "hideMe");
			l.levelPointLights = new GameObject[0];
		});
		level.OpenView(5);
		Wait(2f);
		level.SkipPuzzle();
		Wait(5f);
		Assert.True(level.goldBarTouch.isEnabled);
		// After the safe the safe touchable points to view 6.
		Assert.Equal(6, level.safeTouch.viewId);
		level.OpenView(8);
		Wait(2f);
		Assert.True(level.SkipPuzzle());
		Wait(3f);
		Assert.True(level.deskTopDoor.isEnabled);
		// The symbols puzzle reparents the desk symbols under the desk door.
		Assert.Same(level.leftDeskDoor.transform, level.leftSymbols1.transform.parent);
		level.OpenView(11);
		Wait(2f);
		Assert.True(level.SkipPuzzle());
		Wait(3f);
		Assert.True(level.colorPuzzleTouch == null);
		Assert.True(level.drawerKey.isEnabled);
		Assert.Equal(0.269f, level.leftDoor.transform.localPosition.y, 2);
		Tap("ladderTarget");
		Wait(2f);
		Tap("exit");
		Wait(1f);
		Assert.True(Tracked("LevelComplete_5"));
		Assert.Empty(Host.errors);
	}

	static void Build7(Level7 l) {
		l.interactables = new Interactable[14];
		I(l, 13, "exit", true);
		I(l, 0, "hexagonSpot");
		// Hotspot 1 starts disabled and is expected enabled once the hexagon is solved, while
		// hotspot 0 is then disabled.
		I(l, 1, "hexagonStoneSpot").Enable(false);
		HexagonView hexagon = V<HexagonView>(l, 0);
		hexagon.circles = new[] { Make<HexagonCircle>("circle", hexagon) };
		// The circle's center and the view's center are the same object.
		hexagon.circles[0].center = hexagon.center = G(hexagon, "center");
		hexagon.circles[0].activeCircle = G(hexagon, "activeCircle");
		l.hexagon = G(l, "hexagon");
		l.hexPuzzleParticles = Make<ParticleSystem>("hexParticles", l);
		I(l, 7, "stoneHolderSpot");
		ControllerViewV2 controller = V<ControllerViewV2>(l, 6);
		controller.items = new[] { "CylGreen07", "CylRed07", "CylYellow07", "CylBlue07" };
		controller.crystalTargets = new CrystalTarget[4];
		GameObject[] crystals = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			CrystalTarget slot = controller.crystalTargets[i] = Make<CrystalTarget>("slot" + i, controller);
			slot.touchableType = Touchable.TouchableType.UseTarget;
			slot.correctCrystal = i;
			slot.destroyAfterAction = slot.disableAfterAction = false;
			slot.listeners = new[] { controller.gameObject };
			// The slots are spread along x at -1.8, -0.6, 0.6 and 1.8 with z -1, so each drop
			// lands on its own target.
			slot.transform.localPosition = new Vector3(1.2f * i - 1.8f, 0f, -1f);
			crystals[i] = G(controller, "crystal" + i, false);
			// Each crystal gets a pickable touchable, cylGreen to cylBlue, whose itemId matches
			// the controller's item at the same index.
			T(l, new[] { "cylGreen", "cylRed", "cylYellow", "cylBlue" }[i], l, Touchable.TouchableType.Pickable).itemId = controller.items[i];
		}
		// The slot ids, crystal objects and their placed transforms are private, so they are set
		// by reflection.
		Set(controller, "slotTouchIds", new[] { "slot0", "slot1", "slot2", "slot3" });
		Set(controller, "crystalObjs", crystals);
		Set(controller, "crystalPlacedTransforms", crystals.Select(c => c.transform).ToArray());
		l.stones = new[] { G(l, "stone") };
		l.stoneParticles = new[] { Make<ParticleSystem>("stoneParticles", l) };
		l.statueCloseUpTarget = Make<Touchable>("statueCloseUpTarget", l);
		l.statueCloseUpTarget.isEnabled = false;
		l.statueCloseUpView = Make<StatueCloseUpView>("statueCloseUpView", l);
		CubeLockView cubeLock = l.cubeLockView = V<CubeLockView>(l, 11);
		cubeLock.symbols = Make<Rotator>("wheel", cubeLock);
		// Six snap angles, all zero, and a four-digit combo of zeros.
		cubeLock.symbols.snapAngles = new float[6];
		cubeLock.combo = new int[4];
		V<View>(l, 15).isCutScene = V<View>(l, 16).isCutScene = true;
		l.views[15].duration = l.views[16].duration = 2f;
		V<View>(l, 17).isCutScene = l.views[17].isFinal = true;
		l.items = new[] { "Cube0107", "Cube0207", "Cube0307", "Cube0407" };
		// Each cube object is named after its item with "Key" appended, starts inactive and gets a
		// CubeKey.
		l.cubes = l.items.Select(id => G(l, id + "Key", false)).ToArray();
		cubeLock.cubes = l.cubes.Select(c => c.AddComponent<CubeKey>()).ToArray();
		// The targets are named in the order 2, 4, 3, 1 and paired with items by position:
		// cubeTarget2 with Cube0107, cubeTarget4 with Cube0207, cubeTarget3 with Cube0307 and
		// cubeTarget1 with Cube0407. The fact taps them in that same order.
		l.cubePlaceTargets = new[] { 2, 4, 3, 1 }.Select(i => T(l, "cubeTarget" + i, l)).ToArray();
		for (int i = 0; i < 4; i++)
			l.cubePlaceTargets[i].itemId = l.items[i];
		l.cubeLockHex = Make<Rotator>("cubeLockHex", l);
		l.doorBlocker1 = G(l, "doorBlocker1");
		l.doorBlocker2 = G(l, "doorBlocker2");
		l.doorBlock = G(l, "doorBlock");
		l.leftDoor = G(l, "leftDoor");
		l.rightDoor = G(l, "rightDoor");
		l.endTargetTransform = G(l, "endTarget").transform;
	}

	[Fact]
	public void Level7CountsItsPickupsAfreshOnAReplay() { // J141
		// The hint on view 6 starts off. Collecting all four crystals turns it on.
		Play<Level7>(7, l => { Build7(l); l.views[6].hintEnabled = false; });
		foreach (string crystal in new[] { "cylGreen", "cylRed", "cylYellow", "cylBlue" })
			Tap(crystal);
		Assert.True(Level.instance.views[6].hintEnabled);
		Main.instance.StartLevel(7); // played again, as the level select's play button does
		Wait(3f);
		// On the replay, one pickup leaves the hint off, so pickups from the first run are not
		// counted again.
		Tap("cylGreen");
		Assert.False(Level.instance.views[6].hintEnabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void Level7HexagonCubesCubeLockAndEndWalk() { // J141
		Level7 level = Play<Level7>(7, Build7);
		level.OpenView(0);
		Wait(2f);
		Assert.True(level.SkipPuzzle());
		Wait(3f);
		Assert.Equal(0.351f, level.hexagon.transform.localPosition.y, 2);
		Assert.False(level.interactables[0].isEnabled);
		Assert.True(level.interactables[1].isEnabled);
		foreach (string crystal in new[] { "cylGreen", "cylRed", "cylYellow", "cylBlue" })
			Tap(crystal);
		Wait(4f);
		Assert.True(level.statueCloseUpTarget.isEnabled && level.statueCloseUpView.isFloating);
		Assert.InRange(level.statue.transform.localPosition.y, 1.49f, 1.65f);
		level.OpenView(6);
		Wait(2f);
		ControllerViewV2 controller = level.views[6].GetComponent<ControllerViewV2>();
		for (int i = 0; i < 4; i++)
			Drop(controller.items[i], controller.crystalTargets[i]);
		Wait(5f);
		Assert.Equal(0.233f, level.stones[0].transform.localPosition.y, 2);
		Assert.True(level.interactables[7].isEnabled);
		foreach (int i in new[] { 2, 4, 3, 1 }) {
			Tap("cubeTarget" + i);
			// A short pause between taps.
			Wait(0.2f);
		}
		Assert.True(level.cubes.All(c => c.activeSelf));
		level.OpenView(11);
		Wait(2f);
		level.SkipPuzzle();
		Wait(3f);
		Assert.True(level.interactables[13].isEnabled);
		Assert.True(level.doorBlocker1.activeSelf);
		Tap("exit");
		Wait(3f);
		// The level is not complete 3 s after the exit tap, but it is by 5 s.
		Assert.False(Tracked("LevelComplete_7"));
		Wait(2f);
		Assert.True(Tracked("LevelComplete_7"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void Level8GongMonksCubeLockAndLadder() { // J142 (and J32: chapter 3 shows level 7 solved)
		Level8 level = Play<Level8>(8, l => {
			// Level 7 is slot 0 of this chapter. Its solved props share one object, because the
			// chapter moves them when level 8 starts.
			Level7 seven = (Level7)l.transform.parent.parent.GetComponent<Chapter>().levels[0];
			seven.monkRobe = seven.chestLidBar = seven.chestLid = seven.greenCrystal = seven.greenGlimpse = seven.purpleGlimpse = G(seven, "solvedProp");
			seven.statue = Make<Floatable>("statue", seven).gameObject;
			seven.stoneHolderDoors = new[] { G(seven, "holderDoor") };
			l.interactables = new Interactable[12];
			I(l, 11, "exit", true);
			CubeLockView cubeLock = l.cubeLockView = V<CubeLockView>(l, 9);
			cubeLock.symbols = Make<Rotator>("wheel", cubeLock);
			cubeLock.symbols.snapAngles = new float[6];
			// A one-digit combo with a single cube.
			cubeLock.combo = new[] { 1 };
			cubeLock.cubes = new[] { Make<CubeKey>("cube", cubeLock) };
			V<View>(l, 16).isCutScene = V<View>(l, 17).isCutScene = true;
			l.views[16].duration = l.views[17].duration = 3f;
			V<View>(l, 18).isCutScene = l.views[18].isFinal = true;
			T(l, "gongTarget", l);
			l.ringTarget = T(l, "ringTarget", l);
			// Each monk is one object with an Animator, a Jump and a Character, and the array
			// holds the Characters.
			l.monks = Enumerable.Range(0, 3).Select(i => Make<Animator>("monk" + i, l).gameObject.AddComponent<Jump>().gameObject.AddComponent<Character>()).ToArray();
			l.monkObjects = new GameObject[0];
			l.firstFloorInteractables = l.secondFloorInteractables = new Interactable[0];
			l.level7NavMesh = l.level7ExitLight = l.level7DarkMesh = l.roof = l.doorBlocker = l.doorBlock = G(l, "prop");
			l.entranceleftDoor = l.entrancerightDoor = l.leftDoor = l.rightDoor = G(l, "door");
			l.secondFloorObj = l.level8FloorExtender = G(l, "secondFloor");
			l.secondFloorCollider = Make<MeshCollider>("secondFloorCollider", l);
			l.level8FloorExtenderCollider = Make<BoxCollider>("floorExtender", l);
			l.playerMesh = G(l, "playerMesh");
			l.endLadderBottomTransform = G(l, "ladderBottom").transform;
			foreach (string floor in new[] { "FirstFloorArea", "SecondFloorArea" }) {
				ActiveArea area = Make<ActiveArea>(floor, l);
				// The first character of the name picks the side: FirstFloorArea sits at x -3 and
				// SecondFloorArea at x 3, both at z 3. Each area has a hotspot at the same spot,
				// index 1 or 2, named with "Spot" appended.
				area.transform.localPosition = new Vector3(floor[0] == 'F' ? -3f : 3f, 0f, 3f);
				area.targetObject = l.player;
				area.listeners = new[] { l.gameObject };
				I(l, floor[0] == 'F' ? 1 : 2, floor + "Spot").transform.localPosition = area.transform.localPosition;
			}
			l.stoveTarget = Make<Touchable>("stoveTarget", l);
			l.stoveHerbTarget = Make<Touchable>("stoveHerbTarget", l);
			l.stoveHerbTarget.isEnabled = false;
		});
		Tap("SecondFloorAreaSpot");
		Wait(0.5f);
		Assert.True(level.secondFloorObj.activeSelf && level.secondFloorCollider.enabled);
		Tap("FirstFloorAreaSpot");
		Wait(0.5f);
		Assert.False(level.secondFloorObj.activeSelf);
		// Herb08 is collected first, so it can serve as the drop target. Drop then collects
		// TeapotWater08 and drags it onto the herb, which yields TeapotWaterHerb08 and moves the
		// stove from its plain target to the herb target.
		Inventory.instance.CollectItem("Herb08", new Vector3(500, 500, 0));
		Wait(1.2f);
		Drop("TeapotWater08", Inventory.instance.GetItemOfType("Herb08"));
		Assert.NotNull(Inventory.instance.GetItemOfType("TeapotWaterHerb08"));
		Assert.False(level.stoveTarget.isEnabled);
		Assert.True(level.stoveHerbTarget.isEnabled);
		Assert.Equal("TeapotWaterHerb08", level.stoveHerbTarget.itemId);
		// Checks that level 7's holder door and statue were put in their solved places by the
		// chapter.
		Assert.Equal(-100f, Mathf.DeltaAngle(0f, ((Level7)Chapter.instance.levels[0]).stoneHolderDoors[0].transform.localEulerAngles.z), 1);
		Assert.InRange(((Level7)Chapter.instance.levels[0]).statue.transform.localPosition.y, 1.49f, 1.65f);
		Tap("gongTarget");
		Wait(5f);
		// The gong hands monk 1 a tea cup and sets its gongHit animator bool.
		Assert.Equal("CupTea08", level.monks[1].itemToGive);
		Assert.True(level.monks[1].GetComponent<Animator>().GetBool("gongHit"));
		Wait(2f);
		Tap("ringTarget");
		level.OpenView(9);
		Wait(2f);
		level.SkipPuzzle();
		Wait(5f);
		// After the cube lock the mask is 56 and the exit is enabled.
		Assert.Equal(56, level.playerAgent.areaMask);
		Assert.True(level.interactables[11].isEnabled);
		Tap("exit");
		Wait(5f);
		Assert.True(Tracked("LevelComplete_8"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void Level9ArrowsWheelGreenColumnAndBoatOutro() { // J143
		Level9 level = Play<Level9>(9, l => {
			l.interactables = new Interactable[17];
			I(l, 16, "exit", true);
			ArrowPuzzleView arrows = V<ArrowPuzzleView>(l, 1);
			arrows.arrowBars = Enumerable.Range(0, 6).Select(i => Make<ArrowBar>("arrowBar" + i, arrows)).ToArray();
			for (int i = 0; i < 6; i++)
				arrows.arrowBars[i].type = i < 3 ? ArrowBar.ArrowType.Down : ArrowBar.ArrowType.Up;
			l.wheel = G(l, "waterWheelDisk");
			l.arrowTouch = Make<Touchable>("arrowTouch", l);
			l.wheelDoor = Make<Touchable>("wheelDoor", l);
			l.wheelDoor.isEnabled = false;
			Rotator wheel = Make<Rotator>("wheel", l);
			// The water wheel handle stops at 90 degrees, and the fact turns it to 100.
			wheel.maxAngle = 90f;
			wheel.listeners = new[] { l.gameObject };
			V<MemoryBoxView>(l, 5).caps = new MemoryCap[0];
			l.tool = Make<Touchable>("lanternTool", l);
			l.tool.isEnabled = false;
			l.boxDoor1 = G(l, "boxDoor1");
			l.boxDoor2 = G(l, "boxDoor2");
			SliderView green = V<SliderView>(l, 14);
			green.hasBlockedLines = false;
			green.sliderButton = Make<SliderButton>("sliderButton", green);
			green.endPositionTransform = G(green, "end").transform;
			// Views 16 and 22 are 2 s cut scenes; view 23 is a cut scene and final.
			foreach (int i in new[] { 16, 22, 23 })
				V<View>(l, i).isCutScene = true;
			l.views[16].duration = l.views[22].duration = 2f;
			l.views[23].isFinal = true;
			T(l, "pilonGreenExtrude", l);
			// Three columns, each with a NavMeshObstacle and an extrude child.
			l.columns = Enumerable.Range(0, 3).Select(i => Make<UnityEngine.AI.NavMeshObstacle>("column" + i, l).gameObject.AddComponent<Column>()).ToArray();
			foreach (Column c in l.columns)
				c.extrude = G(c, "extrude");
			l.navMeshColliders = Enumerable.Range(0, 3).Select(i => Make<MeshCollider>("navMesh" + i, l)).ToArray();
			l.sliderPuzzleTouches = new BaseComponent[0];
			l.sliderPuzzle3Interactable = I(l, 14, "slider3Spot");
			l.puzzleDoors = new[] { G(l, "door0"), G(l, "door1") };
			// Both doors' target positions are (1,1,1), which door 0 must reach after the wheel
			// turn.
			l.doorsPosition = new[] { Vector3.one, Vector3.one };
			l.level7ExitLight = l.level8ExitLight = l.blocker = l.waterWheel = l.playerModel = l.playerShadow = G(l, "prop");
			l.boat = G(l, "boat");
			l.boatGirl = G(l, "boatGirl", false);
			l.boatParts = new[] { Make<MeshRenderer>("boatPart", l).gameObject };
			l.boatmanObj = l.boatGirlObj = Make<SkinnedMeshRenderer>("boatman", l).gameObject;
			l.boatmanPoleObj = Make<MeshRenderer>("pole", l).gameObject;
			l.monkBoat = Make<Animator>("monkBoat", l);
		});
		level.OpenView(1);
		Wait(2f);
		Assert.True(level.SkipPuzzle());
		Wait(5f);
		Assert.True(level.arrowTouch == null);
		Assert.True(level.wheelDoor.isEnabled);
		// Solving the arrows turns the wheel disk half a turn from identity.
		Assert.Equal(180f, Quaternion.Angle(Quaternion.identity, level.wheel.transform.localRotation), 0);
		Turn(Host.FindActive("wheel").GetComponent<Rotator>(), 100f);
		Wait(10f);
		Assert.Equal(Vector3.one, level.puzzleDoors[0].transform.localPosition);
		level.OpenView(5);
		Wait(2f);
		Assert.True(level.SkipPuzzle());
		Wait(3f);
		Assert.True(level.tool.isEnabled);
		// Skipping the memory box enables the tool and opens box door 1 by 10 degrees.
		Assert.Equal(10f, Quaternion.Angle(Quaternion.identity, level.boxDoor1.transform.localRotation), 1);
		level.OpenView(14);
		Wait(2f);
		level.SkipPuzzle();
		Wait(5f);
		Assert.False(level.sliderPuzzle3Interactable.isEnabled);
		Tap("pilonGreenExtrude");
		Wait(4f);
		// Extruding the green pylon enables the third nav mesh collider and the exit.
		Assert.True(level.navMeshColliders[2].enabled);
		Assert.True(level.interactables[16].isEnabled);
		Tap("exit");
		Wait(6f);
		Assert.True(level.boatGirl.activeSelf);
		Tap("introButton");
		Wait(7f);
		Assert.True(level.monkBoat.GetBool("row"));
		Assert.True(Tracked("LevelComplete_9"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void Level6GateMachinePlatformAndCarOutro() { // J140
		Level6 level = Play<Level6>(6, l => {
			l.interactables = new Interactable[28];
			I(l, 27, "exit", true);
			MachineView machine = V<MachineView>(l, 19);
			// The fuse target's target object is the fuse child of the machine.
			T(machine, "fuseTarget", machine).targetObject = G(machine, "fuse");
			machine.litLights = new Blinkable[0];
			machine.machineLights = new MachineLight[0];
			// Lit and unlit green lights are the same four objects.
			machine.greenLightsLit = machine.greenLightsUnlit = Enumerable.Range(0, 4).Select(i => G(machine, "green" + i)).ToArray();
			foreach (int i in new[] { 24, 25 })
				V<View>(l, i).isCutScene = true;
			l.views[24].duration = 2f;
			l.views[25].isFinal = true;
			l.doorsView = V<DoorsView>(l, 3);
			// The doors view owns hotspot 4 as its curtain spot.
			l.doorsView.curtainInteractable = I(l, 4, "curtainSpot");
			T(l, "gateTarget", l);
			l.gateKeyUsedTarget = T(l, "gateKeyUsed", l);
			l.gateKeyUsedTarget.destroyAfterAction = false;
			l.gateKeyUsed = l.gateKeyUsedTarget.gameObject;
			// The used gate key starts hidden and stays after its action.
			l.gateKeyUsed.SetActive(false);
			l.metalDetectorPathTransforms = new[] { G(l, "pathPoint").transform };
			l.outsideInteractables = l.insideInteractables = new Interactable[0];
			l.levelPointLights = new GameObject[0];
			l.hideMeObj = l.doorInteractableObj = l.leftFrontDoor = l.rightFrontDoor = l.gateDoorLeft = l.gateDoorRight = G(l, "prop");
			l.platform = G(l, "platform");
			l.cog1 = l.cog2 = G(l, "cog");
			l.playerModel = l.playerShadow = G(l, "playerModel");
			l.car = Make<Animator>("car", l);
			l.car.enabled = false;
			Dog dog = Make<Dog>("dog", l);
			// The dog sits at (3,0,-1), gives Cloth06 and reports to the level. Its Animator goes
			// on the same object.
			dog.transform.localPosition = new Vector3(3f, 0f, -1f);
			dog.itemToGive = "Cloth06";
			dog.listeners = new[] { l.gameObject };
			l.dog = dog.gameObject.AddComponent<Animator>();
			l.dogBag = G(l, "dogBag", false);
			l.backyardBag = G(l, "backyardBag");
			l.bagGiven = G(l, "bagGiven", false);
			l.bagTouch = Make<Touchable>("bagTouch", l);
			l.bagTouch.isEnabled = false;
			V<View>(l, 22).isCutScene = true;
			l.views[22].duration = 2f;
			Slider curtain = Make<Slider>("curtainSlider", l);
			// The curtain runs from y 0 to y 2 at x -3 and snaps to either end. The fact slides it
			// to 1.3, past the top.
			curtain.transform.localPosition = curtain.startPosition = new Vector3(-3f, 0f, -1f);
			curtain.endPosition = new Vector3(-3f, 2f, -1f);
			curtain.snap = true;
			curtain.snapPositions = new[] { 0f, 1f };
			curtain.listeners = new[] { l.gameObject };
			l.curtainSlider = curtain;
			I(l, 6, "janitorRoomSpot");
			BackyardView yard = l.backyardView = V<BackyardView>(l, 8);
			yard.mark = G(yard, "mark", false);
			yard.redLight = G(yard, "redLight", false);
			yard.greenLight = G(yard, "greenLight", false);
			yard.metalDetector = Make<Draggable>("metalDetectorUsed", yard);
			// A use target that takes MetalDetector06 and reports to the level, placed at
			// (1.5,0,-1) inside the backyard view.
			Touchable use = T(yard, "DetectorUseTarget", l, Touchable.TouchableType.UseTarget);
			use.itemId = "MetalDetector06";
			use.transform.localPosition = new Vector3(1.5f, 0f, -1f);
			l.metalDetector = G(l, "metalDetector", false);
			I(l, 8, "backyardSpot");
			I(l, 9, "markSpot");
		});
		// The mask starts at 3072 and becomes 7168 after the curtain, which is 3072 plus 4096.
		Assert.Equal(3072, level.playerAgent.areaMask);
		Dog dog = level.dog.GetComponent<Dog>();
		Drop("Cloth06", dog);
		// The cloth sets the dog's state to 1. After 12 s the bag has been given and both the bag
		// and the dog are touchable again.
		Assert.Equal(1, dog.state);
		Wait(12f);
		Assert.True(level.bagGiven.activeSelf);
		Assert.True(level.bagTouch.isEnabled && dog.isEnabled);
		Slider curtain = (Slider)level.curtainSlider;
		Slide(curtain, 1.3f);
		Wait(1f);
		Assert.Equal(7168, level.playerAgent.areaMask);
		Assert.False(curtain.isEnabled);
		level.OpenView(8);
		Wait(2f);
		// The drop target is the use target's transform, found by name while the backyard view is
		// open.
		Drop("MetalDetector06", Host.FindActive("DetectorUseTarget").transform);
		Assert.True(level.metalDetector.activeSelf);
		Wait(2f);
		// The detector shows for about 2 s and then hides. The mark spot opens and the backyard
		// spot closes.
		Assert.False(level.metalDetector.activeSelf);
		Assert.True(level.interactables[9].isEnabled);
		Assert.False(level.interactables[8].isEnabled);
		Tap("gateTarget");
		Wait(1f);
		Tap("gateKeyUsed");
		Wait(3f);
		// 8192 + 4096 + 3072 = 15360 after the gate key. After the machine the mask is 31744,
		// which adds 16384.
		Assert.Equal(1 << 13 | 1 << 12 | 3072, level.playerAgent.areaMask);
		Tap("fuseTarget");
		level.OpenView(19);
		Wait(4f);
		level.SkipPuzzle();
		Wait(4f);
		Assert.Equal(31744, level.playerAgent.areaMask);
		Assert.True(level.interactables[27].isEnabled);
		Tap("exit");
		Wait(6f);
		// After the exit, the player model is hidden, and the intro tap then starts the car's
		// animator.
		Assert.False(level.playerModel.activeSelf);
		Tap("introButton");
		Wait(6f);
		Assert.True(level.car.enabled);
		Assert.True(Tracked("LevelComplete_6"));
		Assert.Empty(Host.errors);
	}
}
