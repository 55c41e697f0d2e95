/*
 * When the paper component snaps fully to either end, the paper is removed and the glimpse
 * touchable is enabled so it can be reached.
 */
using UnityEngine;

public class BenchView : View {
	public Touchable glimpse;

    private static string PAPER = "paper";

    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value) {
		base.ReceiveComponentEvent(component, evt, value);
		if (component.componentId == PAPER && evt == BaseComponent.ComponentEventType.Snap) {
			if (component.progress == 1 || component.progress == 0) {
				component.Kill();
				glimpse.Enable();
				
			}
		}
	}
}
