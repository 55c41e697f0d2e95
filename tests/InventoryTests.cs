/*
 * Tests the inventory: collecting items into slots, selecting, dragging onto nothing, another
 * item, a target or a character, removing items and highlighting them for a hint. Each test enters
 * level 11 through Play, optionally adding components to the level's scene first, then collects
 * items with Collect, which calls CollectItem and waits for each fly-in to end. Events is called
 * after that setup, so its list holds only the events caused by the actions that follow. Slot
 * positions count from 0, and -1 means no slot holds the type; GetSelectedItemType answers "none"
 * when nothing is selected.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class InventoryTests : GameTest {
	static List<EventManager.InventoryEventType> Events() {
		var seen = new List<EventManager.InventoryEventType>();
		// Only the event type is kept; the item argument is dropped, so tests compare sequences of
		// types.
		EventManager.OnInventoryEvent += (t, i) => seen.Add(t);
		return seen;
	}

	static InventoryItem Collect(string type, int times = 1) {
		for (int i = 0; i < times; i++) {
			// Each item starts its flight from screen point (500, 500); the 1.2 s wait covers the
			// fly-in, and CollectAnItem shows quantity rises only after it.
			Inventory.instance.CollectItem(type, new Vector3(500, 500, 0));
			Wait(1.2f);
		}
		return Inventory.instance.GetItemOfType(type);
	}

	/// <summary>
	/// Screen point of a scene part, used as the drop point when dragging an item onto it.
	/// </summary>
	static Vector3 Screen(Component c) => Camera.main.WorldToScreenPoint(c.transform.position);

	static T Part<T>(Level l, string name, float x) where T : Component {
		T part = Make<T>(name, l);
		part.transform.localPosition = new Vector3(x, 0, 0);
		return part;
	}

	/// <summary>The level's only component: a door that takes Key01.</summary>
	static Touchable Door(Level l) {
		Touchable door = Part<Touchable>(l, "door", 2);
		door.touchableType = Touchable.TouchableType.UseTarget;
		door.itemId = "Key01";
		l.components = new BaseComponent[] { door };
		return door;
	}

	[Fact]
	public void CollectAnItem() { // J53
		Play<Level>(11, l => {
			Touchable shell = Part<Touchable>(l, "shell", 0);
			shell.touchableType = Touchable.TouchableType.Pickable;
			shell.itemId = "Bunny11";
			l.components = new BaseComponent[] { shell };
		});
		var seen = Events();
		Tap("shell");
		// Right after the tap the item is in flight: its drag image shows, its slot image is
		// hidden, and the shell has left the scene.
		InventoryItem item = Inventory.instance.GetItemOfType("Bunny11");
		Assert.Equal(new[] { EventManager.InventoryEventType.Collect }, seen);
		Assert.True(item.dragImage.gameObject.activeSelf);
		Assert.False(item.image.gameObject.activeSelf);
		Assert.Null(Host.FindActive("shell"));
		// Once the fly-in ends, quantity is 1, the slot image is back, the drag image is reset to
		// its slot, and CollectComplete follows the earlier Collect.
		Wait(1.2f);
		Assert.Equal(1, item.quantity);
		Assert.True(item.image.gameObject.activeSelf);
		Assert.Equal(Vector3.zero, item.dragImage.transform.localPosition);
		Assert.Contains(EventManager.InventoryEventType.CollectComplete, seen);
		Assert.Contains(Analytics.events, e => e.name == "CollectItem_Bunny11");
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void SlotShowsLabelAndCountAndFollowsItsItem() { // J54
		Play<Level>(11);
		// Three collections of one type share a single slot that shows "3x"; the slot stays Open
		// right after, and reads Full once 2.5 s more have passed.
		InventoryItem bunny = Collect("Bunny11", 3);
		Slot slot = bunny.slot;
		Assert.Equal("Bunny", slot.text.text);
		Assert.Equal("3x", slot.quantity.text);
		Assert.Equal(Slot.SlotState.Open, slot.state);
		Wait(2.5f);
		Assert.Equal(Slot.SlotState.Full, slot.state);
		Vector3 first = slot.transform.localPosition;
		// A new type takes the next slot, position 1.
		InventoryItem key = Collect("Key01");
		Assert.Equal(1, Inventory.instance.GetSlotPositionOfType("Key01"));
		// Two removals bring the count from 3 to 1, and at one the count text is emptied rather
		// than showing "1x".
		Inventory.instance.RemoveItemOfType("Bunny11");
		Inventory.instance.RemoveItemOfType("Bunny11");
		Assert.Equal(string.Empty, slot.quantity.text);
		// The third removal frees slot 0: Key01 moves from position 1 to 0, its slot takes the
		// first slot's old place, and the item follows its slot.
		Inventory.instance.RemoveItemOfType("Bunny11");
		Wait(0.5f);
		Assert.Equal(0, Inventory.instance.GetSlotPositionOfType("Key01"));
		Assert.Equal(first, key.slot.transform.localPosition);
		Assert.Equal(key.slot.transform.localPosition, key.transform.localPosition);
		Assert.Equal(Slot.SlotState.Empty, slot.state);
	}

	[Fact]
	public void SelectAndDeselectAnItem() { // J55
		View popup = null;
		Level level = Play<Level>(11, l => {
			popup = Make<View>("diaryView", l);
			// The popup view is tied to Diary11, so selecting the diary opens view 0 and
			// deselecting closes it.
			popup.isPopup = true;
			popup.inventoryItemId = "Diary11";
			popup.camera = Make<Camera>("diaryPose", popup);
			popup.camera.enabled = false;
			l.views = new View[] { popup };
		});
		InventoryItem diary = Collect("Diary11");
		var views = new List<(EventManager.LevelEventType, object)>();
		EventManager.OnLevelEvent += (t, l, d) => views.Add((t, d));
		// The item in the bar is found by its type name; the first tap selects it and opens its
		// view, the second deselects it and closes the view.
		Tap("Diary11");
		Wait(1.5f);
		Assert.Equal("Diary11", Inventory.instance.GetSelectedItemType());
		Assert.Equal(Slot.SlotState.Selected, diary.slot.state);
		Assert.Contains((EventManager.LevelEventType.OpenViewComplete, (object)0), views);
		Tap("Diary11");
		Wait(1.5f);
		Assert.Equal("none", Inventory.instance.GetSelectedItemType());
		Assert.Equal(Slot.SlotState.Full, diary.slot.state);
		Assert.Contains((EventManager.LevelEventType.CloseView, (object)0), views);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void DragAnItemAndDropItNowhere() { // J56
		Play<Level>(11);
		InventoryItem key = Collect("Key01");
		var seen = Events();
		// A drop at (900, 900) hits nothing: Select then Drop are sent, the item stays with
		// quantity 1, and its image is fully opaque again.
		DragItem(key, new Vector3(900, 900, 0));
		Assert.Equal(new[] { EventManager.InventoryEventType.Select, EventManager.InventoryEventType.Drop }, seen);
		Assert.Equal(1, key.quantity);
		Assert.False(key.dragImage.gameObject.activeSelf);
		Assert.Equal(Vector3.zero, key.dragImage.transform.localPosition);
		Assert.Equal(1f, key.image.color.a);
		Assert.Equal("none", Inventory.instance.GetSelectedItemType());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void CombineTwoItems() { // J57
		Play<Level>(11);
		InventoryItem engine = Collect("Engine03");
		InventoryItem propeller = Collect("Propeller03");
		var seen = Events();
		// Dropping the engine on the propeller's image combines them: both types leave the
		// inventory and PropellerEngine03 takes slot 0 with quantity 1.
		DragItem(engine, propeller.image.transform.position);
		Wait(1.2f);
		Assert.Null(Inventory.instance.GetItemOfType("Engine03"));
		Assert.Null(Inventory.instance.GetItemOfType("Propeller03"));
		Assert.Equal(0, Inventory.instance.GetSlotPositionOfType("PropellerEngine03"));
		Assert.Equal(1, Inventory.instance.GetItemOfType("PropellerEngine03").quantity);
		Assert.Contains(EventManager.InventoryEventType.Combine, seen);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void UseAnItemOnATarget() { // J58
		Touchable door = null;
		Play<Level>(11, l => door = Door(l));
		// Two keys are collected so one is left after the door takes one: 2 - 1 = 1.
		Collect("Key01", 2);
		DragItem(Inventory.instance.GetItemOfType("Key01"), Screen(door));
		Assert.Equal("Key01", door.itemUsed);
		Assert.Null(Host.FindActive("door"));
		Assert.Equal(1, Inventory.instance.GetItemOfType("Key01").quantity);
		Assert.Contains(Analytics.events, e => e.name == "UseItem_Key01");
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void GiveAnItemToACharacter() { // J59
		Dog dog = null;
		Play<Level>(11, l => {
			dog = Part<Dog>(l, "dog", 2);
			dog.itemToGive = "Cloth06";
			l.components = new BaseComponent[] { dog };
		});
		// Giving the cloth to the dog sets gotItem and state 1 and frees its slot, so its position
		// is -1.
		DragItem(Collect("Cloth06"), Screen(dog));
		Assert.True(dog.gotItem);
		Assert.Equal(1, dog.state);
		Assert.Equal(-1, Inventory.instance.GetSlotPositionOfType("Cloth06"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void RemoveUsedUpItems() { // J60
		Play<Level>(11, l => {
			VaseView vases = Make<VaseView>("vaseView", l);
			vases.photo = Part<BaseComponent>(l, "photo", -3);
			vases.wrench = Part<BaseComponent>(l, "wrench", -3);
			Touchable vase1 = Part<Touchable>(l, "vase001", 1), vase2 = Part<Touchable>(l, "vase002", 3);
			vase1.touchableType = vase2.touchableType = Touchable.TouchableType.Normal;
			// Both vases report to the vase view through their listeners; the hammer is still in
			// slot 0 after the first tap and gone after the second, leaving the bunny in slot 0.
			vase1.listeners = vase2.listeners = new[] { vases.gameObject };
			l.views = new View[] { vases };
			l.components = new BaseComponent[] { vase1, vase2 };
		});
		Collect("Hammer03");
		Collect("Bunny11");
		Tap("vase001");
		Assert.Equal(0, Inventory.instance.GetSlotPositionOfType("Hammer03"));
		Tap("vase002");
		Wait(0.5f);
		Assert.Null(Inventory.instance.GetItemOfType("Hammer03"));
		Assert.Equal(0, Inventory.instance.GetSlotPositionOfType("Bunny11"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void HighlightItemsForAHint() { // J61
		Play<Level>(11);
		InventoryItem engine = Collect("Engine03");
		InventoryItem propeller = Collect("Propeller03");
		// The 2.5 s wait lets the slots reach Full before the hint is asked for.
		Wait(2.5f);
		Tap("helpButton");
		Wait(1f);
		Tap("showHintButton");
		Wait(0.5f);
		// The hint marks both items of the combination active and scales their images; dragging
		// one clears its mark and puts its scale back to one.
		Assert.True(engine.active && propeller.active);
		Assert.NotEqual(Vector3.one, engine.image.transform.localScale);
		DragItem(engine, new Vector3(900, 900, 0));
		Assert.False(engine.active);
		Assert.Equal(Vector3.one, engine.image.transform.localScale);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void HintSlidesTheItemCopyToItsTarget() { // J61
		Touchable door = null;
		Play<Level>(11, l => door = Door(l));
		InventoryItem key = Collect("Key01");
		Wait(2.5f);
		Tap("helpButton");
		Wait(1f);
		Tap("showHintButton");
		// The hint's copy of the item is the drag image, sliding toward the door's canvas
		// position; after 0.5 s it has covered more than half the starting distance.
		Vector3 target = Utils.WorldToCanvasPosition(door.transform.position);
		float start = Vector3.Distance(key.dragImage.transform.position, target);
		Wait(0.5f);
		Assert.True(key.dragImage.gameObject.activeSelf);
		Assert.True(Vector3.Distance(key.dragImage.transform.position, target) < start / 2);
		// DeactivateHint hides the copy and clears the item's mark, and the copy stays where it
		// was stopped.
		Level.instance.DeactivateHint();
		Vector3 stopped = key.dragImage.transform.position;
		Wait(0.5f);
		Assert.False(key.dragImage.gameObject.activeSelf || key.active);
		Assert.Equal(stopped, key.dragImage.transform.position);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void InventoryAnswersNothingForAMissingItem() { // J53 J58 rules
		Play<Level>(11);
		Assert.Equal("none", Inventory.instance.GetSelectedItemType());
		Assert.Equal(-1, Inventory.instance.GetSlotPositionOfType("Key01"));
		Assert.Null(Inventory.instance.GetItemOfType("Key01"));
		// ActivateItem with null or an empty type, and removing a type not held, must log no
		// error.
		Inventory.instance.ActivateItem(null, true);
		Inventory.instance.ActivateItem("", true);
		Inventory.instance.RemoveItemOfType("Key01");
		// Collecting an item does not select it.
		Collect("Key01");
		Assert.Equal("none", Inventory.instance.GetSelectedItemType());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void LastUnitFreesItsSlot() { // J60 rule
		Play<Level>(11);
		Collect("Key01", 2);
		Collect("Bunny11");
		// Removing one of two keys keeps their slot at position 0.
		Inventory.instance.RemoveItemOfType("Key01");
		Assert.Equal(0, Inventory.instance.GetSlotPositionOfType("Key01"));
		// The second removal frees the slot, so Bunny11 moves from 1 to 0.
		Inventory.instance.RemoveItemOfType("Key01");
		Wait(0.5f);
		Assert.Equal(-1, Inventory.instance.GetSlotPositionOfType("Key01"));
		Assert.Equal(0, Inventory.instance.GetSlotPositionOfType("Bunny11"));
		// New types go after the held ones: Diary11 at 1, and Key01 collected again at 2 rather
		// than its old place.
		Collect("Diary11");
		Assert.Equal(1, Inventory.instance.GetSlotPositionOfType("Diary11"));
		Collect("Key01");
		Assert.Equal(2, Inventory.instance.GetSlotPositionOfType("Key01"));
		Assert.Empty(Host.errors);
	}
}
