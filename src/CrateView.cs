/*
 * Crate puzzle: snapping the lock slider fully to either end removes the slider and enables the
 * crate cap. Touching the cap swings it open and, 0.3 seconds later, enables and hints the green
 * crystal.
 */
using UnityEngine;

public class CrateView : View {
	public Touchable crateCap;
	public Touchable greenCrystal;

    private static string LOCK_SLIDER = "crateCapCyl";
    private static string CRATE_CAP = "crate";

    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value) {
		base.ReceiveComponentEvent(component, evt, value);
		if (component.componentId == LOCK_SLIDER && evt == BaseComponent.ComponentEventType.Snap) {
			if (component.progress == 1 || component.progress == 0) {
				component.Kill();
				crateCap.Enable();
			}
		}

		// This check is not gated on the event type, so any event from the cap opens the crate.
		if (component.componentId == CRATE_CAP) {
			OpenCrate();
		}
	}

	private void OpenCrate() {
		LeanTween.rotateLocal(crateCap.gameObject, new Vector3(0, 90, 0), 1.2f).setEaseOutBack();
		Invoke("CrateOpened", 0.3f);
	}

	void CrateOpened() {
		greenCrystal.Enable();
        Level.instance.EnableHint(greenCrystal, true);
    }
}
