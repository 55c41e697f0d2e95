/*
 * Passes component events to the base View without adding any behaviour.
 */
using UnityEngine;

public class ChestView : View
{
    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
    {
		base.ReceiveComponentEvent(component, evt, value);
    }
}
