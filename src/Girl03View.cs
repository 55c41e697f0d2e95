/*
 * When the written-hint component reports an event, the girl is re-enabled and set to state 5
 * after the base handler runs.
 */
using UnityEngine;

public class Girl03View : View {
    private static string HINT_ITEM = "hintWritten";

    public Character girl;

    public override void ReceiveComponentEvent(BaseComponent component,
        BaseComponent.ComponentEventType evt, object value) {
        base.ReceiveComponentEvent(component, evt, value);
        if (component.componentId == HINT_ITEM) {
            girl.Enable(true, true);
            girl.SetState(5);
        }
    }
}
