/*
 * Touching the drawer disables it, plays a sound and slides it 0.37 units along world z over 0.7
 * s. The tube touch target is enabled only in the tween's completion callback, after the slide
 * ends.
 */
using System;
using UnityEngine;

public class DeskDrawerView : View
{
    [Header("Custom view properties")]
    [SerializeField]
    private GameObject drawerObj;

    [SerializeField]
    private Touchable tubeTouchTarget;

    private string drawer = "drawer";

    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, System.Object value)
    {
        if (component.componentId == drawer)
        {
            component.Enable(false, true);
            OpenDrawer();
        }
    }

    private void OpenDrawer()
    {
        Sounds.instance.Play("drawer3", 0.4f, false, false);
        // The target is taken from the current position, so every call moves the drawer another
        // 0.37 units.
        LeanTween.move(drawerObj, drawerObj.transform.position + new Vector3(0f, 0f, 0.37f), 0.7f).setEaseInOutCubic().setOnComplete(ActivateTubeTouch);
    }

    private void ActivateTubeTouch()
    {
        tubeTouchTarget.Enable(true, true);
    }
}
