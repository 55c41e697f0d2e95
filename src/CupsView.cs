/*
 * Enables the full cup once a component with the cupsTarget id raises an event, whatever its type.
 */
using UnityEngine;

public class CupsView : View
{
	static string CUPS_TARGET = "cupsTarget";

	public Touchable fullCup;

	public override void ReceiveComponentEvent (BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		base.ReceiveComponentEvent (component, evt, value); 
		
		if (component.componentId == CUPS_TARGET)
			fullCup.Enable(true, true);
	}

}
