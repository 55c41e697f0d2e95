/*
 * Animates a box lid in two steps driven by component events: the wooden-bar event tilts it
 * slightly and then makes the open target touchable, and the open event swings it the rest of the
 * way and enables every item inside.
 */
using UnityEngine;

public class BoxView : View {

	public GameObject redBoxTop;
	public Touchable openRedBox;
	public Touchable[] boxItems;

	static string OPEN_RED_BOX = "openRedBox";
	static string WOODEN_BAR = "woodenBar";

	public override void ReceiveComponentEvent (BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		base.ReceiveComponentEvent (component, evt, value);

		if (component.componentId == OPEN_RED_BOX) {
			OpenBox ();
		}
		if (component.componentId == WOODEN_BAR) {
			TakePlanks ();
		}
	}

	void TakePlanks ()
	{
		// The rotation is relative, so this 8° plus the 82° in OpenBox brings the lid to 90° in
		// total.
		LeanTween.rotateAroundLocal (redBoxTop, new Vector3 (1, 0, 0), 8, 0.5f).setEaseOutBack ().setOnComplete (EnableBoxTouch);
	}
	
	void EnableBoxTouch ()
	{
		openRedBox.Enable (true, true);
	}

	void OpenBox ()
	{
		LeanTween.rotateAroundLocal (redBoxTop, new Vector3 (1, 0, 0), 82, 2f).setEaseOutBack ();
		EnableBoxItems ();
	}

	void EnableBoxItems ()
	{
		foreach (Touchable t in boxItems) {
			t.Enable (true, true);
		}
	}

}
