/*
 * Once the box cap component reports full progress, disables the cap and enables the tube touch
 * target. Other components, and progress below 1, are ignored.
 */
using System;
using UnityEngine;

public class BedBoxView : View
{
    [Header("Custom view properties")]
    [SerializeField]
    private GameObject boxCapObj;

    [SerializeField]
    private Touchable tubeTouchTarget;

    private string caseTouchTarget = "boxCap";

    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, System.Object value)
    {
        if (component.componentId == caseTouchTarget && component.progress >= 1f)
        {
            component.Enable(false, true);
            EnableTubeTouch();
        }
    }

    private void EnableTubeTouch()
    {
        tubeTouchTarget.Enable(true, true);
    }
}
