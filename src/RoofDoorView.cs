/*
 * Passes component events to View unchanged, adding no handling of its own.
 */
using UnityEngine;

public class RoofDoorView : View
{
	public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		base.ReceiveComponentEvent(component, evt, value);
	}
}
