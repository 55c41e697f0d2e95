/*
 * A dial, crank or screw turned by dragging the pointer around its centre on screen. Angles are in
 * degrees and add up over whole turns (-900 is two and a half turns): dragging counterclockwise
 * on screen raises the angle, clockwise lowers it. The drag sets targetAngle within
 * minAngle..maxAngle, currentAngle follows it at turnSpeed and the object turns about its local
 * axis from the pose it had at angle 0. Every change of currentAngle dispatches Update with
 * value = currentAngle; letting go snaps to the nearest of snapAngles (if any) and dispatches Stop.
 */
using UnityEngine;

public class Rotator : BaseComponent
{
	[Space(10)]
	[Header("Rotator Settings")]
	[Space(10)]
	public float currentAngle;
	public float targetAngle;
	public float minAngle = -360f;
	public float maxAngle = 360f;
	public Vector3 axis = Vector3.forward;
	public float turnSpeed = 720f;
	public float[] snapAngles;
	[HideInInspector]
	public int snapPosition;
	public float reactionAngle = 10f;
	private float reactionSpeed = 0.2f;
	private float tapAngle;
	private bool dragging;
	private bool moved;
	private bool hasPointerAngle;
	private float pointerAngle;
	private Vector3 screenCenter;
	private Quaternion zeroRotation;

	internal override void Init()
	{
		base.Init();
		zeroRotation = transform.localRotation * Quaternion.Inverse(Quaternion.AngleAxis(currentAngle, axis));
	}

	void OnMouseDown()
	{
		if (!isEnabled || Level.instance.IsPointerOverUIObject())
		{
			return;
		}
		dragging = true;
		moved = false;
		hasPointerAngle = false;
		screenCenter = Camera.main.WorldToScreenPoint(transform.position);
		DispatchEvent(ComponentEventType.Start);
	}

	void OnMouseUp()
	{
		if (!dragging)
		{
			return;
		}
		dragging = false;
		if (!isEnabled)
		{
			return;
		}
		if (!moved)
		{
			OnTap();
		}
		else
		{
			DoSnap();
		}
		DispatchEvent(ComponentEventType.Stop);
	}

	public override void OnEnabled(bool flag)
	{
		base.OnEnabled(flag);
		if (!flag)
		{
			dragging = false;
		}
	}

	// A small turn toward the side with more room and back: shows the player it can be turned.
	public void OnTap()
	{
		if (!isEnabled || IsInvoking("TapBack"))
		{
			return;
		}
		tapAngle = targetAngle;
		var direction = maxAngle - currentAngle >= currentAngle - minAngle ? 1f : -1f;
		targetAngle = Mathf.Clamp(currentAngle + reactionAngle * direction, minAngle, maxAngle);
		Invoke("TapBack", reactionSpeed);
	}

	void TapBack()
	{
		if (!dragging)
		{
			targetAngle = tapAngle;
		}
	}

	void DoSnap()
	{
		if (snapAngles == null || snapAngles.Length == 0)
		{
			return;
		}
		var shortest = float.MaxValue;
		for (var i = 0; i < snapAngles.Length; i++)
		{
			var diff = Mathf.Abs(snapAngles[i] - targetAngle);
			if (diff < shortest)
			{
				shortest = diff;
				snapPosition = i;
			}
		}
		targetAngle = snapAngles[snapPosition];
		DispatchEvent(ComponentEventType.Snap);
	}

	void Update()
	{
		if (!doUpdate)
		{
			return;
		}

		if (dragging)
		{
			var pointer = Input.mousePosition - screenCenter;
			// Too near the centre the angle of the pointer means nothing.
			if (new Vector2(pointer.x, pointer.y).magnitude > 1f)
			{
				var angle = Mathf.Atan2(pointer.y, pointer.x) * Mathf.Rad2Deg;
				if (hasPointerAngle)
				{
					var delta = Mathf.DeltaAngle(pointerAngle, angle);
					if (delta != 0f)
					{
						moved = true;
						targetAngle = Mathf.Clamp(targetAngle + delta, minAngle, maxAngle);
					}
				}
				pointerAngle = angle;
				hasPointerAngle = true;
			}
		}

		if (currentAngle == targetAngle)
		{
			return;
		}
		currentAngle = Mathf.MoveTowards(currentAngle, targetAngle, turnSpeed * Time.deltaTime);
		transform.localRotation = zeroRotation * Quaternion.AngleAxis(currentAngle, axis);
		value = currentAngle;
		DispatchEvent(ComponentEventType.Update);
	}
}
