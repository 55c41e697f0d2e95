// Puzzles J95–J115: each puzzle view is put at the view id its level uses, opened as the level opens it,
// then its parts are tapped or dragged; Complete must come on the right input only. Skip goes through the
// help button and the HINTS window's skip button.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives each puzzle view with simulated taps, drags, wheel turns and inventory drops, and checks
/// that the puzzle event fires once, for that puzzle, only after the solving input. Each test
/// builds its view in the setup callback passed to Play. View places the view in the level's views
/// array, and Part adds small collider-backed children whose colliders join the puzzle's objects.
/// Open then shows the view, and Press, Drag, Use and Select feed pointer input through Host, with
/// waits so moves and delays finish before the next assertion. The constructor's handler gives
/// every test its own done list to compare against, and every test ends by requiring Host.errors to
/// be empty. Theories taking a skip flag run either the solving input or Skip and then make the
/// same final assertions, so both paths must end in the same completed state.
/// </summary>
public class PuzzleTests1 : GameTest {
	/// <summary>
	/// Tests compare this to a one-element array, so a second event or an event for another puzzle
	/// fails the check; CageView instead allows repeats of its own puzzle.
	/// </summary>
	readonly List<Puzzle> done = new List<Puzzle>();

	public PuzzleTests1() {
		// Only the puzzle argument is kept. xunit builds a new instance per test, so each test
		// starts with an empty list.
		EventManager.OnPuzzleEvent += (t, p, d) => done.Add(p);
	}

	/// <summary>A view of type T at index id of the level's views, with its pose camera (off) 3 units in front.</summary>
	static T View<T>(Level l, int id) where T : View {
		T v = Make<T>(typeof(T).Name, l);
		v.id = id;
		v.camera = Make<Camera>("pose", v);
		v.camera.transform.localPosition = new Vector3(0f, 0f, -3f);
		v.camera.enabled = false;
		v.gameObject.AddComponent<BoxCollider>().center = Vector3.forward; // the view's own box lies behind its parts
		// A puzzle needs a non-null objects array before Part appends to it; the view's own box is
		// left out of it.
		if (v is Puzzle p) p.objects = new Collider[0];
		// The array must reach index id. For example, id 11 on a level with no views gives 12
		// entries, 0 to 11.
		View[] views = new View[Math.Max(id + 1, l.views.Length)];
		// Earlier views keep their indices; the new array is never shorter than the old one, so
		// CopyTo fits.
		l.views.CopyTo(views, 0);
		views[id] = v;
		// Every empty index gets a plain view with a matching id, so no slot in the level's views
		// stays null.
		for (int i = 0; i < views.Length; i++)
			if (views[i] == null) { // the level's other views
				(views[i] = Make<View>("view" + i, l)).id = i;
				views[i].gameObject.AddComponent<BoxCollider>().center = Vector3.forward;
			}
		l.views = views;
		return v;
	}

	/// <summary>A part of the puzzle with its collider in the puzzle's objects; components report to the puzzle.</summary>
	static T Part<T>(Puzzle p, string name, float x = 0f, float y = 0f, Component parent = null) where T : Component {
		// With no parent given, the part hangs directly under the puzzle, and x and y are local to
		// that parent.
		GameObject go = Go(name, parent ?? p);
		go.transform.localPosition = new Vector3(x, y, 0f);
		// A BoxCollider on an object with no mesh is one unit wide, so at 0.05 scale, parts placed
		// 0.1 or more apart do not overlap.
		go.transform.localScale = Vector3.one * 0.05f;
		// Append builds a new array each call, so the puzzle's objects grow by one collider per
		// part in creation order.
		p.objects = p.objects.Append(go.AddComponent<BoxCollider>()).ToArray();
		T t = go.AddComponent<T>();
		// Component parts report to the puzzle's GameObject, which is how their actions reach the
		// puzzle under test.
		if (t is BaseComponent b) b.listeners = new[] { p.gameObject };
		// Touchables must survive being acted on, so tests can tap the same part several times.
		if (t is Touchable tc) tc.destroyAfterAction = false;
		return t;
	}

	/// <summary>
	/// Reaches fields the tests cannot assign directly. GetField searches only the object's runtime
	/// type, and a misspelled name returns null, so SetValue throws.
	/// </summary>
	static void Set(object o, string field, object value) =>
		o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, value);

	/// <summary>
	/// Opens by index through the level, as its views are addressed, then allows one second for the
	/// switch.
	/// </summary>
	static void Open(int id) {
		Level.instance.OpenView(id);
		Wait(1f);
	}

	/// <summary>A tap on a part; its collider must be on (the pointer reaches only enabled colliders).</summary>
	static void Press(Component c, float wait = 0.5f) {
		Collider col = c.GetComponent<Collider>();
		// A part with no collider passes this check, and the tap is left to Host.
		Assert.True(col == null || col.enabled, c.name + " takes no taps");
		// Host.Tap reports whether anything was hit, so a tap on empty space fails at once instead
		// of silently doing nothing.
		Assert.True(Host.Tap(c.gameObject), "nothing to tap: " + c.name);
		Wait(wait);
	}

	/// <summary>
	/// Drag and Use aim with the main camera, so targets must be given in world space.
	/// </summary>
	static Vector3 Screen(Vector3 world) => Camera.main.WorldToScreenPoint(world);

	/// <summary>Drags the object until the pointer is over the world point.</summary>
	static void Drag(Component c, Vector3 world) {
		// The pointer goes down on the object first, and the path starts from wherever that put
		// the mouse.
		Host.MouseDown(c.gameObject);
		Vector3 from = Input.mousePosition, to = Screen(world);
		// Ten steps, one frame each. Step i puts the pointer i/10 of the way, so i = 5 is halfway
		// and i = 10 is exactly over the target.
		for (int i = 1; i <= 10; i++) {
			Input.mousePosition = Vector3.Lerp(from, to, i / 10f);
			Host.Step();
		}
		// The pointer is held for a second before release, so the object can catch up with the
		// last position.
		Wait(1f);
		Host.MouseUp(c.gameObject);
		Wait(0.5f);
	}

	/// <summary>Drags the item from the inventory (collected first if missing) and drops it on the target.</summary>
	static void Use(string type, Component target) {
		// Only a missing item is collected, so an item already in the inventory is reused, with
		// its quantity unchanged.
		if (Inventory.instance.GetItemOfType(type) == null) {
			Inventory.instance.CollectItem(type, default, false, true);
			Wait(2f); // the item lands in its slot
		}
		// The drop point is the target's world position on screen, so the target must be visible
		// to the main camera.
		DragItem(Inventory.instance.GetItemOfType(type), Screen(target.transform.position));
	}

	/// <summary>
	/// Unlike Use, this only picks the item with a pointer-down, for puzzles where the next tap on
	/// a slot places it.
	/// </summary>
	static void Select(string type) {
		if (Inventory.instance.GetItemOfType(type) == null) {
			// The third argument here is true, where Use passes false.
			Inventory.instance.CollectItem(type, default, true, true);
			Wait(2f);
		}
		Inventory.instance.GetItemOfType(type).OnPointerDown();
		Wait(0.1f);
	}

	/// <summary>
	/// Runs the help, then skip route; PuzzleBase shows that skipPuzzleButton is absent when
	/// canSkip is false.
	/// </summary>
	static void Skip() {
		Tap("helpButton");
		Wait(1f);
		Tap("skipPuzzleButton");
		Wait(1.5f);
	}

	/// <summary>
	/// All color tests use view 11 with six fields in a row at x = 0 to 0.5. Each field connects to
	/// its neighbours around a ring, so field 0 links 5 and 1, and field 5 links 4 and 0. gears[i]
	/// is the gear field i starts with; free is the empty field.
	/// </summary>
	static ColorPuzzleView Colors(Level l, int[] gears, int free) {
		ColorPuzzleView v = View<ColorPuzzleView>(l, 11);
		v.freeField = free;
		v.fields = Enumerable.Range(0, 6).Select(i => Part<ColorField>(v, "field" + i, i * 0.1f)).ToArray();
		v.gears = Enumerable.Range(0, 6).Select(i => Go("gear" + i, v)).ToArray();
		for (int i = 0; i < 6; i++) {
			v.fields[i].id = i;
			v.fields[i].gear = gears[i];
			// The ring wraps through modulo 6. For i = 0, (0 + 5) % 6 = 5 and (0 + 1) % 6 = 1.
			v.fields[i].Connections = new[] { (i + 5) % 6, (i + 1) % 6 };
		}
		return v;
	}

	[Fact]
	public void PuzzleBase() { // J95
		ColorPuzzleView v = null;
		// canSkip is off, so the hints window must open without a skip button.
		Play<Level>(11, l => { v = Colors(l, new[] { 0, 1, 2, 3, 5, 4 }, 5); v.canSkip = false; });
		// Before the view is opened, none of its part colliders take input.
		Assert.All(v.objects, c => Assert.False(c.enabled));
		Open(11);
		Assert.All(v.objects, c => Assert.True(c.enabled));
		Tap("helpButton");
		Wait(1f);
		Assert.NotNull(Host.FindActive("hintsBack"));
		Assert.Null(Host.FindActive("skipPuzzleButton"));
		Tap("hintsBack");
		Wait(1f);
		Press(v.fields[2]); // not next to the free slot
		Assert.Empty(done);
		// Field 4 touches the free field 5, so its gear swaps with that field. Gears {0,1,2,3,5,4}
		// become {0,1,2,3,4,5}, each field then holds the gear with its own id, and the puzzle
		// completes.
		Press(v.fields[4]);
		Assert.Equal(new Puzzle[] { v }, done);
		// Completion also logs an analytics event named after the view.
		Assert.Contains(Analytics.events, e => e.Item1 == "PuzzleComplete_" + v.name);
		// Once solved, the parts stop taking input right away.
		Assert.All(v.objects, c => Assert.False(c.enabled));
		Tap("backButton");
		Wait(1f);
		// Reopening a solved puzzle does not turn its colliders back on.
		Open(11);
		Assert.All(v.objects, c => Assert.False(c.enabled));
		Assert.Empty(Host.errors);
	}

	[Theory, InlineData(false), InlineData(true)]
	public void ArrowPuzzleView(bool skip) { // J96
		ArrowPuzzleView v = null;
		Play<Level>(11, l => {
			v = View<ArrowPuzzleView>(l, 1);
			v.arrowBars = Enumerable.Range(0, 6).Select(i => Part<ArrowBar>(v, "bar" + i)).ToArray();
			for (int i = 0; i < 6; i++) {
				// Indices 0–2 map to slots 0–2 and 3–5 to slots 4–6, leaving slot 3 as the only
				// gap. Depth is (slot − 3) × 0.1.
				int slot = i < 3 ? i : i + 1;
				v.arrowBars[i].transform.localPosition = new Vector3(0f, 0f, (slot - 3) * 0.1f);
				v.arrowBars[i].position = slot;
				v.arrowBars[i].type = i < 3 ? ArrowBar.ArrowType.Down : ArrowBar.ArrowType.Up;
			}
		});
		Open(1);
		// Bars are looked up by current slot, since their array order never changes while they
		// move.
		ArrowBar At(int slot) => v.arrowBars.First(b => b.position == slot);
		if (skip) {
			Skip();
		} else {
			Press(At(0), 0.2f); // blocked: no move
			Assert.Equal(0, v.arrowBars[0].position);
			// The Up bars at 4, 5 and 6 each step down one slot. That leaves Up bars at 3–5, Down
			// bars at 0–2 and slot 6 empty, where no bar can step or jump.
			Press(At(4), 0.2f);
			Press(At(5), 0.2f);
			Press(At(6), 0.2f); // every bar blocked: a dead end resets after 1 s
			// Right after the dead end, bar 5 is still at slot 5. After the wait, it is back at
			// its starting slot 6.
			Assert.Equal(5, v.arrowBars[5].position);
			Wait(1.5f);
			Assert.Equal(6, v.arrowBars[5].position);
			// Fourteen moves of the standard solution from the start position; the fifteenth, at
			// slot 3, below, must be the one that completes.
			foreach (int s in new[] { 2, 4, 5, 3, 1, 0, 2, 4, 6, 5, 3, 1, 2, 4 }) {
				Press(At(s), 0.2f);
				Assert.Empty(done);
			}
			Press(At(3), 0.2f);
		}
		Assert.Equal(new Puzzle[] { v }, done);
		Assert.All(v.arrowBars, b => Assert.True(b.type == ArrowBar.ArrowType.Down ? b.position >= 4 : b.position <= 2));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void BackyardView() { // J97
		BackyardView v = null;
		GameObject ground = null;
		Play<Level>(11, l => {
			v = View<BackyardView>(l, 8);
			ground = Go("ground", v); // the mark lies straight ahead of the pose
			ground.transform.localPosition = new Vector3(6.485f, -2.03f, 0f);
			v.mark = Go("mark", v, false);
			v.redLight = Go("redLight", v, false);
			v.greenLight = Go("greenLight", v, false);
			v.metalDetector = Part<Draggable>(v, "metalDetector", -5f, 0f, ground.transform);
			v.metalDetector.restrictionsMin = new Vector3(-10f, -10f, 0f);
			v.metalDetector.restrictionsMax = new Vector3(10f, 10f, 0f);
			v.doUpdate = true; // Level6 sets it once the detector is used
		});
		// The detector item is in the inventory before the view opens, and leaving the view
		// afterwards must remove it.
		Inventory.instance.CollectItem("MetalDetector06", default, false, true);
		Open(8);
		// Away from the mark, the red light shows.
		Assert.True(v.redLight.activeSelf);
		// This lands 0.6 units above the mark. Close enough for green, but it must not complete.
		Drag(v.metalDetector, ground.transform.TransformPoint(new Vector3(-6.485f, 2.03f + 0.6f, 0f)));
		Assert.True(v.greenLight.activeSelf);
		Assert.False(v.redLight.activeSelf);
		Assert.Empty(done);
		// Right on the view's origin, the mark is found, the detector is locked, and the puzzle
		// completes.
		Drag(v.metalDetector, ground.transform.TransformPoint(new Vector3(-6.485f, 2.03f, 0f)));
		Assert.Equal(new Puzzle[] { v }, done);
		Assert.True(v.mark.activeSelf);
		Assert.False(v.metalDetector.isEnabled);
		Tap("backButton");
		Assert.Null(Inventory.instance.GetItemOfType("MetalDetector06"));
		Assert.Empty(Host.errors);
	}

	[Theory, InlineData(false), InlineData(true)]
	public void BlackPhoneView(bool skip) { // J98
		BlackPhoneView v = null;
		Play<Level>(11, l => {
			v = View<BlackPhoneView>(l, 10);
			v.squares = new[] { Part<Square>(v, "A", 0f, 0f), Part<Square>(v, "B", 0.5f, 0.5f), Part<Square>(v, "C", 0.5f, 0f), Part<Square>(v, "D", 0f, 0.5f) };
			v.connections = new[] { Line(v, 0, 1), Line(v, 2, 3) };
			v.code = Make<Blinkable>("code", v);
			v.codeText = Make<Text>("codeText", v);
		});
		Open(10);
		if (skip) {
			Skip();
		} else {
			// Moving B to (0.8,0.8) keeps A–B through (0.25,0.25), on C–D, so the lines still
			// cross and nothing completes.
			Drag(v.squares[1], v.transform.TransformPoint(new Vector3(0.8f, 0.8f, 0f)));
			Assert.True(v.connections[0].crossed);
			Assert.Empty(done);
			// With B at (−0.5,0.1), A–B lies left of C–D. No line crosses, and completion follows
			// after the wait.
			Drag(v.squares[1], v.transform.TransformPoint(new Vector3(-0.5f, 0.1f, 0f)));
			Assert.False(v.connections[0].crossed);
			Wait(1.5f);
		}
		Assert.Equal(new Puzzle[] { v }, done);
		// Solving hides the squares and fills in the code text.
		Assert.False(v.squares[0].gameObject.activeSelf);
		Assert.False(string.IsNullOrEmpty(v.codeText.text));
		Assert.Empty(Host.errors);
	}

	/// <summary>
	/// Builds the connection between squares a and b, each given two shaderless materials and two
	/// 1×1 textures.
	/// </summary>
	static Connection Line(BlackPhoneView v, int a, int b) {
		Connection c = Make<Connection>("line" + a + b, v);
		c.object1 = v.squares[a];
		c.object2 = v.squares[b];
		c.materials = new[] { new Material((Shader)null), new Material((Shader)null) };
		c.textures = new Texture[] { new Texture2D(1, 1), new Texture2D(1, 1) };
		return c;
	}

	static Slider Slide(Puzzle p, string name, Vector3 end) {
		Slider s = Part<Slider>(p, name);
		s.endPosition = end;
		return s;
	}

	[Theory, InlineData(false), InlineData(true)]
	public void BoxDrawerView(bool skip) { // J99
		BoxDrawerView v = null;
		Play<Level>(11, l => {
			v = View<BoxDrawerView>(l, 3);
			v.parts = Enumerable.Range(0, 3).Select(i => Part<BoxDrawerPart>(v, "lock" + i, i * 0.2f)).ToArray();
			v.combo = new[] { 1, 2, 0 };
			v.drawer = Slide(v, "drawer", new Vector3(0f, -0.5f, 0f));
			v.drawer.snap = true;
			v.drawer.snapPositions = new[] { 0f, 1f };
			v.drawer.isEnabled = false;
			v.herb = Part<Touchable>(v, "herb", 0.5f);
			v.herb.isEnabled = false;
		});
		Open(3);
		if (skip) {
			Skip();
		} else {
			// One tap on part 0 and two on part 1 give 1, 2, 0 if each tap advances a part by one
			// from 0. After the first tap on part 1, the parts read 1, 1, 0 and nothing completes.
			Press(v.parts[0]);
			Press(v.parts[1]);
			Assert.Empty(done);
			Press(v.parts[1]);
		}
		Assert.Equal(new Puzzle[] { v }, done);
		Assert.True(v.drawer.isEnabled);
		Assert.False(v.parts[0].isEnabled);
		// The drag goes past the drawer's 0.5 end, so with snapping on it settles at 1, fully
		// open.
		Drag(v.drawer, v.transform.TransformPoint(new Vector3(0f, -0.6f, 0f)));
		Assert.True(v.herb.isEnabled);
		Assert.Empty(Host.errors);
	}

	[Theory, InlineData(false), InlineData(true)]
	public void CageView(bool skip) { // J100
		CageView v = null;
		Play<Level>(11, l => {
			v = View<CageView>(l, 0);
			v.positions = new[] { 0f, 0.2f, 0.4f, 0.6f, 0.8f, 1f };
			v.lockPuzzleSlider = Slide(v, "lockPuzzleSlider", new Vector3(0f, 0.2f, 0f));
			v.lockPuzzleButton = Slide(v, "lockPuzzleButton", new Vector3(1f, 0f, 0f));
			// The button slides along y = −0.5 from x = 0 to x = 1, and its start is set to match
			// where it is placed.
			v.lockPuzzleButton.transform.localPosition = v.lockPuzzleButton.startPosition = new Vector3(0f, -0.5f, 0f);
			v.lockPuzzleButton.endPosition = new Vector3(1f, -0.5f, 0f);
			v.rings = new GameObject[0];
			v.initialRotations = new float[0];
			v.dolphins = new[] { Go("dolphin", l) };
		});
		Open(0);
		Assert.False(v.dolphins[0].activeSelf);
		Vector3 top = v.transform.TransformPoint(new Vector3(0f, 1.2f, 0f));
		if (skip) {
			Skip();
		} else {
			// The first pull reaches the slider's 0.2 end.
			Drag(v.lockPuzzleSlider, top);
			Drag(v.lockPuzzleButton, v.transform.TransformPoint(new Vector3(0.5f, -0.5f, 0f)));
			Drag(v.lockPuzzleSlider, top); // knob out of its window: the slider stays at its notch
			Assert.Equal(0.2f, v.lockPuzzleSlider.transform.localPosition.y, 2);
			// Each round moves the knob and then pulls the slider. Only after the last round may
			// the puzzle be complete.
			foreach (float knob in new[] { 0.955f, 0.125f, 0.745f, 0.415f }) {
				Assert.Empty(done);
				Drag(v.lockPuzzleButton, v.transform.TransformPoint(new Vector3(knob, -0.5f, 0f)));
				Drag(v.lockPuzzleSlider, top);
			}
		}
		Wait(1f);
		// Distinct allows the event to arrive more than once, as long as it comes only from this
		// view.
		Assert.Equal(v, done.Distinct().Single());
		Tap("backButton");
		Assert.True(v.dolphins[0].activeSelf);
		Assert.Empty(Host.errors);
	}

	[Theory, InlineData(false), InlineData(true)]
	public void CardLockView(bool skip) { // J101
		CardLockView v = null;
		Touchable card = null;
		Play<Level>(11, l => {
			v = View<CardLockView>(l, 2);
			v.button = Part<Touchable>(v, "button", 0.3f);
			// The button is a plain tap. The card target only takes the KeyCard11 item.
			v.button.touchableType = Touchable.TouchableType.Normal;
			card = Part<Touchable>(v, "cardTarget", -0.3f);
			card.touchableType = Touchable.TouchableType.UseTarget;
			card.itemId = "KeyCard11";
			v.arrow = Go("arrow", v);
			v.arrow.transform.localPosition = new Vector3(0f, -0.33f, 0f);
			v.canvas = Make<Blinkable>("canvas", v);
			v.timer = Make<Text>("timer", v);
			v.greenZoneMin = 0f;
			v.greenZoneMax = 0.2f;
			v.increment = 0.1f;
		});
		Open(2);
		Press(v.button, 0.2f);
		// The arrow starts at −0.33, and it must stay below −0.3 before a card is in.
		Assert.True(v.arrow.transform.localPosition.y < -0.3f); // no card: the button pumps nothing
		if (skip) {
			Skip();
		} else {
			Use("KeyCard11", card);
			// Taps as fast as the button allows until the timer turns red, which marks an
			// overshoot; the loop is capped at 20 rounds.
			for (int i = 0; i < 20 && !v.timer.color.Equals(Color.red); i++) { // overshoot: wrong, arrow back, button off 1 s
				if (v.button.isEnabled) Press(v.button, 0.1f);
				else Wait(0.05f);
			}
			// After the overshoot, the arrow falls back below zero.
			Assert.True(v.arrow.transform.localPosition.y < 0f);
			Wait(0.1f);
			// The button stays off for a while after the miss, and it is on again after another
			// second.
			Assert.False(v.button.isEnabled);
			Wait(1f);
			// For up to 9 seconds, the button is tapped only when the arrow is under 0.05. This
			// keeps it near the 0 to 0.2 green zone until the puzzle completes.
			for (float end = Time.time + 9f; Time.time < end && done.Count == 0; ) {
				if (v.arrow.transform.localPosition.y < 0.05f && v.button.isEnabled) Press(v.button, 0.1f);
				else Wait(0.1f);
			}
		}
		Assert.Equal(new Puzzle[] { v }, done);
		// The timer must read zero when the puzzle completes.
		Assert.Equal("0:00", v.timer.text);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void CentralMachineView() { // J102
		CentralMachineView v = null;
		Play<Level>(11, l => {
			v = View<CentralMachineView>(l, 1);
			// Target names and the private fields set below must match what the view expects.
			string[] ids = { "TubeUseTarget", "TubeUseTarget (1)", "TubeUseTarget (2)", "TubeUseTarget (3)", "TubeUseTarget (4)" };
			Touchable[] targets = ids.Select((id, i) => Part<Touchable>(v, id, i * 0.2f - 0.4f)).ToArray();
			for (int i = 0; i < 5; i++) {
				targets[i].touchableType = Touchable.TouchableType.UseTarget;
				// Each target i takes only item "Tube0" + (i + 1) + "13", so target 0 takes
				// Tube0113.
				targets[i].itemId = "Tube0" + (i + 1) + "13";
				targets[i].isEnabled = false;
				Set(v, "tubeObj" + (i + 1), Go("tube" + i, v, false));
			}
			Set(v, "tubePlaceTargets", targets);
			Set(v, "tubeTexts", Enumerable.Range(0, 5).Select(i => Make<Text>("text" + i, v)).ToArray());
		});
		Open(1);
		// Targets are fetched by name from the live scene, so each must be active and named as
		// above.
		Touchable[] t = Enumerable.Range(0, 5).Select(i => Host.FindActive(i == 0 ? "TubeUseTarget" : "TubeUseTarget (" + i + ")").GetComponent<Touchable>()).ToArray();
		// A tube for slot 2 on slot 1's target is refused: no tube appears, and the item stays in
		// the inventory.
		Use("Tube0213", t[0]);
		Assert.Null(Host.FindActive("tube0"));
		Assert.NotNull(Inventory.instance.GetItemOfType("Tube0213"));
		for (int i = 0; i < 5; i++) {
			Use("Tube0" + (i + 1) + "13", t[i]);
			Assert.NotNull(Host.FindActive("tube" + i));
		}
		Wait(1f);
		Assert.Equal("37", Host.FindActive("text0").GetComponent<Text>().text);
		// With all five tubes in, the text shows a value, but completion comes only after a
		// further delay.
		Assert.Empty(done);
		Wait(2.5f);
		Assert.Equal(new Puzzle[] { v }, done);
		Assert.Empty(Host.errors);
	}

	[Theory, InlineData(false), InlineData(true)]
	public void ChestLockView(bool skip) { // J103
		ChestLockView v = null;
		Play<Level>(11, l => {
			v = View<ChestLockView>(l, 2);
			// Rows run downward, because the y step is negative, in 0.2 steps from the top-left at
			// (−0.3, 0.3).
			v.gridStart = new Vector3(-0.3f, 0.3f, 0f);
			v.gridSize = new Vector3(0.2f, -0.2f, 0f);
			var free = new List<Vector2>();
			// The set of cells not yet claimed as a correct position.
			for (int r = 0; r < 4; r++) for (int c = 0; c < 4; c++) free.Add(new Vector2(r, c));
			var tiles = new List<ChestTile>();
			for (int r = 0; r < 4; r++) for (int c = 0; c < 4; c++) {
				ChestTile t = Part<ChestTile>(v, "tile" + r + c);
				t.gameObject.AddComponent<MeshRenderer>();
				t.type = v.Grid[r][c];
				t.gridPosition = new Vector2(r, c);
				// Each tile's goal is the first free cell whose CorrectGrid value matches its
				// type. Tiles of the same type thus get different goals.
				t.correctPosition = free.First(p => v.CorrectGrid[(int)p.x][(int)p.y] == t.type);
				free.Remove(t.correctPosition);
				tiles.Add(t);
			}
			v.tiles = tiles.ToArray();
		});
		Open(2);
		// A cell index is row-major: cell 6 is row 1, column 2.
		ChestTile At(int cell) => v.tiles.First(t => t.gridPosition == new Vector2(cell / 4, cell % 4));
		int Now(int cell) => v.Grid[cell / 4][cell % 4];
		int Goal(int cell) => v.CorrectGrid[cell / 4][cell % 4];
		if (skip) {
			Skip();
		} else {
			Press(At(0));
			Press(At(0)); // the same tile again only puts it down
			// After the double tap, no tile is held.
			Assert.Null(v.tile1);
			for (int c = 0; c < 16; c++) {
				if (Now(c) == Goal(c)) continue;
				Assert.Empty(done);
				// Finds a later cell that holds the type cell c needs and is itself out of place,
				// then taps the two to swap them. Each swap fixes cell c, so one left-to-right
				// pass sorts the grid.
				int d = Enumerable.Range(c + 1, 15 - c).First(e => Now(e) == Goal(c) && Now(e) != Goal(e));
				Press(At(c));
				Press(At(d));
			}
		}
		Assert.Equal(new Puzzle[] { v }, done);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ChimneyView() { // J104
		ChimneyView v = null;
		Play<Level>(11, l => {
			v = View<ChimneyView>(l, 2);
			v.chimneySlider1 = Slide(v, "chimneySlider001", new Vector3(0f, 0.5f, 0f));
			v.chimneySlider2 = Slide(v, "chimneySlider002", new Vector3(0f, 0.5f, 0f));
			v.chimneySlider2.transform.localPosition = new Vector3(0.3f, 0f, 0f);
			v.chimneySlider2.startPosition = new Vector3(0.3f, 0f, 0f);
			v.chimneySlider2.endPosition = new Vector3(0.3f, 0.5f, 0f);
			v.chimneyDoor = Go("chimneyDoor", v);
			v.glimpse = Part<Touchable>(v, "glimpse");
			v.pliers = Part<Touchable>(v, "pliers");
			v.glimpse.isEnabled = v.pliers.isEnabled = false;
		});
		Open(2);
		// Slider 2 stops at 0.3 of its 0.5 travel, 0.6 progress.
		Drag(v.chimneySlider2, v.transform.TransformPoint(new Vector3(0.3f, 0.3f, 0f)));
		// Slider 1 is pulled past its end to full travel.
		Drag(v.chimneySlider1, v.transform.TransformPoint(new Vector3(0f, 0.6f, 0f)));
		Wait(1f);
		Assert.Empty(done); // slider 2 short of 0.8
		// Slider 2 goes to full travel too, and together they complete the puzzle.
		Drag(v.chimneySlider2, v.transform.TransformPoint(new Vector3(0.3f, 0.6f, 0f)));
		Wait(1f);
		Assert.Equal(new Puzzle[] { v }, done);
		// Completion enables the glimpse and pliers and locks slider 1.
		Assert.True(v.glimpse.isEnabled && v.pliers.isEnabled);
		Assert.False(v.chimneySlider1.isEnabled);
		Assert.Empty(Host.errors);
	}

	[Theory, InlineData(false), InlineData(true)]
	public void ColorPuzzleView(bool skip) { // J105
		ColorPuzzleView v = null;
		// Gears {0,1,2,5,3,4} with field 3 empty.
		Play<Level>(11, l => v = Colors(l, new[] { 0, 1, 2, 5, 3, 4 }, 3));
		Open(11);
		Press(v.fields[0]); // not next to the free slot
		Assert.Equal(3, v.freeField);
		// Field 4 touches the free field 3, so they swap. Field 3 gets gear 3, field 4 gets gear
		// 5, and field 4 becomes free.
		Press(v.fields[4]);
		Assert.Equal(4, v.freeField);
		Assert.Equal(3, v.fields[3].gear);
		Assert.Empty(done);
		if (skip) Skip();
		else Press(v.fields[5]);
		Assert.Equal(new Puzzle[] { v }, done);
		Assert.All(v.fields, f => Assert.Equal(f.id, f.gear));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ControllerView() { // J106
		ControllerView v = null;
		Play<Level>(11, l => {
			v = View<ControllerView>(l, 1);
			v.items = new[] { "Crystal1", "Crystal2" };
			v.slots = new[] { Part<CrystalSlot>(v, "slot0", -0.2f), Part<CrystalSlot>(v, "slot1", 0.2f) };
			// Slot 1 wants crystal 1. Slot 0 keeps its default.
			v.slots[1].correctCrystal = 1;
			v.crystalsUsed = new[] { Go("crystal0", v, false), Go("crystal1", v, false) };
		});
		Open(1);
		Press(v.slots[0]); // nothing selected
		// −1 marks an empty slot.
		Assert.Equal(-1, v.slots[0].currentCrystal);
		for (int i = 0; i < 2; i++) {
			// Collected twice, so Crystal2 has a quantity of 2.
			Inventory.instance.CollectItem("Crystal2", default, true, true);
			Wait(2f);
		}
		Select("Crystal2"); // two of them, tap-selected
		Press(v.slots[0]);
		// Putting a Crystal2 in a slot shows crystal object 1 and takes one from the stack.
		Assert.True(v.crystalsUsed[1].activeSelf);
		Assert.Equal(1, Inventory.instance.GetItemOfType("Crystal2").quantity);
		Press(v.slots[0], 2f); // a filled slot gives the crystal back
		Assert.Equal(2, Inventory.instance.GetItemOfType("Crystal2").quantity);
		Select("Crystal1");
		// Crystal1 goes in slot 0 and Crystal2 in slot 1. The completion arrives only after a
		// delay.
		Press(v.slots[0]);
		Select("Crystal2");
		Press(v.slots[1]);
		Assert.Empty(done);
		Wait(2f);
		Assert.Equal(new Puzzle[] { v }, done);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ControllerViewV2() { // J107
		ControllerViewV2 v = null;
		Play<Level>(11, l => {
			v = View<ControllerViewV2>(l, 6);
			// Items Crystal0107 to Crystal0407, with target i wanting crystal i.
			v.items = Enumerable.Range(1, 4).Select(i => "Crystal0" + i + "07").ToArray();
			v.crystalTargets = Enumerable.Range(0, 4).Select(i => Part<CrystalTarget>(v, "target" + i, i * 0.2f - 0.3f)).ToArray();
			for (int i = 0; i < 4; i++) {
				v.crystalTargets[i].touchableType = Touchable.TouchableType.UseTarget;
				v.crystalTargets[i].correctCrystal = i;
				// Targets must stay active after a drop, so a wrong crystal can be taken back.
				v.crystalTargets[i].disableAfterAction = false;
			}
			Set(v, "slotTouchIds", Enumerable.Range(0, 4).Select(i => "target" + i).ToArray());
			Set(v, "crystalObjs", Enumerable.Range(0, 4).Select(i => Go("crystal" + i, v, false)).ToArray());
			Set(v, "crystalPlacedTransforms", Enumerable.Range(0, 4).Select(i => Go("place" + i, v).transform).ToArray());
		});
		Open(6);
		// Crystal 1 on target 0 is wrong. The target turns pickable, and a tap returns the
		// crystal.
		Use(v.items[1], v.crystalTargets[0]);
		Assert.Equal(Touchable.TouchableType.Pickable, v.crystalTargets[0].touchableType);
		Press(v.crystalTargets[0]); // the wrong crystal is taken back
		Assert.NotNull(Inventory.instance.GetItemOfType(v.items[1]));
		Assert.Equal(-1, v.crystalTargets[0].currentCrystal);
		for (int i = 0; i < 4; i++) {
			Assert.Empty(done);
			Use(v.items[i], v.crystalTargets[i]);
			// A correct crystal disables its target.
			Assert.False(v.crystalTargets[i].isEnabled);
		}
		Wait(1f);
		Assert.Equal(new Puzzle[] { v }, done);
		Assert.Empty(Host.errors);
	}

	[Theory, InlineData(false), InlineData(true)]
	public void CubeLockView(bool skip) { // J108
		CubeLockView v = null;
		Play<Level>(11, l => {
			v = View<CubeLockView>(l, 11);
			// The cubes must read {1, 0, 2}, and the wheel has eight notches 45° apart.
			v.cubes = Enumerable.Range(0, 3).Select(i => Part<CubeKey>(v, "cube" + i, i * 0.2f - 0.5f)).ToArray();
			v.combo = new[] { 1, 0, 2 };
			v.symbols = Part<Rotator>(v, "wheel", 0.3f);
			v.symbols.snapAngles = Enumerable.Range(0, 8).Select(i => i * 45f).ToArray();
		});
		Open(11);
		if (skip) {
			Skip();
			Wait(1f);
		} else {
			// One tap on cube 0 and two on cube 2 give 1, 0, 2 if each tap advances a cube by one
			// from 0.
			Press(v.cubes[0]);
			Press(v.cubes[2]);
			Press(v.cubes[2]);
			// 100° lands closest to the 90° notch, index 2. The cubes alone do not complete the
			// puzzle.
			Turn(v.symbols, 100f);
			Assert.Equal(2, v.symbols.snapPosition);
			Assert.Empty(done);
			Turn(v.symbols, 130f);
		}
		Assert.Equal(new Puzzle[] { v }, done);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void DoorLockView() { // J109
		DoorLockView v = null;
		Touchable body = null;
		Play<Level>(11, l => {
			v = View<DoorLockView>(l, 7);
			v.padlock = Go("padlock", v);
			// The body is a child of the padlock, so it goes away with it. It takes only Key01.
			body = Part<Touchable>(v, "padlockBody", 0f, 0f, v.padlock.transform);
			body.touchableType = Touchable.TouchableType.UseTarget;
			body.itemId = "Key01";
			Touchable key = Part<Touchable>(v, "key", 0.2f);
			key.touchableType = Touchable.TouchableType.Normal;
			key.isEnabled = false;
			// The key starts hidden and disabled. Using Key01 on the body brings it out, and the
			// puzzle completes only when the key is tapped.
			v.key = key.gameObject;
			v.key.SetActive(false);
			v.padlockHandle = Go("padlockHandle", v);
		});
		Open(7);
		Press(body); // no key selected
		Assert.False(v.key.activeSelf);
		Use("Key01", body);
		Assert.True(v.key.activeSelf);
		Assert.Empty(done);
		Press(v.key.transform);
		Assert.Equal(new Puzzle[] { v }, done);
		Tap("backButton");
		Wait(0.5f);
		// Unity's == reports destroyed objects as null, so leaving the solved view must have
		// destroyed all three.
		Assert.True(v.padlock == null && v.key == null && v.padlockHandle == null);
		Assert.Empty(Host.errors);
	}

	[Theory, InlineData(false), InlineData(true)]
	public void ElectricPuzzleView(bool skip) { // J110
		ElectricPuzzleView v = null;
		Play<Level>(11, l => {
			// Thirty fuses on a 5-row × 6-column grid, plus a switch fuse below it. Fuses are
			// toggled into a chain, and its length drives a pressure gauge.
			v = View<ElectricPuzzleView>(l, 8);
			Material m() => new Material((Shader)null);
			v.onFuse = m(); v.offFuse = m(); v.completeFuse = m(); v.inactiveWire = m();
			Fuse F(string name, int x, int y) {
				// Row x goes down and column y goes right, each in 0.1 steps.
				Fuse f = Part<Fuse>(v, name, y * 0.1f, -x * 0.1f);
				f.gameObject.AddComponent<MeshRenderer>();
				f.fuseSwitch = Go("switch", f);
				f.wires = Enumerable.Range(0, 4).Select(i => Make<FuseConnection>("wire" + i, f)).ToArray();
				foreach (FuseConnection w in f.wires) w.gameObject.AddComponent<MeshRenderer>();
				// Edge fuses skip the neighbours that would lie off the grid.
				f.skipTopNeighbour = x == 0; f.skipBottomNeighbour = x == 4;
				f.skipLeftNeighbour = y == 0; f.skipRightNeighbour = y == 5;
				return f;
			}
			// Index i is row i / 6, column i % 6, so fuse 18 is row 3, column 0 and fuse 17 is row
			// 2, column 5.
			v.fuses = Enumerable.Range(0, 30).Select(i => F("fuse" + i, i / 6, i % 6)).ToArray();
			// The switch fuse sits at row 5, column 0, just under fuse 24.
			v.switchFuse = F("switchFuse", 5, 0);
			v.arrow = Make<PressureArrow>("gauge", v);
			v.arrow.maxValue = 400f;
			Renderer R(string name) => Make<MeshRenderer>(name, v);
			v.wire1 = R("wire1"); v.wire2 = R("wire2"); v.flash = R("flash"); v.endBox = R("endBox");
		});
		Open(8);
		Press(v.fuses[0], 0.1f); // not next to the chain
		Assert.False(v.fuses[0].toggled);
		// Fuses 18 to 23 run along row 3, and 17 lies above 23. The chain ends at 17, but seven
		// fuses are not enough to finish.
		foreach (int i in new[] { 18, 19, 20, 21, 22, 23, 17 }) Press(v.fuses[i], 0.1f); // too short a chain
		Wait(1.5f);
		Assert.True(v.fuses[17].toggled);
		Assert.Empty(done);
		// The gauge rises 18.66 per fuse in the chain, so 7 × 18.66 = 130.62.
		Assert.Equal(7 * 18.66f, v.arrow.value, 2);
		if (skip) {
			Skip();
			Assert.False(v.fuses[18].wires[1].toggled); // the cleared wire to fuse 19 stays off
		} else {
			Press(v.fuses[18], 0.1f); // the start unwinds the whole chain
			Assert.All(v.fuses, f => Assert.False(f.toggled));
			// A 15-fuse path from 18 through rows 2 to 4, ending at 17, which is the one that
			// completes.
			foreach (int i in new[] { 18, 24, 25, 19, 13, 14, 20, 26, 27, 21, 22, 28, 29, 23, 17 }) Press(v.fuses[i], 0.1f);
			Wait(1.5f);
		}
		Assert.Equal(new Puzzle[] { v }, done);
		Assert.Equal(15, v.fuses.Count(f => f.toggled));
		// The end fuse takes the complete material.
		Assert.Same(v.completeFuse, v.fuses[17].GetComponent<Renderer>().material);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ElevatorView() { // J111
		ElevatorView v = null;
		Play<Level>(11, l => {
			v = View<ElevatorView>(l, 7);
			// The slider runs 0.6 up and snaps to either end.
			v.metalSlider = Slide(v, "elevatorSlider001", new Vector3(0f, 0.6f, 0f));
			v.metalSlider.snap = true;
			v.metalSlider.snapPositions = new[] { 0f, 1f };
			v.metalSlider2 = Go("metalSlider2", v);
			v.metalSlider3 = Go("metalSlider3", v);
			v.electricPuzzle = Part<Touchable>(v, "electricPuzzle", 0.5f);
			v.electricPuzzle.isEnabled = false;
		});
		Open(7);
		Drag(v.metalSlider, v.transform.TransformPoint(new Vector3(0f, 0.2f, 0f)));
		// At a third of its travel it snaps back to 0, with no event.
		Assert.Equal(0f, v.metalSlider.progress);
		Assert.Empty(done);
		// Pulled past the end it snaps to 1, which completes the puzzle, enables the electric
		// puzzle and locks the slider.
		Drag(v.metalSlider, v.transform.TransformPoint(new Vector3(0f, 0.7f, 0f)));
		Assert.Equal(new Puzzle[] { v }, done);
		Assert.True(v.electricPuzzle.isEnabled);
		Assert.False(v.metalSlider.isEnabled);
		float y = v.metalSlider.transform.position.y;
		// The second metal piece ends between 1.74 and 1.83 units below the slider.
		Assert.InRange(v.metalSlider2.transform.position.y, y - 1.83f, y - 1.74f);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void HandleView() { // J112
		HandleView v = null;
		Touchable handle = null;
		Play<Level>(11, l => {
			v = View<HandleView>(l, 4);
			handle = Part<Touchable>(v, "handle", -0.3f);
			handle.touchableType = Touchable.TouchableType.UseTarget;
			// The handle turns from 0 to −900°, but it is off until the handle item has been used.
			v.handleUsed = Part<Rotator>(v, "handleUsed", 0.2f);
			v.handleUsed.minAngle = -900f;
			v.handleUsed.maxAngle = 0f;
			v.handleUsed.isEnabled = false;
			v.handlePlace = Go("handlePlace", v);
			v.handleStone = Go("handleStone", v);
		});
		Open(4);
		Turn(v.handleUsed, -200f); // no handle yet
		// With no handle in place, a turn leaves the angle at 0.
		Assert.Equal(0f, v.handleUsed.currentAngle);
		Use("Handle01", handle);
		Wait(1f);
		Assert.True(v.handleUsed.isEnabled);
		// The two turns add up to −960°. The angle stops at minAngle, −900°, and the completion
		// comes a second later.
		Turn(v.handleUsed, -400f);
		Assert.Empty(done);
		Turn(v.handleUsed, -560f);
		Assert.Equal(-900f, v.handleUsed.currentAngle);
		Wait(1f);
		Assert.Equal(new Puzzle[] { v }, done);
		Assert.False(v.handleUsed.isEnabled);
		Assert.Empty(Host.errors);
	}

	[Theory, InlineData(false), InlineData(true)]
	public void HexagonView(bool skip) { // J113
		HexagonView v = null;
		Play<Level>(11, l => {
			v = View<HexagonView>(l, 0);
			v.circles = new[] { Part<HexagonCircle>(v, "circle0", 0f), Part<HexagonCircle>(v, "circle1", 1f) };
			for (int i = 0; i < 2; i++) {
				v.circles[i].Id = i;
				v.circles[i].center = Go("center", v);
				v.circles[i].center.transform.localPosition = new Vector3(i, 0f, 0f);
				v.circles[i].activeCircle = Go("activeCircle", v.circles[i], false);
			}
			v.stones = new[] { Go("stone0", v), Go("stone1", v) };
			v.stones[0].transform.localPosition = new Vector3(0.15f, 0f, 0f);
			v.stones[1].transform.localPosition = new Vector3(0f, 0.5f, 0f);
			// The stones get MeshFilters for the view's onState and offState meshes to use.
			foreach (GameObject s in v.stones) s.AddComponent<MeshFilter>();
			// Only stone 0 counts toward the goal.
			v.activeStones = new[] { v.stones[0] };
			v.center = Go("center", v);
			v.center.transform.localPosition = new Vector3(-0.15f, 0f, 0f);
			v.leftControl = Part<Touchable>(v, "leftControl", 0f, -0.5f);
			v.rightControl = Part<Touchable>(v, "rightControl", 0.2f, -0.5f);
			v.leftControl.touchableType = v.rightControl.touchableType = Touchable.TouchableType.Normal;
			v.leftControl.disableAfterAction = v.rightControl.disableAfterAction = false;
			v.onState = new Mesh();
			v.offState = new Mesh();
		});
		Open(0);
		if (skip) {
			Skip();
		} else {
			// Tapping a circle shows its active ring.
			Press(v.circles[1]);
			Assert.True(v.circles[1].activeCircle.activeSelf);
			Press(v.rightControl);
			Press(v.rightControl);
			Press(v.circles[0]);
			Press(v.leftControl);
			Assert.Empty(done);
			Press(v.rightControl);
			Press(v.rightControl);
			Press(v.rightControl);
			// The last three turns around circle 0 bring stone 0 within 0.23 units of the center,
			// which completes the puzzle.
			Assert.True(Vector3.Distance(v.stones[0].transform.position, v.center.transform.position) < 0.23f);
		}
		Assert.Equal(new Puzzle[] { v }, done);
		Assert.False(v.circles[0].activeCircle.activeSelf);
		Assert.Empty(Host.errors);
	}

	[Theory, InlineData(false), InlineData(true)]
	public void LightsPuzzleView(bool skip) { // J114
		LightsPuzzleView v = null;
		Play<Level>(11, l => {
			v = View<LightsPuzzleView>(l, 5);
			// 25 lights on a 5×5 grid. Light i is in column i % 5 and row i / 5, so light 12 is
			// the center.
			v.lights = Enumerable.Range(0, 25).Select(i => Part<LightSlot>(v, "light" + i, i % 5 * 0.1f, -i / 5 * 0.1f)).ToArray();
			foreach (LightSlot s in v.lights) s.toggledLight = Go("lit", s, false);
			v.gague = Go("gague", v);
			v.resetButton = Part<Touchable>(v, "puzzleCirclesButtonReset", 0.7f).gameObject;
			v.resetButton.GetComponent<Touchable>().touchableType = Touchable.TouchableType.Normal;
			v.resetButton.GetComponent<Touchable>().disableAfterAction = false;
		});
		Open(5);
		// Tapping a light toggles it and its four orthogonal neighbours: 12 lights 7 above, 17
		// below, and 11 and 13 beside it.
		Press(v.lights[12], 0.3f);
		Assert.Equal(5, v.lights.Count(s => s.toggledLight.activeSelf));
		Assert.Equal(new[] { 7, 11, 12, 13, 17 }, Enumerable.Range(0, 25).Where(i => v.lights[i].toggledLight.activeSelf));
		// Reset turns every light off.
		Press(v.resetButton.transform);
		Assert.All(v.lights, s => Assert.False(s.toggledLight.activeSelf));
		if (skip) {
			Skip();
		} else {
			// Fifteen taps from all-off leave all 25 lights on, and only the last one completes.
			foreach (int i in new[] { 1, 2, 4, 6, 7, 8, 12, 13, 14, 15, 16, 18, 19, 20, 21 }) {
				Assert.Empty(done);
				Press(v.lights[i], 0.3f);
			}
		}
		Assert.Equal(new Puzzle[] { v }, done);
		Assert.All(v.lights, s => Assert.True(s.toggledLight.activeSelf));
		Assert.Empty(Host.errors);
	}

	[Theory, InlineData(false), InlineData(true)]
	public void LockView(bool skip) { // J115
		LockView v = null;
		Play<Level>(11, l => {
			v = View<LockView>(l, 4);
			// Four wheels, named 004 down to 001 in array order. The code is read in array order.
			v.lockNumbers = Enumerable.Range(0, 4).Select(i => Part<LockNumber>(v, "lockRotator00" + (4 - i), i * 0.1f)).ToArray();
		});
		Open(4);
		if (skip) {
			Skip();
		} else {
			int[] code = { 2, 5, 9, 4 };
			// Each tap advances a wheel by one, so wheel i gets code[i] taps, except the last,
			// which gets one fewer.
			for (int i = 0; i < 4; i++)
				for (int n = 0; n < code[i] + (i == 3 ? -1 : 0); n++) Press(v.lockNumbers[i], 0.3f);
			Assert.Empty(done); // 2,5,9,3
			// The fourth tap on the last wheel makes 2, 5, 9, 4, which completes the puzzle.
			Press(v.lockNumbers[3], 0.3f);
		}
		Assert.Equal(new Puzzle[] { v }, done);
		Assert.Empty(Host.errors);
	}
}
