/*
 * Shows an object with a pop-in scale, a looping spin and an endless up-and-down bob, all driven
 * by LeanTween. Activate starts the effects. Deactivate stops only the bob and restores the saved
 * local position. OnDestroy cancels every tween on the object.
 */
using UnityEngine;

public class Floatable : MonoBehaviour {
	public bool scaleOnShow = true;
	public bool rotate = true;
	public Vector3 rotationAxis;
	Vector3 startScale, startPos;
	int floatUpId, floatDownId;

	public void Activate(float delay=.5f)
	{
		if (scaleOnShow)
			Scale (delay);
		if (rotate)
			RotateKey (rotationAxis);

		startPos = transform.localPosition;
		FloatUp ();
	}

	public void Deactivate()
	{
		LeanTween.cancel (floatUpId);
		LeanTween.cancel (floatDownId);
		transform.localPosition = startPos;
	}

	void Scale(float delay)
	{
		Sounds.instance.Play ("whooshFast", 0.5f, true, false);
		startScale = transform.localScale;
		transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

		// Grows from 0.01 to the saved scale over 0.15 s after the delay and enables the object
		// when this tween starts. A punch toward double scale begins 0.14 s after the delay, so it
		// overlaps the end of the grow.
		LeanTween.scale (gameObject, startScale, 0.15f).setDelay (delay).setOnStart (
			() => {
				gameObject.SetActive (true);
			}
		);
		LeanTween.scale (gameObject, startScale*2, 1f).setEasePunch ().setDelay (delay+0.14f);
	}

	void RotateKey(Vector3 axis)
	{
		LeanTween.rotateAroundLocal(gameObject, axis, 360f, 2f).setLoopClamp();
	}

	void FloatUp()
	{
		// Each leg targets a world Y 0.15 below or above the current position and starts the other
		// leg when it completes. The stored ids let Deactivate break the chain.
		floatUpId = LeanTween.moveY(gameObject, gameObject.transform.position.y-.15f, 1f).setOnComplete(FloatDown).uniqueId;
	}

	void FloatDown()
	{
		floatDownId = LeanTween.moveY (gameObject, gameObject.transform.position.y+0.15f, 1f).setOnComplete (FloatUp).uniqueId;
	}

	void OnDestroy()
	{
		LeanTween.cancel (gameObject);
	}
}
