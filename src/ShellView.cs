/*
 * Shell view whose lid opens with the crowbar. While the view is open, it tracks inventory
 * selects: with the crowbar selected the lid is the touch target, and otherwise a tap target makes
 * the lid wiggle. Using the crowbar turns the lid 90°, and 0.3 s later the bolt and pearl are
 * revealed and the tap target is destroyed. Taking the pearl reveals the photo.
 */
using UnityEngine;
using System;

public class ShellView : View
{
	static string ITEM_CROWBAR = "Crowbar03";

	public Touchable shellTop;
	public Touchable shellTapReactTarget;
	public BaseComponent bolt;
	public BaseComponent pearl;
	public BaseComponent photo;
	public Jump pearlJump;

	private bool isShellBusy = false;

	internal override void Open ()
	{
		base.Open ();
		EventManager.OnInventoryEvent += ReceiveInventoryEvent;

		// A crowbar that is already selected when the view opens gets the same setup a select
		// event would give.
		if (Inventory.instance.GetSelectedItemType () == ITEM_CROWBAR) {
			shellTop.Enable (true, true);
			// Unity's object check is false once ShellOpened has destroyed the tap target, so
			// these calls are then skipped.
			if (shellTapReactTarget) {
				shellTapReactTarget.Enable (false, true);
			}
		}
	}

	internal override void Close ()
	{
		base.Close ();
		EventManager.OnInventoryEvent -= ReceiveInventoryEvent;
	}

	public void ReceiveInventoryEvent (EventManager.InventoryEventType evt, InventoryItem item)
	{
		if (evt == EventManager.InventoryEventType.Select && item.type == ITEM_CROWBAR) {
			shellTop.Enable (true, true);
			if (shellTapReactTarget) {
				shellTapReactTarget.Enable (false, true);
			}
		} else {
			shellTop.Enable (false, true);
			if (shellTapReactTarget) {
				shellTapReactTarget.Enable (true, true);
			}
		}
	}

	public override void ReceiveComponentEvent (BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		base.ReceiveComponentEvent (component, evt, value);

		Touchable touchable = component.GetComponent<Touchable> ();

		if (touchable != null && touchable.componentId == "shell" && touchable.touchableType == Touchable.TouchableType.UseTarget) {
			print ("Opening shell...");
			LeanTween.rotateAroundLocal (shellTop.gameObject, new Vector3 (0, 1, 0), 90, 2).setEaseOutBack ();
			Invoke ("ShellOpened", 0.3f);
		} else if (touchable != null && !isShellBusy && touchable.componentId == "shellTapReactTarget" && touchable.touchableType == Touchable.TouchableType.Normal) {
			print ("Reacting on tap...");
			ShellTapReact ();
		}

		if (component.componentId == "pearl") {
			if (evt == BaseComponent.ComponentEventType.Action) {
				PearlRemoved ();
			}
		}
	}

	void ShellTapReact ()
	{
		// The busy flag blocks new taps until the 5° out-and-back wiggle, 0.5 s each way, has
		// finished.
		isShellBusy = true;

		LeanTween.rotateAroundLocal (shellTop.gameObject, Vector3.up, 5, 0.5f);
		LeanTween.rotateAroundLocal (shellTop.gameObject, Vector3.up, -5, 0.5f).setEaseOutCubic ().setDelay (0.5f).setOnComplete (ResetIsShellBusy);
	}

	void ResetIsShellBusy ()
	{
		isShellBusy = false;
	}

	void PearlRemoved ()
	{
		photo.Enable (true, true);
		pearlJump.DoJump ();
	}

	void ShellOpened ()
	{
		bolt.Enable (true, true);
		pearl.Enable (true, true);
		Destroy (shellTapReactTarget.gameObject);
	}
}
