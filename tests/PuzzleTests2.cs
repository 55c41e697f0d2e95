// Puzzles J116-J134: each view built as the scene holds it, opened by its level, played by taps and drags.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Most tests build two copies of one puzzle view, play the first by taps, drags and item drops
/// until it reports completion, and skip the second through the hint window. The list from
/// Completed records each puzzle event so every step can check whether completion has happened yet.
/// </summary>
public class PuzzleTests2 : GameTest {
	/// <summary>
	/// Button 0 is pressed before and after the sixteen chosen buttons, and completion is expected
	/// only after that second press of button 0.
	/// </summary>
	[Fact]
	public void OctagonButtonsOpenOnTheRightSet() { // J120
		List<Puzzle> done = Completed();
		// The played copy sits at view 0 of level 11 and the skipped copy at view 1; Parts lays
		// the 24 buttons out in rows of six, 0.2 apart.
		OctagonView[] v = Two<OctagonView>(11, 0, o => o.buttons = Parts<OctagonButton>("button", o, 24));
		Open(0);
		Press(v[0].buttons[0]);
		foreach (int i in new[] { 1, 3, 4, 7, 8, 9, 10, 11, 13, 14, 16, 18, 19, 20, 21, 23 })
			Press(v[0].buttons[i], 1, 0.2f);
		Assert.Empty(done);
		Press(v[0].buttons[0]);
		Assert.Equal(new Puzzle[] { v[0] }, done);
		SkipSecond(v, done);
	}

	/// <summary>
	/// Both copies start with canSkip false, so each has its fuse dropped on its target before
	/// anything else; the second copy is skipped only after that.
	/// </summary>
	[Fact]
	public void MachineRepeatsTheLightSequence() { // J116
		List<Puzzle> done = Completed();
		MachineView[] v = Two<MachineView>(11, 19, m => {
			m.canSkip = false;
			Touchable fuse = Part<Touchable>("fuseTarget1", m, 2.5f);
			fuse.touchableType = Touchable.TouchableType.UseTarget;
			fuse.itemId = "Fuse06";
			fuse.targetObject = Go("fuse", m);
			m.buttonTouch = Part<Touchable>("goButton", m, 1.5f, 0.5f);
			m.buttonTouch.touchableType = Touchable.TouchableType.Normal;
			m.buttonTouch.destroyAfterAction = false;
			m.machineLights = Parts<MachineLight>("light", m, 8);
			foreach (MachineLight l in m.machineLights) { l.lit = Go("lit", l); l.unlit = Go("unlit", l); }
			m.litLights = new[] { Make<Blinkable>("litLight", m) };
			// The lit green lights are made with false and the unlit ones without it; the final
			// assertion expects every lit one active once the sequence is repeated.
			m.greenLightsLit = Enumerable.Range(0, 4).Select(i => Go("greenLit", m, false)).ToArray();
			m.greenLightsUnlit = Enumerable.Range(0, 4).Select(i => Go("greenUnlit", m)).ToArray();
		});
		MachineView machine = v[0];
		Open(19);
		Use("Fuse06", Host.FindActive("fuseTarget1").transform);
		// The 3.5 s wait and the 5 s waits after the go button give the light sequence time to
		// play before any light is pressed.
		Wait(3.5f);
		Press(machine.buttonTouch, 1, 5f);
		// Light 3 pressed alone after the sequence leaves done empty; the go button then replays
		// the sequence, and lights 4, 3, 6 and 2 complete it.
		Press(machine.machineLights[3], 1, 1.5f);
		Assert.Empty(done);
		Press(machine.buttonTouch, 1, 5f);
		foreach (int i in new[] { 4, 3, 6, 2 })
			Press(machine.machineLights[i]);
		Assert.Equal(new Puzzle[] { machine }, done);
		Assert.All(machine.greenLightsLit, g => Assert.True(g.activeSelf));
		Open(20);
		Use("Fuse06", Host.FindActive("fuseTarget1").transform);
		Skip();
		Assert.Equal(v[1], done.Last());
		Assert.Empty(Host.errors);
	}

	/// <summary>
	/// The ball starts at z = -0.3; holding control 3 for one second is expected to carry it to the
	/// exit and complete the maze.
	/// </summary>
	[Fact]
	public void MazeCompletesWhenTheBallReachesTheExit() { // J117
		List<Puzzle> done = Completed();
		MazeView[] v = Two<MazeView>(11, 5, m => {
			m.ball = Go("ball", m);
			m.ball.transform.localPosition = new Vector3(0f, -0.7f, -0.3f);
			m.controls = Parts<MazeControl>("control", m, 4);
			foreach (MazeControl c in m.controls) c.main = m;
		});
		Open(5);
		Press(v[0].controls[2], 1, 0f); // a press alone moves the ball a frame's step, away from the exit
		Assert.Empty(done);
		// MouseDown and MouseUp bracket a one-second wait, so the control is held rather than
		// tapped.
		Host.MouseDown(v[0].controls[3].gameObject);
		Wait(1f);
		Host.MouseUp(v[0].controls[3].gameObject);
		Assert.Equal(new Puzzle[] { v[0] }, done);
		// The accepted z range is -0.50 to -0.44 around the exit depth -0.47.
		Assert.InRange(v[0].ball.transform.localPosition.z, -0.47f - 0.03f, -0.47f + 0.03f);
		SkipSecond(v, done);
	}

	/// <summary>
	/// JapanBox09 is collected before opening; after completion the lantern tool is picked up, and
	/// the final checks expect the box gone from the inventory and the tool in it.
	/// </summary>
	[Fact]
	public void MemoryBoxMatchesEightPairs() { // J118
		List<Puzzle> done = Completed();
		MemoryBoxView[] v = Two<MemoryBoxView>(11, 5, m => {
			m.caps = Parts<MemoryCap>("cap", m, 16);
			// Integer division pairs neighbours: caps 0 and 1 get type 0, caps 2 and 3 type 1, up
			// to caps 14 and 15 with type 7, so 16 caps make eight pairs.
			for (int i = 0; i < 16; i++) m.caps[i].type = i / 2;
			Touchable tool = Part<Touchable>("lanternTool", m, 1.5f);
			tool.touchableType = Touchable.TouchableType.Pickable;
			tool.itemId = "LanternTool09";
		});
		Inventory.instance.CollectItem("JapanBox09", Vector3.zero, false, true);
		Open(5);
		MemoryCap[] caps = v[0].caps;
		// Caps 0 and 2 have different types, so this pair is a mismatch and done stays empty.
		Press(caps[0]);
		Press(caps[2]);
		Assert.Empty(done);
		// Pressing all 16 in order turns up each matching pair back to back.
		for (int i = 0; i < 16; i++)
			Press(caps[i], 1, 0.3f);
		Assert.Equal(new Puzzle[] { v[0] }, done);
		Press(Host.FindActive("lanternTool").transform, 1, 2f);
		SkipSecond(v, done);
		Assert.Equal(-1, Inventory.instance.GetSlotPositionOfType("JapanBox09"));
		Assert.True(Inventory.instance.GetSlotPositionOfType("LanternTool09") >= 0);
	}

	/// <summary>
	/// Tiles are typed i / 2 like the memory box caps, and both after-action flags are cleared on
	/// each tile.
	/// </summary>
	[Fact]
	public void MemoryWallMatchesEightPairs() { // J119
		List<Puzzle> done = Completed();
		MemoryPuzzleView[] v = Two<MemoryPuzzleView>(12, 0, m => {
			MemoryTile[] tiles = Parts<MemoryTile>("tile", m, 16);
			for (int i = 0; i < 16; i++) {
				tiles[i].tileType = (MemoryTile.TileType)(i / 2);
				tiles[i].touchableType = Touchable.TouchableType.Normal;
				tiles[i].disableAfterAction = tiles[i].destroyAfterAction = false;
			}
			m.components = tiles;
			// The private tileComponents field is filled by reflection with the tile names, in the
			// same order as components.
			typeof(MemoryPuzzleView).GetField("tileComponents", BindingFlags.NonPublic | BindingFlags.Instance)
				.SetValue(m, tiles.Select(t => t.name).ToArray());
		});
		Open(0);
		Press(v[0].components[0]);
		// Tiles 0 and 2 do not match; the one-second wait lets the mismatch play out before the
		// full run.
		Press(v[0].components[2], 1, 1f);
		Assert.Empty(done);
		foreach (BaseComponent tile in v[0].components)
			Press(tile, 1, 0.1f);
		Assert.Equal(new Puzzle[] { v[0] }, done);
		SkipSecond(v, done);
	}

	[Fact]
	public void PianoLockOpensOnTheCombo() { // J121
		List<Puzzle> done = Completed();
		PianoLockView[] v = Two<PianoLockView>(11, 18, p => p.pins = Parts<PianoPin>("pin", p, 29));
		Open(18);
		Press(v[0].pins[0]);
		foreach (int i in new[] { 2, 3, 5, 7, 10, 11, 12, 13, 15, 16, 18, 19, 20, 23, 25, 28 })
			Press(v[0].pins[i], 1, 0.1f);
		Assert.Empty(done);
		Press(v[0].pins[0]);
		Assert.Equal(new Puzzle[] { v[0] }, done);
		SkipSecond(v, done);
	}

	[Fact]
	public void PropellerIsFixedByWrench() { // J122
		List<Puzzle> done = Completed();
		PropellerView p = null;
		Play<Level>(11, l => {
			p = View<PropellerView>(l, 6);
			string[] ids = { "engineTarget", "enginePropellerTarget", "propellerTarget", "nutTarget", "wrenchTarget" };
			string[] items = { "Engine03", "PropellerEngine03", "Propeller03", "Bolt03", "Wrench03" };
			// The five targets sit at x = 0, 0.3, 0.6, 0.9 and 1.2, and each takes the item with
			// the same index in items.
			p.targets = Enumerable.Range(0, 5).Select(i => Part<Touchable>(ids[i], p, i * 0.3f)).ToArray();
			for (int i = 0; i < 5; i++) {
				p.targets[i].touchableType = Touchable.TouchableType.UseTarget;
				p.targets[i].itemId = items[i];
			}
			p.engine = Go("engine", p, false);
			p.propeller = Go("propeller", p, false);
			p.nut = Go("nut", p, false);
			// The wrench rotator turns between -1080 and 0 and starts inactive; the engine,
			// propeller and nut are made with false, and the final assertion expects all three
			// active.
			p.wrench = Part<Rotator>("wrenchUsed", p, 0, 0.5f);
			p.wrench.minAngle = -1080;
			p.wrench.maxAngle = 0;
			p.wrench.gameObject.SetActive(false);
		});
		Open(6);
		Use("PropellerEngine03", p.targets[1]);
		Use("Bolt03", p.targets[3]);
		Use("Wrench03", p.targets[4]);
		// A Turn of -540 leaves done empty; the following Turn of -600 completes the puzzle.
		Turn(p.wrench, -540);
		Assert.Empty(done);
		Turn(p.wrench, -600);
		Assert.Equal(new Puzzle[] { p }, done);
		Assert.True(p.engine.activeSelf && p.propeller.activeSelf && p.nut.activeSelf);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void StoneCirclesTurnToZero() { // J123
		List<Puzzle> done = Completed();
		GameObject helmet = null;
		PuzzleCircleView[] v = Two<PuzzleCircleView>(11, 0, (l, c) => {
			// View has already set id before build runs, so the first copy (id 0) creates the
			// helmet and the second reuses the same object through the captured variable.
			c.playerHelmet = helmet = c.id == 0 ? Go("helmet", l.player.transform) : helmet;
			c.circlePiece = Go("piece", c);
			c.circles = Parts<StoneCircle>("circle", c, 2);
			// Circle 0 starts at state 3 and is connected to circle 1, which starts at state 2.
			c.circles[0].state = 3;
			c.circles[0].connected = new[] { c.circles[1] };
			c.circles[1].state = 2;
			Touchable target = Part<Touchable>("puzzleCircleTarget", c, 1.5f);
			target.touchableType = Touchable.TouchableType.UseTarget;
			target.itemId = "PuzzleCircle02";
		});
		helmet.SetActive(true);
		Open(0);
		Assert.False(helmet.activeSelf);
		Use("PuzzleCircle02", Host.FindActive("puzzleCircleTarget").transform);
		// One press of circle 1 leaves done empty; one press of circle 0 then completes the
		// puzzle.
		Press(v[0].circles[1]);
		Assert.Empty(done);
		Press(v[0].circles[0]);
		Assert.Equal(new Puzzle[] { v[0] }, done);
		SkipSecond(v, done);
		Tap("backButton");
		Assert.True(helmet.activeSelf);
	}

	[Fact]
	public void RemoteShowsTheFloorButton() { // J124
		List<Puzzle> done = Completed();
		RemoteView r = null;
		Play<Level>(12, l => {
			r = View<RemoteView>(l, 1);
			r.buttons = Parts<Touchable>("remoteButton", r, 3);
			r.fireButtons = Enumerable.Range(0, 3).Select(i => Go("fire" + i, r)).ToArray();
			r.waterButtons = Enumerable.Range(0, 3).Select(i => Go("water" + i, r)).ToArray();
			r.heliButtons = Enumerable.Range(0, 3).Select(i => Go("heli" + i, r)).ToArray();
		});
		r.SetFloor(1);
		r.SetButtonState(2, 2);
		Open(1);
		// Only button 1 is expected enabled after SetFloor(1).
		Assert.Equal(new[] { false, true, false }, r.buttons.Select(b => b.isEnabled));
		// Each group becomes a string of 1s and 0s for its active objects: fire, water and heli
		// read 010, 100 and 001 after SetButtonState(2, 2).
		Assert.Equal("010 100 001", string.Join(" ", new[] { r.fireButtons, r.waterButtons, r.heliButtons }.Select(a => string.Concat(a.Select(g => g.activeSelf ? 1 : 0)))));
		Tap("backButton");
		// After SetRemoteEnableConditions(1, true), reopening is expected to disable every button
		// while button 2 keeps state 2.
		r.SetRemoteEnableConditions(1, true);
		Open(1);
		Assert.All(r.buttons, b => Assert.False(b.isEnabled));
		Assert.Equal(2, r.GetButtonState(2));
		Assert.Empty(done);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void RoofLockPinsSnapToTheCode() { // J125
		List<Puzzle> done = Completed();
		float[] at = { 0, 0.25f, 0.5f, 0.75f, 1 };
		RoofDoorLockView[] v = Two<RoofDoorLockView>(11, 5, r =>
			r.pins = Enumerable.Range(0, 5).Select(i => Track("puzzleLockSlider" + i, r, i * 0.2f, at[new[] { 0, 1, 0, 4, 1 }[i]], at)).ToArray());
		Open(5);
		int[] code = { 2, 3, 1, 2, 0 };
		for (int i = 0; i < 4; i++)
			Slide(v[0].pins[i], v[0].pins[i].startPosition + (v[0].pins[i].endPosition - v[0].pins[i].startPosition) * at[code[i]]);
		Assert.Empty(done);
		// Pin 4's code index 0 is its start position, and this last pin completes the lock.
		Slide(v[0].pins[4], v[0].pins[4].startPosition);
		Assert.Equal(new Puzzle[] { v[0] }, done);
		SkipSecond(v, done);
	}

	[Fact]
	public void SafeDialLeftToOneThenRightToSeventeen() { // J126
		List<Puzzle> done = Completed();
		SafeView[] v = Two<SafeView>(11, 5, f => {
			f.pins = Parts<LockPin>("pin", f, 19);
			f.wheel = Part<Rotator>("safePuzzleRotator", f, 1.5f);
			f.wheel.minAngle = -180;
			f.wheel.maxAngle = 180;
		});
		Open(5);
		Turn(v[0].wheel, -200);
		Wait(1f);
		Turn(v[0].wheel, 320);
		Assert.Empty(done);
		Turn(v[0].wheel, -160);
		Turn(v[0].wheel, 320);
		Assert.Equal(new Puzzle[] { v[0] }, done);
		SkipSecond(v, done);
	}

	[Fact]
	public void ShaftHatchTurnsAfterTheCap() { // J127
		List<Puzzle> done = Completed();
		ShaftView shaft = null;
		Play<Level>(11, l => {
			shaft = View<ShaftView>(l, 1);
			shaft.hatch = Part<Rotator>("hatch (1)", shaft);
			shaft.hatch.minAngle = -900;
			shaft.hatch.maxAngle = 0;
			shaft.hatch.isEnabled = false;
			shaft.openCloseUpViewTarget = Part<Touchable>("closeUpTarget", shaft, 0.5f);
			Part<Touchable>("hatchCap", shaft, 1f).touchableType = Touchable.TouchableType.Normal;
		});
		Open(1);
		Turn(shaft.hatch, -960);
		Assert.Empty(done);
		Press(Host.FindActive("hatchCap").transform);
		Turn(shaft.hatch, -960);
		Assert.Equal(new Puzzle[] { shaft }, done);
		Assert.False(shaft.openCloseUpViewTarget.isEnabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void SliderKnobRunsThePathPastTheBlocker() { // J128
		List<Puzzle> done = Completed();
		SliderView[] v = Two<SliderView>(11, 4, s => {
			s.sliderButton = Part<SliderButton>(s.sliderId, s, 1, 1);
			// startPosition and endPositionPrev both equal the knob's start.
			s.sliderButton.transform.localPosition = s.sliderButton.startPosition = s.sliderButton.endPositionPrev = new Vector3(1, 1, -1);
			s.sliderButton.endPosition = new Vector3(2, 1, -1);
			Transform end = s.endPositionTransform = Go("end", s).transform;
			end.localPosition = new Vector3(3, 1, -1);
			s.sliderPosTransforms = new[] { end };
			s.blockedLineStart1 = s.blockedLineStart2 = Go("blockStart", s).transform;
			s.blockedLineStart1.localPosition = new Vector3(2, 1, -1);
			s.blockedLineEnd1 = s.blockedLineEnd2 = end;
			// Both blockers snap to 0 or 1; blocker starts at 0 and blocker2 at 1.
			s.blocker = Track("blocker", s, 2.5f, 0, 0, 1);
			s.blocker2 = Track("blocker2", s, 2.7f, 1, 0, 1);
		});
		SliderView view = v[0];
		Open(4);
		// With blocker at 0 the knob stops at (2, 1, -1); after blocker is slid to its end, the
		// same push completes the path.
		Push(view.sliderButton, 40);
		Assert.Equal(new Vector3(2, 1, -1), view.sliderButton.transform.localPosition);
		Assert.Empty(done);
		Slide(view.blocker, view.blocker.endPosition);
		Push(view.sliderButton, 40);
		Assert.Equal(new Puzzle[] { view }, done);
		SkipSecond(v, done);
	}

	[Fact]
	public void ColourCubesTurnToZero() { // J129
		List<Puzzle> done = Completed();
		SmallTableView[] v = Two<SmallTableView>(11, 0, t => t.cubes = Parts<ColorCube>("cube", t, 3));
		Open(0);
		ColorCube[] cubes = v[0].cubes;
		for (int i = 0; i < cubes.Length; i++) {
			// done is checked just before the last cube is pressed, so the earlier cubes alone
			// must not complete the puzzle.
			if (i == cubes.Length - 1)
				Assert.Empty(done);
			Press(cubes[i], 4 - Mathf.RoundToInt(cubes[i].transform.localEulerAngles.z / 90f));
		}
		Assert.Equal(new Puzzle[] { v[0] }, done);
		SkipSecond(v, done);
	}

	[Fact]
	public void StoneCubesTurnToZeroOrTheirAlternative() { // J130
		List<Puzzle> done = Completed();
		StoneView[] v = Two<StoneView>(11, 3, t => t.stones = Parts<StoneCube>("stone", t, 8));
		Open(3);
		StoneCube[] stones = v[0].stones;
		// Stone 0 is never pressed: its alternativeState is set to its current quarter-turn count,
		// and the loop starts at stone 1.
		stones[0].alternativeState = Mathf.RoundToInt(stones[0].transform.localEulerAngles.z / 90f);
		for (int i = 1; i < stones.Length; i++) {
			if (i == stones.Length - 1)
				Assert.Empty(done);
			Press(stones[i], 4 - Mathf.RoundToInt(stones[i].transform.localEulerAngles.z / 90f));
		}
		Assert.Equal(new Puzzle[] { v[0] }, done);
		SkipSecond(v, done);
	}

	[Fact]
	public void SymbolStripsAndDeskDoors() { // J131
		List<Puzzle> done = Completed();
		SymbolsView[] v = Two<SymbolsView>(11, 8, d => {
			d.symbols = Parts<Symbols>("strip", d, 4);
			foreach (Symbols s in d.symbols) s.symbols = Go("symbols", s);
			d.topDoor = Track("deskDoor002Up", d, 1.5f, 0, 0, 1);
			d.bottomDoor = Track("deskDoor002Down", d, 1.7f, 0, 0, 1);
			d.insideLeftDoor = Track("deskDoor003Left", d, 1.9f, 0, 0, 1);
			d.insideRightDoor = Track("deskDoor003Right", d, 2.1f, 0, 0, 1);
			// Both inner doors and the bulb start disabled.
			d.insideLeftDoor.isEnabled = d.insideRightDoor.isEnabled = false;
			d.lightBulb = Part<Touchable>("lightBulb", d, 2.3f);
			d.lightBulb.isEnabled = false;
		});
		SymbolsView view = v[0];
		Open(8);
		Press(view.symbols[1], 3);
		Press(view.symbols[2], 6);
		Press(view.symbols[3], 6);
		Assert.Empty(done);
		Press(view.symbols[3]);
		Assert.Equal(new Puzzle[] { view }, done);
		Slide(view.topDoor, view.topDoor.endPosition);
		// The top door alone leaves the left inner door disabled; after the bottom door is slid
		// open, the inner doors can be slid.
		Assert.False(view.insideLeftDoor.isEnabled);
		Slide(view.bottomDoor, view.bottomDoor.endPosition);
		Slide(view.insideLeftDoor, view.insideLeftDoor.endPosition);
		Assert.False(view.lightBulb.isEnabled);
		Slide(view.insideRightDoor, view.insideRightDoor.endPosition);
		Assert.True(view.lightBulb.isEnabled);
		SkipSecond(v, done);
	}

	[Fact]
	public void ShellGameRightCupGivesTheVinyl() { // J132
		List<Puzzle> done = Completed();
		ShellGameView[] v = new ShellGameView[2];
		Touchable vinyl = null;
		Level10 level = Play10(l => {
			for (int k = 0; k < 2; k++) {
				v[k] = View<ShellGameView>(l, 2 + k);
				v[k].cups = Parts<Cup>("cup", v[k], 3);
				v[k].rightCup = 1;
			}
			l.cupsTouch = Make<Touchable>("cupsTouch", l);
			l.fatMan = Make<Character>("fatMan", l);
			l.vynil = Make<Floatable>("vinyl", l);
			// The vinyl's Touchable is added to the object that holds its Floatable and starts
			// disabled, so the last check shows the puzzle enabled it.
			vinyl = l.vynil.gameObject.AddComponent<Touchable>();
			vinyl.isEnabled = false;
		});
		Open(2);
		Press(v[0].cups[0], 1, 1.5f);
		Assert.Empty(done);
		Press(v[0].cups[1], 1, 3f);
		Assert.Equal(new Puzzle[] { v[0] }, done);
		// == null is used because Unity's overloaded == treats a destroyed object as null.
		Assert.True(level.cupsTouch == null);
		Assert.True(vinyl.isEnabled);
		SkipSecond(v, done);
	}

	[Fact]
	public void KeypadCodeOpensTheDoor() { // J133
		List<Puzzle> done = Completed();
		KeypadView[] v = new KeypadView[2];
		Level10 level = Play10(l => {
			for (int k = 0; k < 2; k++) {
				// 9 - 6 * k gives view 9 for k = 0 and view 3 for k = 1.
				v[k] = View<KeypadView>(l, 9 - 6 * k);
				v[k].numbers = Parts<KeypadNumber>("key", v[k], 10);
				v[k].code = "4719";
			}
			l.keypadView = v[0];
			l.door = Go("door", l);
		});
		SkipSecond(v, done);
		done.Clear();
		Open(9);
		foreach (char c in "1234")
			Press(v[0].numbers[c - '0']);
		Assert.Empty(done);
		foreach (char c in "4719")
			Press(v[0].numbers[c - '0']);
		Assert.Equal(new Puzzle[] { v[0] }, done);
		Wait(3f);
		// The door's x must equal -0.285 to three decimal places after the 3 s wait.
		Assert.Equal(-0.285f, level.door.transform.localPosition.x, 3);
	}

	[Fact]
	public void MixerMatchesTheSpeeds() { // J134
		List<Puzzle> done = Completed();
		MixerView[] v = new MixerView[2];
		Level10 level = Play10(l => {
			for (int k = 0; k < 2; k++) {
				// Views are 8 for k = 0 and 3 for k = 1.
				MixerView m = v[k] = View<MixerView>(l, 8 - 5 * k);
				m.canSkip = k == 1;
				m.leftScratcher = Part<Touchable>("leftScratcher", m, 0);
				m.rightScratcher = Part<Touchable>("rightScratcher", m, 0.5f);
				m.leftScratcher.touchableType = m.rightScratcher.touchableType = Touchable.TouchableType.UseTarget;
				m.leftScratcher.itemId = "vinylBlue";
				m.rightScratcher.itemId = "vinylGreen";
				m.speedControllers = new[] { Track("speed1", m, 1, 0), Track("speed2", m, 1.3f, 0) };
			}
			l.mixerView = v[0];
			// The level shares the first copy's two sliders.
			l.speedControllers = v[0].speedControllers;
			l.mixerTouch = Make<Touchable>("mixerTouch", l);
			l.dj = Make<Character>("dj", l);
			l.signature = Make<Floatable>("signature", l);
			l.signature.gameObject.AddComponent<Touchable>().isEnabled = false;
		});
		MixerView mixer = v[0];
		Open(8);
		Use("vinylBlue", mixer.leftScratcher);
		Assert.False(mixer.canSkip);
		Use("vinylGreen", mixer.rightScratcher);
		Assert.True(mixer.canSkip);
		Slider[] speed = mixer.speedControllers;
		// Both speeds are slid to the middle of their tracks, and only the second slide completes
		// the puzzle.
		Slide(speed[0], Vector3.Lerp(speed[0].startPosition, speed[0].endPosition, 0.5f));
		Assert.Empty(done);
		Slide(speed[1], Vector3.Lerp(speed[1].startPosition, speed[1].endPosition, 0.5f));
		Assert.Equal(new Puzzle[] { mixer }, done);
		Wait(3f);
		Assert.True(level.mixerTouch == null);
		Assert.True(level.signature.GetComponent<Touchable>().isEnabled);
		SkipSecond(v, done);
	}

	// HELPERS -------------------------------------

	/// <summary>The puzzles that fired Complete, in order.</summary>
	static List<Puzzle> Completed() {
		List<Puzzle> done = new List<Puzzle>();
		// The handler ignores type and data, so any puzzle event adds its puzzle.
		EventManager.OnPuzzleEvent += (type, puzzle, data) => done.Add(puzzle);
		return done;
	}

	/// <summary>A view of type T at view id `id` of the level, with its pose camera (off) 3 units before it.</summary>
	static T View<T>(Level level, int id) where T : View {
		T view = Make<T>(typeof(T).Name, level);
		view.id = id;
		// The views array is padded with nulls up to id + 1: with 2 views and id 5, four nulls
		// give length 6; when id is already inside the array, nothing is added.
		View[] views = level.views.Concat(new View[Math.Max(0, id + 1 - level.views.Length)]).ToArray();
		views[id] = view;
		// Each empty slot gets a plain placeholder view with its own id, so no slot stays null.
		for (int i = 0; i < views.Length; i++)
			if (views[i] == null) {
				views[i] = Make<View>("view" + i, level);
				views[i].id = i;
			}
		// Every view still lacking a camera gets a disabled one 3 units behind it.
		foreach (View v in views.Where(v => v.camera == null)) {
			v.camera = Make<Camera>("pose", v);
			v.camera.enabled = false;
			v.camera.transform.localPosition = new Vector3(0, 0, -3);
		}
		level.views = views;
		return view;
	}

	/// <summary>A part of the view at (x, y) with its collider, which the puzzle switches (objects).</summary>
	static T Part<T>(string name, Puzzle view, float x = 0, float y = 0) where T : Component {
		GameObject go = Go(name, view);
		// Every part sits at z = -1 in the view, and the 0.1 scale shrinks its box collider with
		// it.
		go.transform.localPosition = new Vector3(x, y, -1);
		go.AddComponent<MeshRenderer>();
		Collider col = go.AddComponent<BoxCollider>();
		col.transform.localScale = Vector3.one * 0.1f;
		T part = go.AddComponent<T>();
		// A BaseComponent sends to the view as its listener; any other part's collider is added to
		// the view's objects instead.
		if (part is BaseComponent b)
			b.listeners = new[] { view.gameObject };
		else
			view.objects = view.objects.Append(col).ToArray();
		return part;
	}

	/// <summary>
	/// Parts fill rows of six, 0.2 apart: part 13 sits at (0.2, 0.4).
	/// </summary>
	static T[] Parts<T>(string name, Puzzle view, int count) where T : Component =>
		Enumerable.Range(0, count).Select(i => Part<T>(name + i, view, i % 6 * 0.2f, i / 6 * 0.2f)).ToArray();

	/// <summary>Two copies of a puzzle at view ids id and id + 1: the first is played, the second skipped.</summary>
	static T[] Two<T>(int level, int id, Action<T> build) where T : View => Two<T>(level, id, (l, v) => build(v));

	/// <summary>
	/// v[k] is assigned before build runs, inside the Play callback, so build already sees the
	/// view's id.
	/// </summary>
	static T[] Two<T>(int level, int id, Action<Level, T> build) where T : View {
		T[] v = new T[2];
		Play<Level>(level, l => { for (int k = 0; k < 2; k++) build(l, v[k] = View<T>(l, id + k)); });
		return v;
	}

	/// <summary>
	/// The second copy is opened by its id and skipped, and must be the last puzzle reported, with
	/// no host errors.
	/// </summary>
	static void SkipSecond(Puzzle[] v, List<Puzzle> done) {
		Open(v[1].id);
		Skip();
		Assert.Equal(v[1], done.Last());
		Assert.Empty(Host.errors);
	}

	/// <summary>Level10 with what its Init and barman routine touch.</summary>
	static Level10 Play10(Action<Level10> build) => Play<Level10>(10, l => {
		l.interactables = new Interactable[13];
		l.floorExtender1 = Go("floorExtender1", l);
		l.floorExtender2 = Go("floorExtender2", l);
		l.floorExtenderCollider1 = Make<BoxCollider>("floorCollider1", l);
		l.floorExtenderCollider2 = Make<BoxCollider>("floorCollider2", l);
		l.barman = Make<Animator>("barman", l);
		l.barmanCharacter = Make<Barman>("barmanCharacter", l);
		build(l);
	});

	/// <summary>Holds the slider knob and pushes the pointer right, frame by frame.</summary>
	static void Push(Component knob, int frames) {
		Host.MouseDown(knob.gameObject);
		for (int i = 0; i < frames; i++) {
			Input.mousePosition += new Vector3(60, 0, 0);
			Host.Step();
		}
		Host.MouseUp(knob.gameObject);
		Wait(0.5f);
	}

	/// <summary>Drags an inventory item (collected first) onto the target, as the player drops it.</summary>
	static void Use(string item, Component target) {
		Inventory.instance.CollectItem(item, Vector3.zero, false, true);
		Wait(1f);
		GameObject go = Host.FindActive(item);
		Host.MouseDown(go);
		// The 60 px offset below the target is the spot where the item is released.
		Input.mousePosition = Camera.main.WorldToScreenPoint(target.transform.position) - new Vector3(0, 60, 0);
		Host.Step();
		go.GetComponent<InventoryItem>().OnPointerUp();
		Wait(2f);
	}

	/// <summary>Drags a slider knob to a local position on its track and lets go.</summary>
	static void Slide(Component knob, Vector3 to) {
		Host.MouseDown(knob.gameObject);
		// to is local to the knob's parent, so it goes through TransformPoint, then
		// WorldToScreenPoint.
		Vector3 from = Input.mousePosition, end = Camera.main.WorldToScreenPoint(knob.transform.parent.TransformPoint(to));
		// Ten steps interpolate from the current pointer to the target with z 0; step 5 is
		// halfway.
		for (int i = 1; i <= 10; i++) {
			Input.mousePosition = Vector3.Lerp(from, new Vector3(end.x, end.y, 0), i / 10f);
			Host.Step();
		}
		// The knob is held for one second at the target before release.
		Wait(1f);
		Host.MouseUp(knob.gameObject);
		Wait(0.5f);
	}

	/// <summary>A slider on a vertical track 0.4 long at x, its knob at progress.</summary>
	static Slider Track(string name, Puzzle view, float x, float progress, params float[] snaps) {
		Slider s = Part<Slider>(name, view, x);
		s.startPosition = new Vector3(x, 0, -1);
		s.endPosition = new Vector3(x, 0.4f, -1);
		s.transform.localPosition = Vector3.Lerp(s.startPosition, s.endPosition, s.progress = progress);
		// Snapping is on only when snap positions are given.
		s.snap = snaps.Length > 0;
		s.snapPositions = snaps;
		return s;
	}

	/// <summary>The level opens the view; Shown follows when the zoom ends.</summary>
	static void Open(int id) {
		// The one-second wait lets the zoom finish before the test acts.
		Level.instance.OpenView(id);
		Wait(1f);
	}

	/// <summary>A tap reaches a part only through its enabled collider, as Unity's ray does.</summary>
	static void Press(Component part, int times = 1, float wait = 0.5f) {
		for (int i = 0; i < times; i++) {
			Assert.True(part.GetComponent<Collider>().enabled, part.name + " collider off");
			Assert.True(Host.Tap(part.gameObject), part.name);
			Wait(wait);
		}
	}

	/// <summary>Skip Puzzle from the HINTS window the help button opens.</summary>
	static void Skip() {
		Tap("helpButton");
		Wait(1f);
		Tap("skipPuzzleButton");
		Wait(1.5f);
	}
}
