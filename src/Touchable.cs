/*
 * A tappable object whose type chooses the action: OpenView acts on mouse up and every other type
 * on mouse down. Both paths ignore input while the object is disabled, mid-gesture or over UI.
 * After the action, ActionComplete plays the sound, toggles the target object and script, disables
 * or destroys this object as configured and dispatches Action with itemUsed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Touchable : BaseComponent {
	
	public enum TouchableType { Removeable, Pickable, Collectable, UseTarget, Normal, OpenView, Moveable }

    [Space(10)]
    [Header("Touchable Settings")]
    [Space(10)]
    public string soundId = string.Empty;
	public string itemId = "Handle01";
	public string itemUsed = string.Empty;
	public TouchableType touchableType;
	public bool fade;
	public int viewId;
    public GameObject targetObject;
    public BaseComponent targetScript;
    public bool activateTargetObject = true;
    public bool enableTargetScript = true;
	public bool destroyAfterAction = true;
	public bool disableAfterAction = true;
	public bool removeUsedItem = true;

    internal override void Init()
    {
        base.Init();
    }

    void OnMouseUp()
	{
        if (!isEnabled || Gestures.inGesture || touchableType != TouchableType.OpenView || Level.instance.IsPointerOverUIObject())
        {
			return;
		}

        switch (touchableType) {
			case TouchableType.OpenView:
				Level.instance.OpenView(viewId);
				break;
		}
		ActionComplete ();
	}

	void OnMouseDown()
	{
        if (!isEnabled || Gestures.inGesture || touchableType == TouchableType.OpenView || Level.instance.IsPointerOverUIObject())
        {
            return;
		}

        switch (touchableType) {
		case TouchableType.Removeable:
            // Any exception here, such as from a missing Removable component, is ignored, and the
            // action still completes.
            try {
			    GetComponent<Removable> ().Remove();
            } catch (Exception) {

            }
			break;
		case TouchableType.Moveable:
            try {
                GetComponent<Removable> ().Move();
            } catch (Exception) {

            }
			break;
		case TouchableType.UseTarget:
			// Without the matching selected item the tap returns early, and nothing completes.
			if (Inventory.instance.GetSelectedItemType() == itemId) {
				if (removeUsedItem) {
					Inventory.instance.RemoveItemOfType (itemId);
				}
			} else {
				return;
			}
			break;
		case TouchableType.Pickable:
            // A child named HintLocation, when present, sets where the collected item starts on
            // the canvas; otherwise the object's own position is used.
            var point = gameObject.transform.Find("HintLocation");
            point = point == null ? gameObject.transform : point;
            var pos = Utils.WorldToCanvasPosition(point.position);
			Inventory.instance.CollectItem (itemId, pos);
			break;
		case TouchableType.Collectable:
            LevelUI.instance.CollectMemory (itemId, Utils.WorldToCanvasPosition(gameObject.transform.position));
			break;
		}
        ActionComplete();
	}

	private void ActionComplete() {
        if (string.IsNullOrEmpty(soundId) == false) {
            Sounds.instance.Play(soundId);
        }
        if(targetObject != null){
            targetObject.SetActive(activateTargetObject);
        }
        if (targetScript != null){
            targetScript.Enable(enableTargetScript);
        }
        if (disableAfterAction) {
            Enable (false);
        }
		if (destroyAfterAction) {
			// fade selects the tweened kill; Unity defers Destroy to the end of the frame, so the
			// dispatch below still runs.
			Kill (!fade);
		}
		DispatchEvent (ComponentEventType.Action, itemUsed);
	}

	// Event from Inventory to tell this item has been used onto this GameObject
	public void UseDroppedItem() {
		// Completes the action without the type or item checks done on mouse down.
		ActionComplete ();
	}

	private void UseItem() {
		// Empty
	}
}
