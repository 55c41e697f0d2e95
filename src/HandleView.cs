/*
 * The handle puzzle. When the handle target fires, the used handle slides down after 0.5 seconds
 * and becomes usable, with an impact sound. Every rotator event turns handlePlace to match the
 * rotator's current angle. A value of exactly -900 on the still-enabled rotator disables it and
 * starts the three-part slide.
 */
using UnityEngine;

public class HandleView : Puzzle
{
	private static string
		HANDLE_ROTATOR = "handleUsed",
		HANDLE_TARGET = "handle";

	[Space (10)]
	[Header ("HandleView Settings")]
	[Space (10)]
	public Rotator handleUsed;
	public GameObject handlePlace;
	public GameObject handleStone;

	public override void ReceiveComponentEvent (BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		base.ReceiveComponentEvent (component, evt, value);

		if (component.componentId == HANDLE_ROTATOR)
		{
			handlePlace.transform.localRotation = Quaternion.Euler (new Vector3 (90, ((Rotator)component).currentAngle, -90f));

			// Because the rotator is disabled immediately, the isEnabled check lets MoveHandle run
			// only once even if -900 is reported again.
			if (component.isEnabled && (float)value == -900f)
			{
				component.Enable (false);
				MoveHandle ();
			}

		}

		if (component.componentId == HANDLE_TARGET)
		{
			LeanTween.moveLocalY (handleUsed.gameObject, -0.4257612f, 0.7f).setEaseOutCubic ().setOnComplete (EnableHandle).setDelay (0.5f);
		}
	}

	void EnableHandle ()
	{
		handleUsed.Enable ();
		Sounds.instance.Play ("stoneImpact", 1f);
	}

	void MoveHandle ()
	{
		LeanTween.moveLocalX (handlePlace, -0.197f, 0.7f).setDelay (0.5f).setEaseOutCubic ();
		LeanTween.moveLocalX (handleUsed.gameObject, -0.1924951f, 0.7f).setDelay (0.5f).setEaseOutCubic ();
		// Completion is attached to this tween's start, so the puzzle completes after the 0.5
		// second delay, as the sliding begins, not when it ends.
		LeanTween.moveLocalX (handleStone, -0.1969461f, 0.7f).setDelay (0.5f).setEaseOutCubic ().setOnStart (OnComplete);
	}

	internal override void OnComplete ()
	{
		base.OnComplete ();
		Sounds.instance.Play ("concreteMove2", 1f);
	}
}
