/*
 * Animates the drawer. The keyTarget event slides the key in and then enables it. The
 * keyDrawerUsed event plays the unlock sounds, turns the key, opens the drawer and finally enables
 * the hooks, each step starting when the previous tween completes.
 */
using UnityEngine;

public class DrawerView : View {
    private static string KEY_TARGET = "keyTarget", KEY_USED = "keyDrawerUsed";

    public Touchable hooks, key;
    public GameObject drawer;

    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
    {
        base.ReceiveComponentEvent(component, evt, value);

        if(component.componentId == KEY_TARGET)
        {
            InsertKey();
        }

        if(component.componentId == KEY_USED)
        {
            UnlockDrawer();
        }
    }

    void UnlockDrawer()
    {
        Sounds.instance.Play("unlockDoor");
        Sounds.instance.Play("drawer", 1f, false);
        LeanTween.rotateZ(key.gameObject, -270, 0.7f).setEaseOutBack().setOnComplete(OpenDrawer);
    }

    void OpenDrawer()
    {
        LeanTween.moveLocalY(drawer, 3.0561f, 0.7f).setEaseOutCubic().setOnComplete(DrawerOpened);
    }

    void DrawerOpened()
    {
        hooks.Enable(true, true);
    }

    void InsertKey()
    {
        // The sound plays when the move starts, after the 0.5 s delay, and the key becomes
        // touchable only when the 0.7 s slide ends.
        LeanTween.moveLocalY(key.gameObject, -0.244f, 0.7f).setEaseOutCubic().setDelay(0.5f).setOnComplete(KeyInserted).setOnStart(()=> 
            Sounds.instance.Play("insertKey"));
    }

    void KeyInserted()
    {
        key.Enable(true, true);
    }
}
