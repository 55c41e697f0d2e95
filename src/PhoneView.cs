using UnityEngine;

/**
 * PhoneView.cs
 *
 */

public class PhoneView : View
{
    // Static classes

    // Consts
    private static int CUT_SCENE_INDEX = 27;
    private static string CUT_SCENE_START_ID = "startCutSceneTarget";

    // Public
    public Touchable startCutSceneTarget;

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

        if (component.componentId == CUT_SCENE_START_ID)
        {
            Level.instance.OpenView(CUT_SCENE_INDEX);
            Level.instance.EnableHint(startCutSceneTarget, false);
        }
    }
}
