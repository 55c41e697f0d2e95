/*
 * Routes engine placement from the submarine into PropellerView. Selecting the engine or the
 * combined engine swaps the base target for the matching subview target. Hitting that target
 * places the part in the propeller view and opens view 6 0.7 s later. A drop restores the base
 * target.
 */
using UnityEngine;

public class SubmarineView : View
{
	static string ENGINE_TARGET = "engineTarget";
	static string ENGINE_PROPELLER_TARGET = "enginePropellerTarget";

	int propellerViewId = 6;

	string engineItem = "Engine03";
	string enginePropellerItem = "PropellerEngine03";

	public PropellerView propellerView;

	public Touchable subviewBaseTarget;
	public Touchable[] subviewTargets;

	internal override void Open ()
	{
		base.Open ();
		EventManager.OnInventoryEvent += ReceiveInventoryEvent;
	}

	internal override void Close ()
	{
		base.Close ();
		EventManager.OnInventoryEvent -= ReceiveInventoryEvent;
	}

	public void ReceiveInventoryEvent (EventManager.InventoryEventType evt, InventoryItem item)
	{
		if (evt == EventManager.InventoryEventType.Select) {
			if (item.type == engineItem) {
				subviewBaseTarget.Enable (false, true);
				// Subview target 0 takes the engine and target 1 the combined engine; selects of
				// other items leave the targets unchanged.
				EnableSubViewTargets (0);
			} else if (item.type == enginePropellerItem) {
				subviewBaseTarget.Enable (false, true);
				EnableSubViewTargets (1);
			}
		} else if (evt == EventManager.InventoryEventType.Drop) {
			subviewBaseTarget.Enable (true, true);
			// Enables the element at index 2, if there is one, and disables all the others.
			EnableSubViewTargets (2);
		}
	}

	void EnableSubViewTargets (int index)
	{
		for (int i = 0; i < subviewTargets.Length; i++) {
			subviewTargets [i].Enable (i == index, true);
		}
	}

	public override void ReceiveComponentEvent (BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		base.ReceiveComponentEvent (component, evt, value);

		if (component.componentId == ENGINE_TARGET) {
			// Sets PropellerView's placement flags and starts its tweens directly, before that
			// view is opened.
			propellerView.PutEngine ();
			Invoke ("OpenSubview", 0.7f);
		} else if (component.componentId == ENGINE_PROPELLER_TARGET) {
			propellerView.PutEngineCombined ();
			Invoke ("OpenSubview", 0.7f);
		}
	}

	void OpenSubview ()
	{
		Level.instance.OpenView (propellerViewId, false);
	}

}
