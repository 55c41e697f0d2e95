/*
 * View where any event from the component with id wheelDoor swings that component -80 degrees
 * around local Z. About 0.15 seconds later, the wheel item is enabled and its hint is turned on.
 */
using UnityEngine;

public class WheelView : View
{
    static string WHEEL_DOOR = "wheelDoor";

    public Touchable wheelItem;

    public override void ReceiveComponentEvent( BaseComponent component, BaseComponent.ComponentEventType evt, object value)
    {
        base.ReceiveComponentEvent(component, evt, value);
        
        if (component.componentId == WHEEL_DOOR)
        {
            LeanTween.rotateAroundLocal(component.gameObject, new Vector3(0, 0, 1), -80, 1f).setEaseOutBack();
            Invoke("DoorOpened", 0.15f);
        }
    }

    void DoorOpened()
    {
        wheelItem.Enable();

        Level.instance.EnableHint(wheelItem, true);
    }

}
