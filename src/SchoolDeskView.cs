using UnityEngine;

/**
 * SchoolDeskView.cs
 *
 */
public class SchoolDeskView : View
{
    // Static classes

    // Consts
    private static string DESK_TOP = "deskTop";

    // Public
    public BaseComponent targetComponent;

    // Private

    /// <summary>
    /// Component receives events from subscriptions.
    /// </summary>
    /// <param name="component">targeted component</param>
    /// <param name="evt">type of event</param>
    /// <param name="value">optional value</param>
    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
    {
        base.ReceiveComponentEvent(component, evt, value);

        if (component.componentId.Contains(DESK_TOP))
        {
	        targetComponent.Enable();
	        Level.instance.EnableHint(targetComponent);
        }
    }
}
