using UnityEngine;

/**
 * BagView.cs
 *
 */

public class BagView : View
{
    // Static classes

    // Consts
    private static string BAG = "bagTop";
    private static float BAG_THRESHHOLD = -14.5f;

    // Public
    public Touchable cylinder;
    public GameObject bagPart;
    public GameObject bagPart2;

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

        if (component.componentId == BAG) OpenBag();
    }

    private void OpenBag()
    {
        cylinder.Enable();

        LeanTween.rotateAroundLocal(bagPart, Vector3.up, 14.5f, .7f).setEaseOutBack();
        LeanTween.rotateAroundLocal(bagPart2, Vector3.up, 14.5f, .7f).setEaseOutBack();
    }
}
