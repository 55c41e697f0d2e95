/*
 * Handles a rotating lock on a door that hides a cube. Releasing the lock snaps it to one end,
 * turning it to -260 or beyond unlocks the door, and touching the door swings it open and enables
 * the cube.
 */
using UnityEngine;

public class StoneHolderView : View 
{
	static int LOCK_THRESHHOLD = -90;
	static int UNLOCK_THRESHHOLD = -260;

	static string LOCK = "lock";
	static string DOOR = "door";

	public Rotator doorLock;
	public Touchable door;
	public Touchable cube;

	public override void ReceiveComponentEvent (BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		base.ReceiveComponentEvent (component, evt, value); 

		if (component.isEnabled && component.componentId == LOCK)
		{
			if (evt == BaseComponent.ComponentEventType.Stop)
			{
				// On release the lock snaps to an end: stopped at -120 it goes to minAngle, at -45
				// to maxAngle.
				if (doorLock.targetAngle < LOCK_THRESHHOLD)
					doorLock.targetAngle = doorLock.minAngle;
				else if (doorLock.targetAngle >= LOCK_THRESHHOLD)
					doorLock.targetAngle = doorLock.maxAngle;
			}
			else if (doorLock.targetAngle <= UNLOCK_THRESHHOLD)
				UnlockDoor();
		}

		if (component.componentId == DOOR)
			OpenDoor ();
	}

	void UnlockDoor()
	{
		doorLock.Enable (false, true);
		door.Enable (true, true);

		Level.instance.EnableHint (doorLock, false);
		Level.instance.EnableHint (door, true);
	}
	
	void OpenDoor ()
	{
		// DoorOpened is hooked to the tween's start, so the sound and the cube come as the door
		// begins to swing.
		LeanTween.rotateLocal(door.gameObject, new Vector3(0,0,-100), 1.3f).setEaseOutBack().setOnStart(DoorOpened);
	}
	
	void DoorOpened()
	{
		Sounds.instance.Play("metalDoorOpen3", 1f, true, false);
		cube.Enable(true, true);
		Level.instance.EnableHint(cube, true);
	}
}
