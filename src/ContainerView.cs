/*
 * A chest whose two doors first stay shut until a slider snaps to either end; then each door opens
 * by dragging. Drag updates move a door's target angle within its limits. On release the door
 * snaps fully open or back shut. Update eases the real rotation toward the target every frame. The
 * door1 values drive rightDoorObj and rightDoor, and the door2 values drive leftDoorObj and
 * leftDoor. Once both doors have locked open, the handle component is enabled.
 */
using UnityEngine;

public class ContainerView : View
{
	private static string
		door1 = "woodenChestDoor001",
		door2 = "woodenChestDoor002";
	public DragArea leftDoor;
	public DragArea rightDoor;
	public BaseComponent handle;
	public GameObject leftDoorObj;
	public GameObject rightDoorObj;
	public bool leftDoorOpen;
	public bool rightDoorOpen;

	private Vector3 leftDoorEndRotation = new Vector3 (47.734f, -2.386f, 151.929f);
	private Vector3 rightDoorEndRotation = new Vector3 (37.731f, -150.404f, -155.825f);

	/// <summary>
	/// Door2 swings toward negative angles, so its "max" of -135 is numerically below its "min" of
	/// 4.44.
	/// </summary>
	float door2Angle = 4.44f;
	float door2TargetAngle = 4.44f;
	float door2MinAngle = 4.44f;
	float door2MaxAngle = -135f;

	float door1Angle = 4.44f;
	float door1TargetAngle = 4.44f;
	float door1MinAngle = 4.44f;
	float door1MaxAngle = 135f;

	float doorEasing = 10f;

	internal override void Init()
	{
		base.Init();
	}

	void Update ()
	{
		// Each frame closes one tenth of the remaining gap. For example, going from 4.44 toward
		// 135, the first step adds 13.056 and reaches 17.496. Once the gap is under 0.1 the angle
		// jumps to the target, so the loop ends. Only the change is applied, because
		// Transform.Rotate is relative to the current rotation.
		if (door1TargetAngle != door1Angle)
		{
			float current = door1Angle;
			door1Angle += (door1TargetAngle - door1Angle) / doorEasing;

			if (Mathf.Abs (door1TargetAngle - door1Angle) < 0.1f)
			{
				door1Angle = door1TargetAngle;
			}

			float delta = door1Angle - current;
			rightDoorObj.transform.Rotate(Vector3.right, delta);
		}

		if (door2TargetAngle != door2Angle)
		{
			float current = door2Angle;
			door2Angle += (door2TargetAngle - door2Angle) / doorEasing;
	
			if (Mathf.Abs (door2TargetAngle - door2Angle) < 0.1f)
			{
				door2Angle = door2TargetAngle;
			}

			float delta = door2Angle - current;
			leftDoorObj.transform.Rotate (Vector3.left, delta);
		}
	}

	public override void ReceiveComponentEvent (BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		base.ReceiveComponentEvent (component, evt, value);

		if (component.componentId == "slider" && evt == BaseComponent.ComponentEventType.Snap)
		{
			// Progress is compared exactly, so only a snap to the very end or the very start
			// unlocks the doors. The slider is then removed and both drag areas are enabled.
			if (component.progress == 1f || component.progress == 0f)
			{
				component.Kill (false);
				leftDoor.Enable (true);
				rightDoor.Enable (true);
			}
		}
		else if (component.componentId == door2 && evt == BaseComponent.ComponentEventType.Update)
		{
			// The drag vector's x component, scaled by frame time, accumulates into the target
			// angle.
			float direction = ((Vector3)value).x;
			door2TargetAngle += direction * Time.deltaTime;
			// The arguments are ordered as (max, min) because door2's range runs from -135 up to
			// 4.44.
			door2TargetAngle = Mathf.Clamp (door2TargetAngle, door2MaxAngle, door2MinAngle);
		}
		else if (component.componentId == door1 && evt == BaseComponent.ComponentEventType.Update)
		{
			float direction = ((Vector3)value).x;
			door1TargetAngle += direction * Time.deltaTime;
			door1TargetAngle = Mathf.Clamp (door1TargetAngle, door1MinAngle, door1MaxAngle);
			print ("react " + ((Vector3)value).x + ", " + door1TargetAngle);
		}
		else if (component.componentId == door1 && evt == BaseComponent.ComponentEventType.Stop)
		{
			print ("Stop Right Door");
			// A release at 70 degrees or more locks the door fully open and disables its drag
			// area. Anything less sends it back to closed, and it can be dragged again.
			if (door1TargetAngle >= 70f)
			{
				rightDoor.Enable (false);
				rightDoorOpen = true;
				door1TargetAngle = door1MaxAngle;
				CheckBothDoorsOpen ();
			}
			else
			{
				door1TargetAngle = door1MinAngle;
			}

			Sounds.instance.Play ("DoorCreak", 0.4f);
		}
		else if (component.componentId == door2 && evt == BaseComponent.ComponentEventType.Stop)
		{
			// Door2 uses -65 as its threshold in the negative direction, against its -135 limit.
			if (door2TargetAngle <= -65f)
			{
				leftDoor.Enable (false);
				leftDoorOpen = true;
				door2TargetAngle = door2MaxAngle;
				CheckBothDoorsOpen ();
			}
			else
			{
				door2TargetAngle = door2MinAngle;

			}
			Sounds.instance.Play ("DoorCreak", 0.4f);
		}
	}

	void CheckBothDoorsOpen ()
	{
		// The open flags are only ever set to true here, so the handle is enabled on the second
		// door to lock open.
		if (leftDoorOpen && rightDoorOpen)
		{
			handle.Enable (true);
		}
	}

	internal override void Close()
	{
		base.Close();
	}
}
