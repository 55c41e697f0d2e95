/*
 * Drives each character type through level 11 (level 2 for the boy). Npc places the character with
 * an Ear as its only listener. Prize adds hidden, disabled rewards that the character is expected
 * to reveal. Collect, DropOn and GiveByTap hand items over by drag or by tap. Each test then
 * checks the character's state number, the exact order of events the Ear heard, the objects that
 * were revealed, and that Host.errors stayed empty. Each Npc call replaces the static ear, so a
 * test always reads the listener of the character it built last.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CharacterTests : GameTest {
	/// <summary>Records the component events a character sends to its listeners.</summary>
	class Ear : MonoBehaviour, IComponentEventReceiver {
		/// <summary>
		/// Arrival order and repeats are kept, so asserts compare the exact sequence, for example
		/// Give followed by Action.
		/// </summary>
		public readonly List<BaseComponent.ComponentEventType> heard = new List<BaseComponent.ComponentEventType>();
		/// <summary>
		/// Only the event type is stored; the sending component and the value are dropped.
		/// </summary>
		public void ReceiveComponentEvent(BaseComponent c, BaseComponent.ComponentEventType evt, object value) => heard.Add(evt);
	}

	/// <summary>
	/// Static and overwritten by every Npc call. Tests read it after play to see what their
	/// character sent.
	/// </summary>
	static Ear ear;

	/// <summary>A level's character (and its parts) at the level's centre, heard by an Ear.</summary>
	static T Npc<T>(Level l, string name, string item = "") where T : Character {
		// The name given here is the one the tests later pass to Tap.
		T npc = Make<T>(name, l);
		// Defaults to empty. Several tests set itemToGive again inside their setup, and that later
		// value wins.
		npc.itemToGive = item;
		ear = Make<Ear>("ear", l);
		// The ear is the only listener here. BoyTakesTheTelescope replaces this with the level
		// object, so that the level itself gets the boy's events.
		npc.listeners = new[] { ear.gameObject };
		// The level's component list holds just this character.
		l.components = new BaseComponent[] { npc };
		return npc;
	}

	/// <summary>A hidden floating prize beside the character, with the component the code enables.</summary>
	static T Prize<T>(Level l, string name) where T : BaseComponent {
		// The false argument gives the hidden prize from the summary. Tests that need the object
		// active call SetActive(true) themselves, and other asserts check that activeSelf turns
		// true after the hand-over.
		GameObject go = Go(name, l, false);
		// Three units left of the character, which sits at the level's centre.
		go.transform.localPosition = new Vector3(-3, 0, 0);
		// Characters whose field takes a Floatable (hint, key, vinyl) are given this component
		// through GetComponent.
		go.AddComponent<Floatable>();
		T part = go.AddComponent<T>();
		// Starts disabled, so an isEnabled assert proves the character's reaction switched it on.
		part.isEnabled = false;
		return part;
	}

	static InventoryItem Collect(string type, bool selectable = false) {
		// The selectable flag is passed straight through; only GiveByTap sets it, because its next
		// step taps the item to select it.
		Inventory.instance.CollectItem(type, new Vector3(500, 500, 0), selectable);
		// Waits 1.2 s of frames before reading the item back out of the inventory.
		Wait(1.2f);
		return Inventory.instance.GetItemOfType(type);
	}

	/// <summary>Drags the item over frames and drops its copy on the character.</summary>
	static void DropOn(string type, Component target) {
		// The drop point is the character's world position converted to screen space by the main
		// camera.
		DragItem(Collect(type), Camera.main.WorldToScreenPoint(target.transform.position));
	}

	/// <summary>Selects the item with a tap, then taps the character.</summary>
	static void GiveByTap(string type, string npc) {
		// Collected as selectable so that the tap on the item's name selects it before the
		// character is tapped.
		Collect(type, true);
		Tap(type);
		Tap(npc);
		// Gives the character's reaction a second of frames before the asserts run.
		Wait(1f);
	}

	[Fact]
	public void NpcTalksAndHintsWhenItsItemIsHeld() { // J62
		Character npc = null;
		Play<Level>(11, l => {
			npc = Npc<Character>(l, "npc");
			npc.componentId = "fisherman";
			npc.itemToGive = "Key01";
		});
		// Gathers every system event type raised from here on, so the closing of the dialog can be
		// checked.
		var system = new List<EventManager.SystemEventType>();
		EventManager.OnSystemEvent += (t, d) => system.Add(t);
		Tap("npc");
		Wait(1f);
		// A tap without the wanted item shows the character's line in the text box.
		Assert.Equal("I could really use something to drink.", LevelUI.instance.textBox.textfield.text);
		Assert.NotNull(Host.FindActive("messageBox"));
		// No hint while the player lacks Key01.
		Assert.False(npc.hintEnabled);
		Assert.Equal(new[] { BaseComponent.ComponentEventType.Action }, ear.heard);
		// Tapping the message box tapper closes the dialog, which the later DialogHidden assert
		// confirms.
		Tap("messageBoxTapper");
		Wait(1f);
		Assert.Contains(EventManager.SystemEventType.DialogHidden, system);
		// Once Key01 is held, a plain tap turns the hint on. gotItem stays false because nothing
		// was handed over.
		Collect("Key01");
		Tap("npc");
		Assert.True(npc.hintEnabled);
		Assert.False(npc.gotItem);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void FishermanTradesTheKey() { // J63
		Fisherman man = null;
		Play<Level>(11, l => {
			man = Npc<Fisherman>(l, "fisherman");
			man.itemToGive = "Coconut01";
			man.animator = man.gameObject.AddComponent<Animator>();
			// The key prize is hidden until the trade. The asserts expect it active, the animator
			// flag set and state 2.
			man.key = Prize<Touchable>(l, "key");
		});
		GiveByTap("Coconut01", "fisherman");
		Assert.True(man.animator.GetBool("interacting"));
		Assert.True(man.key.gameObject.activeSelf);
		Assert.Equal(2, man.state);
		// Handing over the coconut raises Give, then Action.
		Assert.Equal(new[] { BaseComponent.ComponentEventType.Give, BaseComponent.ComponentEventType.Action }, ear.heard);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void BoyTakesTheTelescope() { // J64
		Boy boy = null;
		Level2 level = Play<Level2>(2, l => {
			// Chapter 1 puts level 1 in its solved state when level 2 starts.
			Level1 first = l.transform.parent.GetComponentInChildren<Level1>();
			// Level 1's fields are filled with an empty bars array and two named stones.
			first.bars = new GameObject[0];
			first.bigStone = Go("bigStone", first);
			first.smallStone = Go("smallStone", first);
			l.interactables = new Interactable[10];
			l.levelOneShadowHider = Go("shadowHider", l);
			l.helmetReactor = Make<BaseComponent>("helmetReactor", l);
			l.tableLock = Make<BaseComponent>("tableLock", l);
			// Both flags start off so the asserts show the boy's hand-over turned them on.
			l.tableLock.hintEnabled = false;
			l.lockViewPuzzle = Make<Puzzle>("lockView", l);
			l.lockViewPuzzle.canSkip = false;
			boy = Npc<Boy>(l, "boy", "Telescope02");
			// The level replaces the ear as the only listener, so the level receives the boy's
			// events.
			boy.listeners = new[] { l.gameObject };
			boy.transform.localPosition = new Vector3(3, 0, 0);
		});
		DropOn("Telescope02", boy);
		Assert.Equal(1, boy.state);
		Assert.True(level.tableLock.hintEnabled);
		Assert.True(level.lockViewPuzzle.canSkip);
		// The telescope leaves the inventory once the boy takes it.
		Assert.Null(Inventory.instance.GetItemOfType("Telescope02"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void UmbrellaGirlGivesTheHairStick() { // J65
		UmbrellaGirl girl = null;
		Play<Level>(11, l => {
			girl = Npc<UmbrellaGirl>(l, "umbrellaGirl", "Umbrella04");
			girl.umbrella = Go("umbrella", girl, false);
			girl.hairStick = Prize<Touchable>(l, "hairStick");
		});
		DropOn("Umbrella04", girl);
		Assert.Equal(1, girl.state);
		// The umbrella ends at this fixed local position under the girl.
		Assert.Equal(new Vector3(14.63019f, 93.65234f, -19.07175f), girl.umbrella.transform.localPosition);
		Assert.True(girl.hairStick.gameObject.activeSelf && girl.hairStick.isEnabled);
		// The girl herself is disabled after the trade.
		Assert.False(girl.isEnabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void DogTakesTheCloth() { // J66
		Dog dog = null;
		Play<Level>(11, l => {
			dog = Npc<Dog>(l, "dog");
			dog.itemToGive = "Cloth06";
		});
		GiveByTap("Cloth06", "dog");
		Assert.Equal(1, dog.state);
		Assert.False(dog.collider.enabled);
		// The dog raises only Give, with no Action after it.
		Assert.Equal(new[] { BaseComponent.ComponentEventType.Give }, ear.heard);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void PhoneGirlHintsOnlyWithTheItem() { // J67
		PhoneGirl girl = null;
		Play<Level>(11, l => {
			girl = Npc<PhoneGirl>(l, "phoneGirl");
			girl.itemToGive = "PhoneBlue10";
		});
		Tap("phoneGirl");
		// The first tap comes before the phone is collected, so no hint is shown. The second tap,
		// with the phone held, turns the hint on. Each tap raises one Action.
		Assert.False(girl.hintEnabled);
		Collect("PhoneBlue10");
		Tap("phoneGirl");
		Assert.True(girl.hintEnabled);
		Assert.Equal(new[] { BaseComponent.ComponentEventType.Action, BaseComponent.ComponentEventType.Action }, ear.heard);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void PoolMonkTakesTheRobe() { // J68
		PoolMonk monk = null;
		Play<Level>(11, l => {
			monk = Npc<PoolMonk>(l, "poolMonk", "MonkRobe07");
			monk.robe = Go("robe", monk, false);
			monk.blueCrystal = Prize<Touchable>(l, "blueCrystal");
		});
		DropOn("MonkRobe07", monk);
		Assert.Equal(2, monk.state);
		Assert.True(monk.robe.activeSelf);
		// The robe is placed at the monk's own world position.
		Assert.Equal(monk.transform.position, monk.robe.transform.position);
		Assert.True(monk.blueCrystal.gameObject.activeSelf);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void MonkWakesWhenItsStateRises() { // J69
		MonkCharacter monk = null;
		Animator anim = null;
		Play<Level>(11, l => {
			monk = Npc<MonkCharacter>(l, "monk");
			// The monk is deactivated while the private animator field is wired in, then
			// reactivated, so the activation step runs with the animator in place.
			monk.gameObject.SetActive(false);
			monk.animOffset = 0.3f;
			anim = monk.gameObject.AddComponent<Animator>();
			// _anim is private, so reflection sets it to the added Animator.
			typeof(MonkCharacter).GetField("_anim", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(monk, anim);
			monk.gameObject.SetActive(true);
		});
		Assert.Equal(0.3f, anim.GetFloat("animOffset"));
		Assert.False(anim.GetBool("isAwake"));
		monk.SetState(1);
		// Toggling the object again re-runs the activation step, which now reports state 1 as
		// isAwake.
		monk.gameObject.SetActive(false);
		monk.gameObject.SetActive(true);
		Assert.True(anim.GetBool("isAwake"));
		Tap("monk");
		Assert.Equal(new[] { BaseComponent.ComponentEventType.Action }, ear.heard);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void OldMonkTakesTheTea() { // J70
		OldMonk monk = null;
		Touchable hint = null;
		Play<Level>(11, l => {
			monk = Npc<OldMonk>(l, "oldMonk", "CupTea08");
			// Starts at state 1; taking the tea moves it to 2.
			monk.state = 1;
			hint = Prize<Touchable>(l, "hint");
			monk.hint = hint.GetComponent<Floatable>();
		});
		DropOn("CupTea08", monk);
		Assert.Equal(2, monk.state);
		Assert.True(hint.gameObject.activeSelf && hint.isEnabled);
		Assert.False(monk.isEnabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void BarmanTakesTheAutograph() { // J71
		Barman barman = null;
		// itemToGive is left empty here, yet the asserts expect the autograph to be taken and
		// state 2 reached.
		Play<Level>(11, l => barman = Npc<Barman>(l, "barman"));
		GiveByTap("Autograph10", "barman");
		Assert.Equal(2, barman.state);
		Assert.True(barman.gotItem);
		Assert.Equal(new[] { BaseComponent.ComponentEventType.Give, BaseComponent.ComponentEventType.Action }, ear.heard);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void DjTurnsToTheMixer() { // J72
		Dj dj = null;
		Play<Level>(11, l => {
			dj = Npc<Dj>(l, "dj");
			dj.gameObject.AddComponent<Animator>().SetBool("play", true);
			dj.mixerTouch = Prize<Touchable>(l, "mixerTouch");
			dj.leftScratcher = Prize<Touchable>(l, "leftScratcher");
			dj.rightScratcher = Prize<Touchable>(l, "rightScratcher");
			// All three hints start off so the asserts show the tap turned them on.
			dj.leftScratcher.hintEnabled = dj.rightScratcher.hintEnabled = dj.mixerTouch.hintEnabled = false;
		});
		Tap("dj");
		Wait(0.5f);
		Assert.False(dj.GetComponent<Animator>().GetBool("play"));
		Assert.True(dj.mixerTouch.isEnabled);
		Assert.True(dj.mixerTouch.hintEnabled && dj.leftScratcher.hintEnabled && dj.rightScratcher.hintEnabled);
		// After the tap the dj faces 270 degrees about y, checked to one decimal place.
		Assert.Equal(270f, dj.transform.localEulerAngles.y, 1);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void DressGirlTakesThePinkPhone() { // J73
		DressGirl girl = null;
		Touchable vinyl = null;
		Play<Level>(11, l => {
			girl = Npc<DressGirl>(l, "dressGirl", "PhonePink10");
			vinyl = Prize<Touchable>(l, "vinyl");
			// The vinyl is active but disabled. The assert then checks that taking the phone
			// enables it.
			vinyl.gameObject.SetActive(true);
			girl.vinyl = vinyl.GetComponent<Floatable>();
		});
		DropOn("PhonePink10", girl);
		Assert.Equal(2, girl.state);
		Assert.True(vinyl.isEnabled);
		Assert.False(girl.isEnabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void FatmanTakesTheNachos() { // J74
		Fatman man = null;
		Play<Level>(11, l => {
			man = Npc<Fatman>(l, "fatMan", "NachosCup10");
			man.cupsTouch = Prize<Touchable>(l, "cups");
			man.nachosUsed = Go("nachosUsed", man, false);
		});
		DropOn("NachosCup10", man);
		Assert.Equal("Nachos! Let me eat these first.", LevelUI.instance.textBox.textfield.text);
		Assert.Equal(1, man.state);
		Assert.True(man.cupsTouch.isEnabled);
		// nachosUsed ends at this local height, checked to three decimal places.
		Assert.Equal(0.991338f, man.nachosUsed.transform.localPosition.y, 3);
		Assert.False(man.isEnabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void Girl01TradesTheBunnyForTheKey() { // J75
		Girl01 girl = null;
		Touchable key = null;
		Play<Level>(11, l => {
			girl = Npc<Girl01>(l, "girl01", "Bunny11");
			key = Prize<Touchable>(l, "key");
			key.gameObject.SetActive(true);
			girl.key = key.GetComponent<Floatable>();
		});
		DropOn("Bunny11", girl);
		Assert.Equal(2, girl.state);
		Assert.Equal(new[] { BaseComponent.ComponentEventType.Give }, ear.heard);
		Assert.False(girl.isEnabled);
		Assert.True(key.isEnabled);
		Assert.Null(Inventory.instance.GetItemOfType("Bunny11"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void Girl03TakesTheDiaryThenTheHint() { // J76
		Girl03 girl = null;
		Touchable hint = null;
		Play<Level>(11, l => {
			girl = Npc<Girl03>(l, "girl03", "Diary11");
			hint = Prize<Touchable>(l, "hint");
			hint.gameObject.SetActive(true);
			girl.hint = hint.GetComponent<Floatable>();
		});
		DropOn("Diary11", girl);
		Assert.Equal(2, girl.state);
		// After the diary the girl asks for Hint11, so a second hand-over moves her from state 2
		// to 3.
		Assert.Equal("Hint11", girl.itemToGive);
		DropOn("Hint11", girl);
		Assert.Equal(3, girl.state);
		Assert.True(hint.isEnabled);
		Assert.False(girl.isEnabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void WrongItemIsNotTaken() { // J59 J62 rule
		Girl01 girl = null;
		Play<Level>(11, l => {
			girl = Npc<Girl01>(l, "girl01", "Bunny11");
			girl.key = Prize<Touchable>(l, "key").GetComponent<Floatable>();
		});
		// Key01 is dropped on a girl who wants Bunny11. The key must stay in the inventory with
		// quantity 1.
		DropOn("Key01", girl);
		Assert.Equal(1, Inventory.instance.GetItemOfType("Key01").quantity);
		GiveByTap("Diary11", "girl01");
		// The wrong item tapped onto the girl stays selected instead of being taken.
		Assert.Equal("Diary11", Inventory.instance.GetSelectedItemType());
		Assert.Equal(0, girl.state);
		Assert.False(girl.gotItem);
		// Neither wrong item raised a Give event, and state stays 0.
		Assert.DoesNotContain(BaseComponent.ComponentEventType.Give, ear.heard);
		Assert.Empty(Host.errors);
	}
}
