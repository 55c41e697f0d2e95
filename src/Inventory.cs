/*
 * The in-level inventory on the UI. It holds the collected items, one InventoryItem per type with a
 * quantity, each in a Slot. The slots are placed by the scene; their starting places are the places
 * in order, and when an item leaves, the slots after it slide up one place and the freed slot goes
 * last. Items come from itemPrefab. The inventory keeps the current item (selected by a tap or
 * being dragged), combines two items by the combinations list, and fires the Collect,
 * CollectComplete and Combine events.
 */
using System.Collections.Generic;
using UnityEngine;

public class Inventory : MonoBehaviour {

	public static Inventory instance;

	public GameObject itemPrefab;
	public Slot[] slots;
	public ItemCombination[] combinations;
	/// <summary>
	/// A drag point this close to an item's image counts as over that item.
	/// </summary>
	public float itemRadius = 60;

	public InventoryItem selectedItem;

	List<InventoryItem> items = new List<InventoryItem>();
	/// <summary>
	/// The slots by their current position; the first items.Count of them hold the items.
	/// </summary>
	List<Slot> order = new List<Slot>();
	Vector3[] places;

	public void Init() {
		instance = this;
		places = new Vector3[slots.Length];
		for (int i = 0; i < slots.Length; i++) {
			places[i] = slots[i].transform.localPosition;
			slots[i].id = i;
			slots[i].Init();
		}
		Clear();
		EventManager.OnInventoryEvent += HandleInventoryEvent;
	}

	/// <summary>
	/// Empties the inventory for a level start and puts every slot back in its own place.
	/// </summary>
	public void Clear() {
		foreach (InventoryItem item in items) {
			Destroy(item.gameObject);
		}
		items.Clear();
		selectedItem = null;
		order.Clear();
		for (int i = 0; i < slots.Length; i++) {
			LeanTween.cancel(slots[i].gameObject);
			slots[i].transform.localPosition = places[i];
			slots[i].SetPosition(i);
			slots[i].SetState(Slot.SlotState.Empty);
			order.Add(slots[i]);
		}
	}

	/// <summary>
	/// Adds one unit of the type; its copy flies from position (canvas) to the slot. A new type takes
	/// the first free slot. Items that have a popup view in the level are selected by a tap instead
	/// of dragged, as is any item collected with selectable. With instant the copy starts at the slot
	/// itself instead of flying in.
	/// </summary>
	public void CollectItem(string type, Vector3 position = default(Vector3), bool selectable = false, bool instant = false) {
		InventoryItem item = GetItemOfType(type);
		if (item == null) {
			Slot slot = order[items.Count];
			item = Instantiate(itemPrefab, slot.transform.parent).GetComponent<InventoryItem>();
			item.gameObject.name = type;
			item.SetData(this, type, slot, selectable || HasPopupView(type));
			item.SetPostion(slot.transform.localPosition);
			slot.SetItem(item);
			items.Add(item);
		}
		item.Collect(instant ? item.transform.position : position);
		AnalyticsManager.TrackCustomEvent(AnalyticsManager.COLLECT_ITEM + type);
		EventManager.FireInventoryEvent(EventManager.InventoryEventType.Collect, item);
	}

	bool HasPopupView(string type) {
		foreach (View view in Level.instance.views) {
			if (view != null && view.isPopup && view.inventoryItemId == type) {
				return true;
			}
		}
		return false;
	}

	public void CollectionComplete(InventoryItem item) {
		EventManager.FireInventoryEvent(EventManager.InventoryEventType.CollectComplete, item);
	}

	/// <summary>
	/// Takes one unit away; the last unit takes the item and its place with it.
	/// </summary>
	public void RemoveItemOfType(string type) {
		InventoryItem item = GetItemOfType(type);
		if (item == null) {
			return;
		}
		if (item.quantity > 1) {
			item.ReduceAmount();
			return;
		}
		items.Remove(item);
		if (selectedItem == item) {
			selectedItem = null;
		}
		// Stops a hint pulse, which would otherwise keep setting the freed slot's state.
		LeanTween.cancel(item.image.gameObject);
		item.StopUseIndicator();
		item.slot.SetState(Slot.SlotState.Empty);
		order.Remove(item.slot);
		order.Add(item.slot);
		Destroy(item.gameObject);
		for (int i = 0; i < order.Count; i++) {
			if (order[i].position != i) {
				order[i].SetPosition(i);
				order[i].SlideToPosition(places[i]);
			}
		}
	}

	public InventoryItem GetItemOfType(string type) {
		return items.Find(item => item.type == type);
	}

	public int GetSlotPositionOfType(string type) {
		InventoryItem item = GetItemOfType(type);
		return item == null ? -1 : item.slot.position;
	}

	/// <summary>
	/// A tap-selected item counts until it is deselected, also when that happened without an event
	/// (leaving its popup view); a dragged item counts until it is dropped.
	/// </summary>
	public string GetSelectedItemType() {
		if (selectedItem == null || (selectedItem.selectable && !selectedItem.selected)) {
			return "none";
		}
		return selectedItem.type;
	}

	public void DeselectItem() {
		if (selectedItem != null && selectedItem.selected) {
			selectedItem.DeSelect();
		}
		selectedItem = null;
	}

	/// <summary>
	/// Starts or stops the hint pulse of the type's item, and its copy's slide toward the active hint's
	/// target when the hint has a component with a location; a missing type or item does nothing.
	/// </summary>
	public void ActivateItem(string type, bool flag) {
		InventoryItem item = GetItemOfType(type);
		if (item == null) {
			return;
		}
		if (flag) {
			item.Activate();
			Transform target = Level.instance.hint.component == null ? null : Level.instance.GetHintLocation(Level.instance.hint);
			if (target != null) {
				item.StartUseIndicator(Utils.WorldToCanvasPosition(target.position));
			}
		} else {
			item.StopUseIndicator();
			if (item.active) {
				item.Deactivate();
				item.slot.SetState(item.selected ? Slot.SlotState.Selected : Slot.SlotState.Full);
			}
		}
	}

	public InventoryItem GetItemUnderPosition(Vector2 position) {
		InventoryItem nearest = null;
		float nearestDistance = itemRadius;
		foreach (InventoryItem item in items) {
			float distance = Vector2.Distance(item.image.transform.position, position);
			if (distance < nearestDistance) {
				nearest = item;
				nearestDistance = distance;
			}
		}
		return nearest;
	}

	/// <summary>
	/// Takes one of each item away and collects the result, which starts where the two met. Returns
	/// false when there is no target or the two don't combine.
	/// </summary>
	public bool CombineItems(InventoryItem dragged, InventoryItem target) {
		if (target == null) {
			return false;
		}
		ItemCombination combination = System.Array.Find(combinations, c => c.Matches(dragged.type, target.type));
		if (combination == null) {
			return false;
		}
		Vector3 position = target.transform.position;
		RemoveItemOfType(dragged.type);
		RemoveItemOfType(target.type);
		CollectItem(combination.resultItemId, position);
		AnalyticsManager.TrackCustomEvent(AnalyticsManager.COMBINE_ITEMS + combination.resultItemId);
		EventManager.FireInventoryEvent(EventManager.InventoryEventType.Combine, GetItemOfType(combination.resultItemId));
		return true;
	}

	public List<ItemCombination> GetAvailableCombinations() {
		List<ItemCombination> available = new List<ItemCombination>();
		foreach (ItemCombination combination in combinations) {
			if (GetItemOfType(combination.itemId1) != null && GetItemOfType(combination.itemId2) != null) {
				available.Add(combination);
			}
		}
		return available;
	}

	/// <summary>
	/// Keeps selectedItem on the item selected last; selecting one item deselects any other.
	/// </summary>
	void HandleInventoryEvent(EventManager.InventoryEventType type, InventoryItem item) {
		if (type == EventManager.InventoryEventType.Select) {
			foreach (InventoryItem other in items.ToArray()) {
				if (other != item && other.selected) {
					other.DeSelect();
				}
			}
			selectedItem = item;
		} else if (type == EventManager.InventoryEventType.Deselect && item == selectedItem) {
			selectedItem = null;
		}
	}
}
