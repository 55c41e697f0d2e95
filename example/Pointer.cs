/*
 * Stands in for the EventTrigger the scene puts on a floor or an inventory item: pointer down and
 * up on the object (Host.Tap sends them as OnMouseDown/Up) invoke down and up with the object, so
 * listeners wired on a prefab reach each copy of it.
 */
using UnityEngine;
using UnityEngine.Events;

public class Pointer : MonoBehaviour {
	public UnityEvent<GameObject> down = new UnityEvent<GameObject>(), up = new UnityEvent<GameObject>();

	void OnMouseDown() {
		down.Invoke(gameObject);
	}

	void OnMouseUp() {
		up.Invoke(gameObject);
	}
}
