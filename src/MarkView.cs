using UnityEngine;

/**
 * MarkView.cs
 *
 */
public class MarkView : View
{
    // Static classes

    // Consts
    private static string MARK_TARGET = "markTarget";

    // Public
    public Interactable openViewInteractable;
    public GameObject ground;
    public GameObject mark;
    public Touchable openCloseUpTarget;
    public Touchable glimpse;
    public Touchable key;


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

        if (component.componentId == MARK_TARGET)
        {
            DigHole();
        }
    }

    private void DigHole()
    {
        openCloseUpTarget.Enable();

        ground.SetActive(false);
        mark.SetActive(false);
        openViewInteractable.reactionId = "33";

        Level.instance.EnableHint(key);
        Level.instance.EnableHint(glimpse);
    }
}
