/*
 * Enables the old monk character when a component with the id objHint raises an event, whatever
 * its type.
 */
using UnityEngine;

public class OldMonkView : View
{
	public Character oldMonk;

	static string HINT_ITEM = "objHint";

	public override void ReceiveComponentEvent (BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		base.ReceiveComponentEvent (component, evt, value); 

		if (component.componentId == HINT_ITEM)
			oldMonk.Enable(true, true);
	}
}
