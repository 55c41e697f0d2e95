/*
 * Stands in for the EventTrigger the scene puts on an inventory item: pointer down and up on the
 * item reach InventoryItem.OnPointerDown and OnPointerUp (Host.Tap sends them as OnMouseDown/Up).
 */
using UnityEngine;

public class ItemPointer : MonoBehaviour {
	void OnMouseDown() {
		GetComponent<InventoryItem>().OnPointerDown();
	}

	void OnMouseUp() {
		GetComponent<InventoryItem>().OnPointerUp();
	}
}
