/*
 * Listens for component events; when the component id is leverTouch, it rotates the lever 90
 * degrees around its local X axis over 0.7 seconds with an ease-out curve, then plays the lever
 * sound at half volume.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarView : View
{
    static string LEVER_TOUCH = "leverTouch";
    public GameObject lever;

    public override void ReceiveComponentEvent(BaseComponent component, ComponentEventType evt, object value)
    {
        base.ReceiveComponentEvent(component, evt, value);
        if (component.componentId == LEVER_TOUCH)
        {
            LeanTween.rotateAroundLocal(lever, new Vector3(1, 0, 0), 90, 0.7f).setEaseOutCubic().setOnComplete(()=> 
            {
                Sounds.instance.Play("LeverPulled", 0.5f);
            });
        }
    }
}
