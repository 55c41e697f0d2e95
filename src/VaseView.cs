/*
 * Each vase's Action event reveals the item hidden in it, and the second break removes the hammer
 * from the inventory.
 */
using UnityEngine;
using System;

public class VaseView : View
{
	public BaseComponent wrench;
	public BaseComponent photo;

	int brokenVases;

	public override void ReceiveComponentEvent (BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		base.ReceiveComponentEvent (component, evt, value);

		if (component.componentId == "vase001" && evt == BaseComponent.ComponentEventType.Action) {
			BrakeVase (photo);
		}

		if (component.componentId == "vase002" && evt == BaseComponent.ComponentEventType.Action) {
			BrakeVase (wrench);
		}
	}

	void BrakeVase (BaseComponent item)
	{
		item.Enable (true, true);
		brokenVases++;

		// The counter rises with each Action event, so the removal happens exactly when it reaches
		// 2.
		if (brokenVases == 2) {
			Inventory.instance.RemoveItemOfType ("Hammer03");
		}
	}
}
