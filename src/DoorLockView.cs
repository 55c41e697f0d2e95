/*
 * A padlock puzzle. An event from the padlock body reveals the key and slides it into the lock,
 * and the key becomes touchable only after it arrives. Touching the key plays a sound, spins it
 * one full turn and completes the puzzle straight away. When the spin ends, the key and padlock
 * slide to their unlocked positions. Closing a completed puzzle destroys the padlock, key and
 * handle objects.
 */
using UnityEngine;

public class DoorLockView : Puzzle
{
	private static string padlockTarget = "padlockBody";
	private static string keyTarget = "key";

	public GameObject padlock;
	public GameObject key;
	public GameObject padlockHandle;

	Vector3 keyUnlockedPos = new Vector3 (-2.316044f, 0.9420702f, -5.540324f);
	Vector3 padlockUnlockedPos = new Vector3 (-0.0214f, 0.0008f, -0.0771f);

	public override void ReceiveComponentEvent (BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		base.ReceiveComponentEvent (component, evt, value);
		if (component.componentId == padlockTarget)
		{
			PlaceKey ();
		}
		else if (component.componentId == keyTarget)
		{
			Sounds.instance.Play ("unlockDoor", 0.5f);
			LeanTween.rotateAroundLocal (key, Vector3.up, 360f, 0.5f).setEase (LeanTweenType.easeOutBack).setOnComplete (OnKeyRotated);
			// Completion fires at once rather than waiting for the 0.5 second spin to finish.
			OnComplete ();
		}
	}

	void PlaceKey ()
	{
		key.SetActive (true);
		// The key starts slightly offset and tweens in over 0.3 seconds; EnableKeyTouch runs only
		// when that tween finishes.
		key.transform.localPosition = new Vector3 (-2.2692f, 1.0063f, -5.5032f);
		LeanTween.moveLocal (key, new Vector3 (-2.327f, 0.974f, -5.549f), 0.3f).setEaseOutCubic ().setOnComplete (EnableKeyTouch);
	}

	void EnableKeyTouch ()
	{
		key.GetComponent<Touchable> ().Enable ();
	}

	void OnKeyRotated ()
	{
		LeanTween.moveLocal (key, keyUnlockedPos, 0.2f).setEase (LeanTweenType.easeOutExpo);
		LeanTween.moveLocal (padlock, padlockUnlockedPos, 0.2f).setEase (LeanTweenType.easeOutExpo);
	}

	internal override void Close ()
	{
		base.Close ();

		if (isComplete)
		{
			Destroy (padlock);
			Destroy (key);
			Destroy (padlockHandle);
		}
	}
}
