// The level components (J77-J94): each is put in level 11 as a scene would hold it, with a listening
// view, and driven by taps and drags over frames.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using T = BaseComponent.ComponentEventType;

public class ComponentTests : GameTest {
	/// <summary>A view listening to a component: it keeps what it is sent.</summary>
	class Ear : View {
		/// <summary>
		/// Sender, event type and value of each event, in arrival order.
		/// </summary>
		public List<(BaseComponent c, T t, object v)> got = new List<(BaseComponent, T, object)>();
		public override void ReceiveComponentEvent(BaseComponent c, T t, object v) => got.Add((c, t, v));
		/// <summary>The event types in order, repeats run together.</summary>
		public string Log => string.Join(",", got.Select(e => e.t).Where((t, i) => i == 0 || got[i - 1].t != t));
		/// <summary>
		/// Value of the latest event of the given type. Enumerable.Last throws if there is none.
		/// </summary>
		public object Last(T t) => got.Last(e => e.t == t).v;
	}

	Ear ear;
	/// <summary>
	/// Set by Put so asserts can read level state such as level.hint.
	/// </summary>
	Level level;

	/// <summary>Level 11 holding one component called "part" that the view "ear" listens to.</summary>
	C Put<C>(Action<C, Level> set = null) where C : BaseComponent {
		C c = null;
		level = Play<Level>(11, l => {
			ear = Make<Ear>("ear", l);
			c = Make<C>("part", l);
			// The ear is the component's only listener.
			c.listeners = new[] { ear.gameObject };
			l.components = new BaseComponent[] { c };
			// set runs last, after the component and its listener exist, so callers can change
			// them and add more objects such as views.
			set?.Invoke(c, l);
		});
		return c;
	}

	/// <summary>
	/// Converts a world point to screen pixels through the main camera. Drags aim with this.
	/// </summary>
	static Vector3 Screen(Vector3 world) => Camera.main.WorldToScreenPoint(world);

	/// <summary>Moves the pointer in even steps to a screen point, a frame each.</summary>
	static void Move(Vector3 to, int steps = 10) {
		// Starts wherever the pointer already is, for example on the object after MouseDown.
		Vector3 from = Input.mousePosition;
		for (int i = 1; i <= steps; i++) {
			// i/steps reaches 1 on the last step, so the pointer ends exactly on to. With 10 steps
			// it moves a tenth of the way each frame.
			Input.mousePosition = Vector3.Lerp(from, to, i / (float)steps);
			Host.Step();
		}
	}

	/// <summary>Circles the pointer 100 px round c from angle a to b (degrees), 30 degrees a frame.</summary>
	static void Turn(Vector3 c, float a, float b) {
		// n = ceil(|b-a| / 30) and i runs from 0 to n, so there are n+1 frames and the first one
		// sits at angle a. For example, -1200 to -1100 gives n = 4, in steps of 25 degrees.
		for (int i = 0, n = (int)Math.Ceiling(Math.Abs(b - a) / 30f); i <= n; i++) {
			float r = (a + (b - a) * i / n) * Mathf.Deg2Rad;
			// Angles are counterclockwise from +x, so falling angles circle the pointer clockwise.
			Input.mousePosition = c + 100f * new Vector3(Mathf.Cos(r), Mathf.Sin(r), 0f);
			Host.Step();
		}
	}

	[Fact]
	public void ViewOpensAndClosesThroughItsLevel() { // J77
		Interactable spot = null;
		Touchable t = Put<Touchable>((x, l) => {
			x.touchableType = Touchable.TouchableType.OpenView;
			x.viewId = 1;
			// Both flags are off so the touchable can be tapped again and still exists for the
			// event assert.
			x.destroyAfterAction = x.disableAfterAction = false;
			spot = Go("spot", l).AddComponent<BoxCollider>().gameObject.AddComponent<Interactable>();
			ear.id = 1;
			ear.camera = Make<Camera>("pose", l);
			ear.camera.enabled = false;
			ear.isPopup = true;
			ear.interactable = spot;
			ear.popUpItem = Go("popUpItem", l, false);
			// The ear sits at index 1, matching both its id and the touchable's viewId of 1.
			l.views = new View[] { Make<View>("view0", l), ear };
		});
		Tap("part");
		// The spot's collider is off while the view is open, and back on after the back button.
		Assert.False(spot.collider.enabled);
		Wait(2f);
		Assert.True(ear.popUpItem.activeSelf);
		// Opening the view sends Action with an empty string as its value.
		Assert.Equal((t, T.Action, (object)""), ear.got.Last());
		Tap("backButton");
		Assert.Null(Host.FindActive("backButton"));
		Assert.True(spot.collider.enabled);
		Assert.False(ear.popUpItem.activeSelf);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ComponentTellsListenersAndHintAndFadesWhenKilled() { // J78
		Touchable t = Put<Touchable>((x, l) => {
			x.touchableType = Touchable.TouchableType.Normal;
			x.itemUsed = "used";
			x.fade = true;
			x.gameObject.AddComponent<MeshRenderer>();
			l.hint = new Hint();
			// The level's hint points at this component. The tap must clear it, as the level.hint
			// assert checks.
			l.hint.SetData(x, -1);
		});
		Assert.True(t.collider.enabled);
		Tap("part");
		Assert.Equal((t, T.Action, (object)"used"), ear.got.Last());
		Assert.Null(level.hint);
		Assert.False(t.collider.enabled);
		// With fade set, the renderer's material is swapped to the settings' fade material.
		Assert.Same(Main.instance.settings.fadeMaterial, t.GetComponent<Renderer>().material);
		// Unity's bool conversion is false for a destroyed object. So the component still exists
		// right after the tap, and is gone half a second later.
		Assert.True(t);
		Wait(0.5f);
		Assert.False(t);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TouchablePicksUpItsItem() { // J79
		GameObject target = null;
		Touchable t = Put<Touchable>((x, l) => {
			x.touchableType = Touchable.TouchableType.Pickable;
			x.itemId = "Key";
			x.itemUsed = "Key";
			x.targetObject = target = Go("target", l, false);
		});
		Tap("part");
		Wait(2f);
		// The first picked item goes into slot 0, and the target object is shown.
		Assert.Equal(0, Inventory.instance.GetSlotPositionOfType("Key"));
		Assert.True(target.activeSelf);
		Assert.False(t);
		Assert.Equal((object)"Key", ear.Last(T.Action));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TouchableGuards() { // J79 rules
		Touchable use = Put<Touchable>((x, l) => {
			// A UseTarget touchable needs its item Key, which the player lacks. The tap leaves it
			// enabled and sends no Action.
			x.touchableType = Touchable.TouchableType.UseTarget;
			x.itemId = "Key";
		});
		Tap("part");
		Assert.True(use.isEnabled);
		Assert.DoesNotContain(ear.got, e => e.t == T.Action);
		use.touchableType = Touchable.TouchableType.Normal;
		// A disabled Normal touchable ignores a tap, is not destroyed, and sends nothing.
		use.Enable(false);
		Host.Tap(use.gameObject);
		Wait(0.5f);
		Assert.True(use);
		Assert.DoesNotContain(ear.got, e => e.t == T.Action);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void SliderDragsAlongItsSegmentAndSnaps() { // J80
		Slider s = Put<Slider>((x, l) => {
			x.endPosition = new Vector3(2f, 0f, 0f);
			x.snap = true;
			// Snap points are fractions of the 0 to 2 segment along x.
			x.snapPositions = new[] { 0f, 0.5f, 1f };
		});
		Host.MouseDown(s.gameObject);
		// The pointer is dragged to x = 1.2 on a segment of length 2, giving progress 0.6 and
		// value 60. The asserts allow 0.05 and 5 either side.
		Move(Screen(new Vector3(1.2f, 0f, 0f)));
		Wait(0.5f);
		Assert.InRange(s.currentProgress, 0.55f, 0.65f);
		Assert.InRange(s.value, 55f, 65f);
		Host.MouseUp(s.gameObject);
		Wait(1f);
		// Releasing at 0.6 snaps to the nearest point, 0.5, which is index 1. That puts x at 0.5 ×
		// 2 = 1.
		Assert.Equal(0.5f, s.progress);
		Assert.Equal(1, s.snapPositon);
		Assert.Equal(1f, s.transform.localPosition.x, 2);
		Assert.EndsWith("Start,Update,Snap,Stop", ear.Log);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void SliderStopsAtItsEndsAndNudgesOnTap() { // J80 rules
		Slider s = Put<Slider>((x, l) => x.endPosition = new Vector3(2f, 0f, 0f));
		Host.MouseDown(s.gameObject);
		// Dragging past the end at x = 5 holds progress at 1, value at 100 and x at 2.
		Move(Screen(new Vector3(5f, 0f, 0f)));
		Wait(1f);
		Host.MouseUp(s.gameObject);
		Assert.Equal(1f, s.progress);
		Assert.Equal(100f, s.value);
		Assert.Equal(2f, s.transform.localPosition.x, 2);
		Host.Tap(s.gameObject);
		Wait(0.1f);
		// A tap nudges the slider slightly back from the end, then it returns to x = 2. The return
		// shows in the log as a trailing Update.
		Assert.InRange(s.transform.localPosition.x, 1.9f, 1.999f);
		Wait(1f);
		Assert.Equal(2f, s.transform.localPosition.x, 3);
		Assert.EndsWith("Start,Update,Stop,Update", ear.Log);
		// ResetPosition moves the slider back to x = 0 and progress 0.
		s.ResetPosition();
		Wait(0.5f);
		Assert.Equal(0f, s.transform.localPosition.x, 3);
		Assert.Equal(0f, s.progress);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void SliderButtonFollowsPointerForwardAndBack() { // J81
		SliderButton b = Put<SliderButton>((x, l) => {
			x.transform.localPosition = x.startPosition = new Vector3(1f, 1f, 0f);
			x.endPosition = new Vector3(3f, 1f, 0f);
			// Forward runs from start at x = 1 to end at x = 3. The pointer asserts show progress
			// going negative when the button is dragged toward endPositionPrev at x = -1.
			x.endPositionPrev = new Vector3(-1f, 1f, 0f);
		});
		Host.MouseDown(b.gameObject);
		Vector3 c = Input.mousePosition;
		// A drag far to the right holds progress at 1 with x at 3.
		Move(c + Vector3.right * 3000f, 30);
		Assert.Equal(1f, b.progress);
		Assert.Equal(3f, b.transform.localPosition.x, 2);
		Move(c + Vector3.left * 3000f, 60);
		Assert.InRange(b.progress, -1f, -0.2f);
		Host.MouseUp(b.gameObject);
		Assert.EndsWith("Start,Update,Stop", ear.Log);
		b.GetComponent<BoxCollider>().center = new Vector3(0.3f, 0f, 0f); // grabbed off-centre and held still
		Vector3 at = b.transform.localPosition;
		Host.MouseDown(b.gameObject);
		Wait(1f);
		Host.MouseUp(b.gameObject);
		// A grab off-centre that is held still must not move the button.
		Assert.True(Vector3.Distance(at, b.transform.localPosition) < 1e-4f);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void RotatorTurnsWithTheDragWithinItsAnglesAndSnaps() { // J82
		Rotator r = Put<Rotator>((x, l) => {
			x.minAngle = -900f;
			x.maxAngle = 0f;
			// Snap angles are within the allowed range of -900 to 0 degrees.
			x.snapAngles = new[] { 0f, -450f, -900f };
		});
		Host.MouseDown(r.gameObject);
		Vector3 c = Input.mousePosition;
		// Turning the pointer to -1200 degrees holds the angle at the minimum, -900.
		Turn(c, 0f, -1200f);
		Wait(1.5f);
		Assert.Equal(-900f, r.currentAngle);
		Assert.Equal((object)(-900f), ear.Last(T.Update));
		// -900 degrees about z is the same rotation as 180, since -900 = -2 × 360 - 180.
		Assert.True(Quaternion.Angle(Quaternion.AngleAxis(180f, Vector3.forward), r.transform.localRotation) < 0.1f);
		Turn(c, -1200f, -1100f);
		Wait(0.5f);
		// Turning the pointer back by 100 degrees gives -800. The angle follows the drag from the
		// clamped value, not from -1200.
		Assert.Equal(-800f, r.currentAngle, 1);
		Host.MouseUp(r.gameObject);
		Wait(1f);
		// On release, -800 snaps to -900, the nearest point (100 away against 350 for -450). That
		// is snap index 2.
		Assert.Equal(-900f, r.currentAngle);
		Assert.Equal(2, r.snapPosition);
		Assert.Contains("Update,Snap,Stop", ear.Log);
		Assert.StartsWith("Start,Update", ear.Log);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void RotatorNudgesOnTapAndIgnoresDragsWhenDisabled() { // J82 rules
		Rotator r = Put<Rotator>((x, l) => x.minAngle = -90f);
		Host.Tap(r.gameObject);
		Host.Step();
		// A tap nudges the angle up by at most 10 degrees, and a second later it is back at 0.
		Assert.True(r.currentAngle > 0f && r.currentAngle <= 10f, "nudged to " + r.currentAngle);
		Wait(1f);
		Assert.Equal(0f, r.currentAngle);
		// Once disabled, the rotator leaves targetAngle at 0 through a whole 180-degree drag.
		r.Enable(false);
		Host.MouseDown(r.gameObject);
		Turn(Input.mousePosition, 0f, -180f);
		Host.MouseUp(r.gameObject);
		Assert.Equal(0f, r.targetAngle);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void DragAreaSendsPointerMovesAndATapNudge() { // J83
		DragArea d = Put<DragArea>((x, l) => x.reactPower = 2f);
		Host.MouseDown(d.gameObject);
		Input.mousePosition += new Vector3(50f, -20f, 0f);
		Host.Step();
		Host.MouseUp(d.gameObject);
		// The Update value is the pointer's movement since the last frame, here the whole (50,
		// -20) of one step.
		Assert.Equal((object)new Vector3(50f, -20f, 0f), ear.Last(T.Update));
		Assert.EndsWith("Start,Update,Stop", ear.Log);
		Host.Tap(d.gameObject);
		// A tap sends a push of +600 on x at once and -600 about 0.3 s later.
		Assert.Equal((object)new Vector3(600f, 0f, 0f), ear.Last(T.Update));
		Wait(0.3f);
		Assert.Equal((object)new Vector3(-600f, 0f, 0f), ear.Last(T.Update));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void DraggableFollowsPointerInsideItsBox() { // J84
		Draggable d = Put<Draggable>((x, l) => {
			x.restrictionsMin = -Vector3.one;
			x.restrictionsMax = Vector3.one;
		});
		int before = ear.got.Count;
		Host.MouseDown(d.gameObject);
		// The pointer jumps far outside the box, yet the object stays within ±1, so x ends at -1.
		Input.mousePosition = Screen(new Vector3(-5f, 0.5f, 0f));
		Wait(1f);
		Host.MouseUp(d.gameObject);
		Assert.Equal(-1f, d.transform.localPosition.x, 2);
		// Following a held pointer for a second sends at least 25 events.
		Assert.True(ear.got.Count - before >= 25);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void RemovableLiftsAndDropsOrMovesAway() { // J85
		Removable lift = null, slide = null;
		Put<Touchable>((x, l) => {
			// The Removable on a Removeable touchable is expected to rise above 1.5 at first and
			// to end at its bottom position, y = -1.
			x.touchableType = Touchable.TouchableType.Removeable;
			x.destroyAfterAction = false;
			lift = x.gameObject.AddComponent<Removable>();
			lift.topPosition = new Vector3(0f, 2f, 0f);
			lift.bottomPosition = new Vector3(0f, -1f, 0f);
			lift.effectTime = 0.5f;
			Touchable m = Make<Touchable>("moved", l);
			m.touchableType = Touchable.TouchableType.Moveable;
			m.destroyAfterAction = false;
			slide = m.gameObject.AddComponent<Removable>();
			// With move set, the second object is expected to end at its top position, x = 3.
			slide.move = true;
			slide.topPosition = new Vector3(3f, 0f, 0f);
			slide.effectTime = 0.5f;
		});
		Tap("part");
		Tap("moved");
		Wait(0.1f);
		Assert.True(lift.transform.localPosition.y > 1.5f);
		Wait(1.5f);
		Assert.Equal(-1f, lift.transform.localPosition.y, 3);
		Assert.Equal(3f, slide.transform.localPosition.x, 3);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ActiveAreaReportsOneEnterAndOneExit() { // J86
		GameObject walker = null;
		Put<ActiveArea>((x, l) => {
			walker = Go("walker", l);
			walker.transform.position = new Vector3(5f, 0f, 0f);
			x.targetObject = walker;
		});
		// The walker crosses the area from x = 5 to -5 in 0.25 steps, one frame each. That is 41
		// frames, yet only one Enter and one Exit may be sent.
		for (float px = 5f; px >= -5f; px -= 0.25f) {
			walker.transform.position = new Vector3(px, 0f, 0f);
			Host.Step();
		}
		Assert.Equal("Enter,Exit", ear.Log);
		Assert.Equal(2, ear.got.Count);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void InventoryReactorAnswersItsItemEvent() { // J87
		InventoryReactor r = Put<InventoryReactor>((x, l) => {
			x.eventType = EventManager.InventoryEventType.Collect;
			x.itemId = "Key";
			Touchable key = Make<Touchable>("key", l);
			key.touchableType = Touchable.TouchableType.Pickable;
			key.itemId = "Key";
		});
		// The reactor is disabled, yet it must still answer the Collect event for Key with exactly
		// one Action.
		r.Enable(false);
		Tap("key");
		Wait(2f);
		Assert.Single(ear.got, e => e.c == r && e.t == T.Action);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ConditionsChooseTheReactionsAndDelayedOnesWait() { // J88
		// The condition is created outside Play so the test can read its satisfied flag.
		Condition met = ScriptableObject.CreateInstance<Condition>();
		GameObject door = null;
		Animator anim = null;
		level = Play<Level>(11, l => {
			door = Go("door", l, false);
			anim = Make<Animator>("anim", l);
			ReactionCollection first = Make<ReactionCollection>("first", l), then = Make<ReactionCollection>("then", l);
			ConditionReaction set = ScriptableObject.CreateInstance<ConditionReaction>();
			set.condition = met;
			set.satisfied = true;
			GameObjectReaction show = ScriptableObject.CreateInstance<GameObjectReaction>();
			show.gameObject = door;
			show.activeState = true;
			show.delay = 1f;
			// The default collection first sets the condition, then shows the door after a 1 s
			// delay.
			first.reactions = new Reaction[] { set, show };
			AnimationReaction play = ScriptableObject.CreateInstance<AnimationReaction>();
			play.animator = anim;
			play.trigger = "Open";
			then.reactions = new Reaction[] { play };
			ConditionCollection cc = ScriptableObject.CreateInstance<ConditionCollection>();
			cc.requiredConditions = new[] { met };
			// This collection runs only while met is satisfied.
			cc.reactionCollection = then;
			Interactable spot = Go("spot", l).AddComponent<BoxCollider>().gameObject.AddComponent<Interactable>();
			spot.canTeleport = true;
			spot.conditionCollections = new[] { cc };
			spot.defaultReactionCollection = first;
			l.interactables = new[] { spot };
		});
		// The first tap runs the default collection, since met is not yet satisfied. The Open
		// trigger is not fired.
		Tap("spot");
		Assert.True(met.satisfied);
		Assert.Empty(anim.triggers);
		Wait(0.5f);
		// The door stays hidden at 0.5 s and is shown by 1.1 s, after the 1 s delay.
		Assert.False(door.activeSelf);
		Wait(0.6f);
		Assert.True(door.activeSelf);
		// The second tap finds met satisfied and fires the Open trigger exactly once.
		Tap("spot");
		Assert.Equal(new[] { "Open" }, anim.triggers);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void EventHubPassesTypeAndData() { // J89
		var seen = new List<string>();
		// Each handler writes its event type, id and data as one string, so the whole sequence can
		// be compared at the end.
		EventManager.OnLevelEvent += (type, l, data) => seen.Add(type + " " + l.id + " " + data);
		EventManager.OnInventoryEvent += (type, item) => seen.Add(type + " " + item.type);
		EventManager.OnMemoryEvent += (type, id) => seen.Add(type + " memory " + id);
		Put<Touchable>((x, l) => {
			x.touchableType = Touchable.TouchableType.OpenView;
			x.viewId = 1;
			ear.id = 1;
			ear.camera = Make<Camera>("pose", l);
			ear.camera.enabled = false;
			l.views = new View[] { Make<View>("view0", l), ear };
			Touchable key = Make<Touchable>("key", l);
			key.touchableType = Touchable.TouchableType.Pickable;
			key.itemId = "Key";
			Touchable memory = Make<Touchable>("memory", l);
			memory.touchableType = Touchable.TouchableType.Collectable;
			memory.itemId = "1";
		});
		Tap("key");
		Tap("part");
		Tap("memory");
		Wait(8f);
		// Expected order over the 8 seconds. Entries starting with Player are dropped before the
		// comparison.
		Assert.Equal(new[] { "Collect Key", "OpenView 11 1", "OpenViewComplete 11 1", "CollectComplete Key", "Collect memory 1" },
			seen.Where(s => !s.StartsWith("Player")));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void RewardEffectsPopBlinkAndJump() { // J90
		Floatable f = null;
		Blinkable b = null;
		Jump j = null;
		AttractAttention a = null;
		Play<Level>(11, l => {
			f = Make<Floatable>("reward", l);
			f.rotationAxis = Vector3.up;
			b = Make<Blinkable>("lamp", l);
			j = Make<Jump>("pearl", l);
			j.force = new Vector3(0f, 0.3f, 0f);
			j.gravity = new Vector3(0f, -0.05f, 0f);
			a = Make<AttractAttention>("button", l);
		});
		f.Activate(0.5f);
		// Activate starts the reward at scale 0.01. By the end it is back at 1, floating below y =
		// -0.1.
		Assert.Equal(0.01f, f.transform.localScale.x);
		Wait(0.4f);
		b.Activate(0f, false, 0.3f, 2);
		var states = new List<bool>();
		for (int i = 0; i < 45; i++) {
			Host.Step();
			// A state is recorded only when it changes, so 45 frames of blinking must read off,
			// on, off.
			if (states.Count == 0 || states.Last() != b.gameObject.activeSelf) states.Add(b.gameObject.activeSelf);
		}
		Assert.Equal(new[] { false, true, false }, states);
		j.DoJump();
		Host.Step();
		// After one frame the jump has already lifted the pearl above 0.2. Once the waits are over
		// it is back at y = 0.
		Assert.True(j.transform.position.y > 0.2f);
		a.Init();
		a.Attract();
		Wait(0.45f);
		// The attract effect scales the button to between 1.15 and 1.2, and Stop returns it to 1.
		Assert.InRange(a.transform.localScale.x, 1.15f, 1.2f);
		a.Stop();
		Wait(0.6f);
		Assert.Equal(1f, f.transform.localScale.x, 2);
		Assert.True(f.transform.position.y < -0.1f, "floats at " + f.transform.position.y);
		Assert.Equal(0f, j.transform.position.y);
		Assert.Equal(1f, a.transform.localScale.x);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ButtonsFadeInPressAndGreyOut() { // J91
		GameButton g = null;
		CustomButton c = null;
		Play<Level>(11, l => {
			g = Make<GameButton>("button", l);
			g.text = Make<Text>("label", g);
			g.enabledColor = Color.white;
			g.disabledColor = Color.gray;
			c = Make<Button>("custom", l).gameObject.AddComponent<CustomButton>();
			c.gameObject.AddComponent<Image>();
			Make<Text>("customText", c);
			c.textId = "chapter";
			c.isEnabled = false;
		});
		// The button's text comes from textId and reads CHAPTER. Being disabled, it turns off its
		// Button and tints its Image.
		Assert.Equal("CHAPTER", c.GetComponentInChildren<Text>().text);
		Assert.False(c.button.enabled);
		Assert.Equal(CustomButton.disabledColor, c.GetComponent<Image>().color);
		g.Show();
		// Show starts the text transparent and the button 30 up, then eases both in over half a
		// second.
		Assert.Equal(0f, g.text.color.a);
		Assert.Equal(30f, g.transform.localPosition.y);
		Wait(0.5f);
		Assert.Equal(1f, g.text.color.a);
		Assert.Equal(0f, g.transform.localPosition.y);
		g.OnPointerDown();
		Wait(0.2f);
		// Pressing scales the button to 0.9, and releasing brings it back to 1.
		Assert.Equal(0.9f, g.transform.localScale.x, 3);
		g.OnPointerUp();
		Wait(0.2f);
		Assert.Equal(1f, g.transform.localScale.x, 3);
		g.Enable(false);
		// Disabling switches the text to disabledColor.
		Assert.Equal(Color.gray, g.text.color);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void VisualHelpersEaseToTheirTargets() { // J92
		PressureArrow arrow = null;
		RadioFrequency wave = null;
		SpriteAnim anim = null;
		Column column = null;
		RandomAnimationPlay idle = null;
		LineBasedRenderer laser = null;
		Play<Level>(11, l => {
			idle = Make<Animator>("idle", l).gameObject.AddComponent<RandomAnimationPlay>();
			// With a single state in the list, the animator's state parameter can only become 4.
			idle.states = new[] { 4 };
			idle.animParameter = "state";
			laser = Make<LineBasedRenderer>("laser", l);
			laser.laserLineRenderer = laser.gameObject.AddComponent<LineRenderer>();
			arrow = Make<PressureArrow>("arrow", l);
			arrow.endAngle = 90f;
			arrow.axis = Vector3.forward;
			wave = Make<RadioFrequency>("wave", l);
			wave.lr = wave.gameObject.AddComponent<LineRenderer>();
			anim = Make<SpriteRenderer>("anim", l).gameObject.AddComponent<SpriteAnim>();
			// Three sprites loaded by name. Over 10 frames each must be shown at least once.
			anim.AnimationSets = new[] { new AnimSpriteSet { Anim_Sprites = new[] { "a", "b", "c" }.Select(Resources.Load<Sprite>).ToArray() } };
			column = Make<Column>("column", l);
			column.extrude = Go("extrude", column);
			column.topY = 2f;
			column.bottomY = -1f;
		});
		arrow.SetValue(20f);
		wave.SetTarget(0f);
		anim.Play();
		var frames = new HashSet<string>();
		for (int i = 0; i < 10; i++) {
			Host.Step();
			frames.Add(anim.GetComponent<SpriteRenderer>().sprite.name);
		}
		Assert.Equal(3, frames.Count);
		Assert.Equal(4, idle.GetComponent<Animator>().GetInteger("state"));
		float offset = laser.laserLineRenderer.material.mainTextureOffset.x;
		Host.Step();
		// Each frame moves the laser texture offset back on x by one frame's time.
		Assert.Equal(offset - Host.frameTime, laser.laserLineRenderer.material.mainTextureOffset.x, 4);
		column.Rise();
		Wait(4f);
		// After 4 s the arrow set to 20 points at 45 degrees, the wave is flat, and the raised
		// column sits at topY.
		Assert.Equal(45f, arrow.transform.localEulerAngles.z, 1);
		Assert.Equal(0f, wave.amplitude, 3);
		Assert.Equal(0f, wave.lr.GetPosition(5).y, 3);
		Assert.Equal(2f, column.transform.localPosition.y, 3);
		column.BringDown();
		Wait(4f);
		// Bringing the column down turns off its NavMeshObstacle and lowers it to bottomY.
		Assert.False(column.GetComponent<NavMeshObstacle>().enabled);
		Assert.Equal(-1f, column.transform.localPosition.y, 3);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void SoundsPlayOnPooledSources() { // J93
		AnimationSound s = null;
		Touchable t = Put<Touchable>((x, l) => {
			x.touchableType = Touchable.TouchableType.Normal;
			x.soundId = "click";
			s = Make<AnimationSound>("step", l);
			s.id = "step";
			s.randomPitch = true;
		});
		Sounds.instance.globalSound = 0.5f;
		// Pressing the touchable is expected to play its click, as the asserts on the pool show.
		Host.MouseDown(t.gameObject);
		s.PlaySound();
		AudioSource[] pool = Sounds.instance.GetComponents<AudioSource>();
		// Single throws unless each clip is on exactly one pooled source.
		AudioSource click = pool.Single(a => a.clip.name == "click"), step = pool.Single(a => a.clip.name == "step");
		// The click plays at the global volume of 0.5 and pitch 1. With randomPitch set, the
		// step's pitch must land between 0.85 and 1.15.
		Assert.Equal(0.5f, click.volume);
		Assert.Equal(1f, click.pitch);
		Assert.InRange(step.pitch, 0.85f, 1.15f);
		Sounds.instance.Stop();
		// Stop halts the pooled sources, including the step.
		Assert.False(step.isPlaying);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void UtilsGiveTheirPlainResults() { // J94
		BlockSlider b = null;
		Level l = Play<Level>(11, x => {
			b = Make<BlockSlider>("block", x);
			// The path runs from (0,0) right to (1,0), then up to (1,1).
			b.points = new[] { Vector3.zero, Vector3.right, new Vector3(1f, 1f, 0f) };
		});
		Wait(5f); // the camera settles behind the player
		Host.MouseDown(b.gameObject);
		Move(Screen(new Vector3(1f, 1f, 0f)));
		Wait(1f);
		Host.MouseUp(b.gameObject);
		Assert.Equal(1f, b.transform.localPosition.x, 2);
		// Dragging toward (1,1) keeps the block on its path, at x = 1 and y between 0.5 and 1.
		Assert.InRange(b.transform.localPosition.y, 0.5f, 1f);
		// The diagonals of the unit square cross each other.
		Assert.True(Utils.FasterLineSegmentIntersection(Vector2.zero, Vector2.one, new Vector2(0f, 1f), new Vector2(1f, 0f)));
		// The bottom and top edges of the unit square are parallel and do not meet.
		Assert.False(Utils.FasterLineSegmentIntersection(Vector2.zero, Vector2.right, Vector2.up, Vector2.one));
		// These two segments lie apart and do not meet.
		Assert.False(Utils.FasterLineSegmentIntersection(Vector2.zero, Vector2.one, new Vector2(2f, 0f), new Vector2(3f, -1f)));
		Vector3 centre = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 10f));
		// The viewport centre must map to canvas point (960, 540), within 0.01.
		Assert.True((new Vector2(960f, 540f) - Utils.WorldToCanvasPosition(centre)).magnitude < 0.01f);
		GameObject card = Go("card", l);
		Image image = Make<Image>("image", card.transform);
		Text text = Make<Text>("text", card.transform);
		// The alpha is set on the Image and Text under the card.
		Utils.SetGameObjectAlpha(card, 0.25f);
		Assert.Equal(0.25f, image.color.a);
		Assert.Equal(0.25f, text.color.a);
		// Now is expected to be within a second of the current Unix time in milliseconds.
		Assert.InRange(Utils.Now() - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), -1000, 1000);
	}
}
