/*
 * A node of the black phone's untangle puzzle: dragged in its own screen depth, keeping where it
 * was grabbed under the pointer. It tells main while it moves and once more when let go, so the
 * connections are redrawn and the puzzle can check itself.
 */
using UnityEngine;

public class Square : MonoBehaviour, IPuzzlePart
{
	internal Puzzle main;
	internal bool dragging;
	private Vector3 screenPoint;
	private Vector3 offset;

	void OnMouseDown()
	{
		if (Level.instance.IsPointerOverUIObject())
		{
			return;
		}
		screenPoint = Camera.main.WorldToScreenPoint(transform.position);
		offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
		dragging = true;
	}

	void OnMouseUp()
	{
		if (!dragging)
		{
			return;
		}
		dragging = false;
		main.OnUpdate(this);
	}

	void Update()
	{
		if (!dragging)
		{
			return;
		}
		transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z)) + offset;
		main.OnUpdate(this);
	}
}
