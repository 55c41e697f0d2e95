using UnityEngine;

/**
 * CabinetsView.cs
 *
 */

public class CabinetsView : View
{
    // Static classes

    // Consts
    private static string DOOR_SLIDER = "cabinetDoor";
    private static string DOOR_SLIDER_2 = "cabinetDoor002";
    private static string DOOR_SLIDER_4 = "cabinetDoor004";
    private static string LEFT_BOOK = "book027";
    private static string RIGHT_BOOK = "book026";

    // Public
    public Touchable glimpse;
    public Touchable fuse;
    public Touchable fuse1;
    public Touchable fuse2;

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

        if (component.componentId.Contains(DOOR_SLIDER))
        {
            // Door open
            if (evt == BaseComponent.ComponentEventType.Snap && component.progress == 1f)
            {
                component.Enable(false);

                if (component.componentId == DOOR_SLIDER_4)
                {
                    glimpse.Enable();

                    Level.instance.EnableHint(glimpse);
                }

                // Cabinet had the fuse 1
                if (component.componentId == DOOR_SLIDER_2) fuse.Enable();
            }
        }

        // A book has been removed
        if (component.componentId == LEFT_BOOK)
        {
            fuse1.Enable();
            Level.instance.EnableHint(fuse1);
        }

        if (component.componentId == RIGHT_BOOK)
        {
            fuse2.Enable();
            Level.instance.EnableHint(fuse2);
        }
    }
}
