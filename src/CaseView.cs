/*
 * When the case top is touched, plays a door sound, swings the lid 70 degrees about local down
 * over 1 s and disables the lid touch. After 0.2 s it enables the tube touch target.
 */
using System;
using UnityEngine;

public class CaseView : View
{
    [Header("Custom view properties")]
    [SerializeField]
    private Touchable tubeTouchTarget;

    [SerializeField]
    private GameObject caseTop;

    private string caseTouchTarget = "CaseTop";

    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, System.Object value)
    {
        if (component.componentId == caseTouchTarget)
        {
            OpenCase();
            component.Enable(false, true);
        }
    }

    private void OpenCase()
    {
        Sounds.instance.Play("metalDoorOpen2", 0.6f, false, false);
        LeanTween.rotateAroundLocal(caseTop, Vector3.down, 70f, 1f).setEaseInCubic().setEaseOutBack();
        // Invoke finds the method by its string name, so renaming ActivateTubeTouch without
        // changing this string stops the tube from ever becoming touchable.
        Invoke("ActivateTubeTouch", 0.2f);
    }

    private void ActivateTubeTouch()
    {
        tubeTouchTarget.Enable(true, true);
    }
}
