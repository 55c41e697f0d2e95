/*
 * Each of three locker doors, once touched, is disabled and swung 110 degrees about local up over
 * 1 s with a door sound. Only door 2 also enables the tube touch target afterwards.
 */
using System;
using UnityEngine;

public class LockersView : View
{
    [Header("View specific properties")]
    [SerializeField]
    private Touchable tubeTouchTarget;

    [SerializeField]
    private GameObject doorObj1;

    [SerializeField]
    private GameObject doorObj2;

    [SerializeField]
    private GameObject doorObj3;

    private string door1 = "door01";

    private string door2 = "door02";

    private string door3 = "door03";

    /// <summary>
    /// Component ids other than the three door ids are ignored.
    /// </summary>
    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, System.Object value)
    {
        if (component.componentId == door1)
        {
            component.Enable(false, true);
            OpenDoor(1);
        }
        else if (component.componentId == door2)
        {
            component.Enable(false, true);
            OpenDoor(2);
        }
        else if (component.componentId == door3)
        {
            component.Enable(false, true);
            OpenDoor(3);
        }
    }

    private void OpenDoor(int door)
    {
        Sounds.instance.Play("metalDoorOpen3", 0.2f, true, false);
        if (door == 1)
        {
            LeanTween.rotateAroundLocal(this.doorObj1, Vector3.up, 110f, 1f).setEaseInCubic().setEaseOutBack();
        }
        else if (door == 2)
        {
            LeanTween.rotateAroundLocal(this.doorObj2, Vector3.up, 110f, 1f).setEaseInCubic().setEaseOutBack();
            // By name, the tube target is enabled 0.2 s into the one-second swing of door 2.
            Invoke("ActivateTubeTouch", 0.2f);
        }
        else if (door == 3)
        {
            LeanTween.rotateAroundLocal(this.doorObj3, Vector3.up, 110f, 1f).setEaseInCubic().setEaseOutBack();
        }
    }

    private void ActivateTubeTouch()
    {
        tubeTouchTarget.Enable(true, true);
    }
}
