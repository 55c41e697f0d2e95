/*
 * When the component with the key id reports an event, the girl character is re-enabled after the
 * base handler runs.
 */
using UnityEngine;

public class Girl01View : View {
    private static string KEY_ITEM = "key";
    public Character girl;

    public override void ReceiveComponentEvent(BaseComponent component,
        BaseComponent.ComponentEventType evt, object value) {
        base.ReceiveComponentEvent(component, evt, value);
        if (component.componentId == KEY_ITEM) {
            girl.Enable(true, true);
        }
    }
}
