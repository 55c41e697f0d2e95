/*
 * Touching the starfish enables the piece and turns on its hint after the base handler processes
 * the event.
 */
using UnityEngine;

public class StarFishView : View {
    private static string STARFISH = "starfish";
    public Touchable piece;

    public override void ReceiveComponentEvent(BaseComponent component,
        BaseComponent.ComponentEventType evt, object value) {
        base.ReceiveComponentEvent(component, evt, value);
        if (component.componentId == STARFISH) {
            piece.Enable(true, true);
            Level.instance.EnableHint(piece, true);
        }
    }
}
