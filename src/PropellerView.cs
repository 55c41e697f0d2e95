/*
 * Assembles an engine, propeller, nut and wrench in order. While the view is open, it listens to
 * inventory selects and enables the one target that fits the selected item and the current
 * progress. Placing a part sets its flag and, when nothing is selected, offers the next target.
 * Turning the wrench through its Update events screws the nut along a line, and the puzzle
 * completes once the nut is nearly home and the propeller is placed, in either order.
 */
using UnityEngine;

public class PropellerView : Puzzle
{
	static string ITEM_BOLT = "Bolt03";
	static string ITEM_WRENCH = "Wrench03";
	static string ITEM_ENGINE = "Engine03";
	static string ITEM_PROPELLER = "Propeller03";
	static string ITEM_ENGINE_COMBINED = "PropellerEngine03";

	static string ENGINE_TARGET = "engineTarget";
	static string ENGINE_PROPELLER_TARGET = "enginePropellerTarget";
	static string PROPELLER_TARGET = "propellerTarget";
	static string NUT_TARGET = "nutTarget";
	static string WRENCH_TARGET = "wrenchTarget";
	static string WRENCH = "wrenchUsed";

	public Touchable[] targets;
	public GameObject engine;
	public GameObject propeller;
	public GameObject nut;
	public Rotator wrench;

	bool isEnginePlaced;
	bool isPropellerPlaced;
	bool isNutPlaced;
	bool isWrenchPlaced;

	/// <summary>
	/// Fraction of the wrench run: derived from its angle in ReceiveComponentEvent and read again
	/// in CheckCompleteConditions.
	/// </summary>
	float progress;

	Vector3 wrenchStartPos = new Vector3 (6.582f, -2.7132994f, -3.216f);
	Vector3 wrenchEndPos = new Vector3 (6.526f, -2.7132994f, -3.206f);

	Vector3 boltStartPos = new Vector3 (6.607275f, -2.7151999473571778f, -3.2233958244323732f);
	Vector3 boltEndPos = new Vector3 (6.5628f, -2.7151999473571778f, -3.2156f);

	internal override void Init ()
	{
		base.Init ();
		// Starts with only index 1, the combined engine-and-propeller target, enabled.
		EnableTargets (1);
	}

	internal override void Open ()
	{
		base.Open ();
		// Subscribed only while open; Close removes the handler, so a closed view ignores selects.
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
			// The index is chosen per selected item: engine 0, combined 1, propeller 2, bolt 3,
			// wrench 4. A select that matches no case leaves the targets as they are.
			if (item.type == ITEM_ENGINE && !isEnginePlaced) {
				EnableTargets (0);
			} else if (item.type == ITEM_ENGINE_COMBINED && !isEnginePlaced && !isPropellerPlaced) {
				EnableTargets (1);
			} else if (item.type == ITEM_PROPELLER && isEnginePlaced && !isPropellerPlaced) {
				EnableTargets (2);
			} else if (item.type == ITEM_BOLT && isEnginePlaced) {
				EnableTargets (3);
			} else if (item.type == ITEM_WRENCH && isNutPlaced) {
				EnableTargets (4);
			}
		}
	}

	void EnableTargets (int index)
	{
		for (int i = 0; i < targets.Length; i++) {
			// Enables exactly the target at index and disables all the others; an index out of
			// range disables every target.
			targets [i].Enable (i == index, true);
		}
	}

	public override void ReceiveComponentEvent (BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		base.ReceiveComponentEvent (component, evt, value);

		if (component.componentId == ENGINE_PROPELLER_TARGET) {
			PutEngineCombined ();
		} else if (component.componentId == ENGINE_TARGET) {
			PutEngine ();
		} else if (component.componentId == PROPELLER_TARGET) {
			PutPropeller ();
		} else if (component.componentId == NUT_TARGET) {
			PutBolt ();
		} else if (component.componentId == WRENCH_TARGET) {
			PutWrench ();
		}

		if (component.componentId == WRENCH) {
			if (evt == BaseComponent.ComponentEventType.Update) {
				// The wrench and nut turn with the rotator's angle on every update, even after
				// completion.
				wrench.transform.localRotation = Quaternion.Euler (new Vector3 (0, 100, -((Rotator)component).currentAngle));
				nut.transform.localRotation = Quaternion.Euler (new Vector3 (-((Rotator)component).currentAngle, 10, 0));

				if (isComplete)
					return;

				// Three full turns give a progress of 1. An angle of -540° gives 0.5, halfway
				// between the start and end positions, and completion comes at 0.98, about -1058°.
				progress = -wrench.currentAngle / 1080;

				wrench.transform.localPosition = Vector3.Lerp (wrenchStartPos, wrenchEndPos, progress);
				nut.transform.localPosition = Vector3.Lerp (boltStartPos, boltEndPos, progress);

				if (progress >= 0.98f && !isComplete) {
					// The rotator is killed once the threshold is reached; CheckCompleteConditions
					// then completes the puzzle only if the propeller is in place.
					component.Kill (false);

					Sounds.instance.Play ("use2", 0.5f, true);

					CheckCompleteConditions ();
				}
			}
		}
	}

	void CheckCompleteConditions ()
	{
		if (!isComplete && isPropellerPlaced && progress >= 0.98) {
			OnComplete ();
		}
	}

	void PutBolt ()
	{
		nut.SetActive (true);
		LeanTween.moveLocal (nut, new Vector3 (6.607275f, -2.7152f, -3.223396f), 0.5f).setEaseOutCubic ().setEaseOutCubic ().setOnComplete (BoltPut);
	}

	void BoltPut ()
	{
		// The next target is offered only when no item is selected. Because isNutPlaced is set
		// after the nut tween, a wrench select enables its target only once the nut has arrived.
		if (Inventory.instance.GetSelectedItemType () == "none") {
			if (!isPropellerPlaced) {
				EnableTargets (2);
			} else if (!isWrenchPlaced) {
				EnableTargets (4);
			}
		}

		isNutPlaced = true;
	}

	void PutWrench ()
	{
		wrench.gameObject.SetActive (true);
		wrench.Enable (true, true);
		isWrenchPlaced = true;
		// Index 6 turns off every target at any other index.
		EnableTargets (6);
	}

	public void PutEngine ()
	{
		print ("Engine...");

		engine.SetActive (true);
		isEnginePlaced = true;

		LeanTween.moveLocal (engine, new Vector3 (-5.121132f, -3.542466f, 2.717998f), 0.7f).setEaseOutCubic ().setDelay (0.5f);

		if (Inventory.instance.GetSelectedItemType () == "none") {
			EnableTargets (2);
			targets [3].Enable (true, true);
		}
	}

	public void PutPropeller ()
	{
		print ("Propeller...");

		propeller.SetActive (true);
		isPropellerPlaced = true;

		// A zero-length tween snaps the propeller into place and calls EnginePut on completion.
		LeanTween.moveLocal (propeller, new Vector3 (-5.121132f, -3.542466f, 2.717998f), 0f).setOnComplete (EnginePut);

		// Completes here if the wrench has already finished.
		CheckCompleteConditions ();

		if (Inventory.instance.GetSelectedItemType () == "none") {
			if (!isNutPlaced) {
				EnableTargets (3);
			} else if (!isWrenchPlaced) {
				EnableTargets (4);
			}
		}
	}

	public void PutEngineCombined ()
	{
		print ("Combined engine...");

		engine.SetActive (true);
		propeller.SetActive (true);
		isEnginePlaced = true;
		isPropellerPlaced = true;

		LeanTween.moveLocal (engine, new Vector3 (-5.121132f, -3.542466f, 2.717998f), 0.7f).setEaseOutCubic ().setDelay (0.5f).setOnComplete (EnginePut);
		LeanTween.moveLocal (propeller, new Vector3 (-5.121132f, -3.542466f, 2.717998f), 0.7f).setEaseOutCubic ().setDelay (0.5f);

		CheckCompleteConditions ();

		if (Inventory.instance.GetSelectedItemType () == "none") {
			EnableTargets (3);
		}
	}

	void EnginePut ()
	{
		if (Inventory.instance.GetSelectedItemType () == "none" && !isPropellerPlaced) {
			EnableTargets (2);
			targets [3].Enable (true, true);
		}
	}
}
