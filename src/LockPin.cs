/*
 * One of the safe's pins (SafeView has 19): Push slides it in by pushOffset, Pop slides it back
 * out. Pushing a pushed pin or popping a popped one does nothing.
 */
using UnityEngine;

public class LockPin : MonoBehaviour
{
	public Vector3 pushOffset = new Vector3(0f, 0f, 0.01f);
	public float duration = 0.1f;
	private bool pushed;
	private Vector3 startPosition;

	void Awake()
	{
		startPosition = transform.localPosition;
	}

	public void Push()
	{
		if (pushed)
		{
			return;
		}
		pushed = true;
		LeanTween.cancel(gameObject);
		LeanTween.moveLocal(gameObject, startPosition + pushOffset, duration).setEaseOutCubic();
	}

	public void Pop()
	{
		if (!pushed)
		{
			return;
		}
		pushed = false;
		LeanTween.cancel(gameObject);
		LeanTween.moveLocal(gameObject, startPosition, duration).setEaseOutCubic();
	}
}
