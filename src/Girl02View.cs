/*
 * Touching the desk top plays a creak and swings the lid -80 degrees about local x with an
 * overshooting ease. Then, 0.4 s later, it enables the piece and the notebook and turns on hints
 * for both.
 */
using UnityEngine;

public class Girl02View : View {
    private static string DESK_TOP = "deskTop";
    public Touchable piece;
    public Touchable notebook;

    public override void ReceiveComponentEvent(BaseComponent component,
        BaseComponent.ComponentEventType evt, object value) {
        base.ReceiveComponentEvent(component, evt, value);
        if (component.componentId == DESK_TOP) {
            Sounds.instance.Play("creakWeak", 0.5f, false);
            LeanTween.rotateAroundLocal(component.gameObject, new Vector3(1, 0, 0), -80, 1f).setEaseOutBack();
            Invoke(nameof(DeskOpened), 0.4f);
        }
    }

    private void DeskOpened() {
        piece.Enable(true, true);
        notebook.Enable(true, true);
        Level.instance.EnableHint(piece, true);
        Level.instance.EnableHint(notebook, true);
    }
}
