/*
 * Touching the sunbed pillow enables the piece and turns on its hint after the base handler
 * processes the event.
 */
using UnityEngine;

public class SunbedView : View {
    private static string SUN_BED_HEAD = "sunBedPillow001";
    public Touchable piece;

    public override void ReceiveComponentEvent(BaseComponent component,
        BaseComponent.ComponentEventType evt, object value) {
        base.ReceiveComponentEvent(component, evt, value);
        if (component.componentId == SUN_BED_HEAD) {
            piece.Enable(true, true);
            Level.instance.EnableHint(piece, true);
        }
    }
}
