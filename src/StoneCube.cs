/*
 * A clickable cube that turns a quarter turn about local z per click. After each turn it recolours
 * itself and notifies its owning puzzle. State counts quarter turns; a turn that reaches 4 wraps
 * back to 0. A state of 0 or alternativeState is shown with the correct material.
 */
using UnityEngine;

public class StoneCube : MonoBehaviour
{
	bool busy;
	internal int state;
	public int alternativeState;
	internal Puzzle main;
	public Material normalStateMat;
	public Material correctStateMat;

	private MeshRenderer meshRenderer;

	void Start ()
	{
		meshRenderer = GetComponent<MeshRenderer> ();
		meshRenderer.material = normalStateMat;
	}

	void OnMouseDown ()
	{
		// Clicks are ignored while a rotation tween is running, and also when the pointer is over
		// UI.
		if (busy || Level.instance.IsPointerOverUIObject ())
		{
			return;
		}

		Sounds.instance.Play ("ClickDistinct", 0.6f, true);
		state++;
		Rotate ();
	}

	public void Rotate (float delay = 0f)
	{
		busy = true;
		LeanTween.rotateLocal (gameObject, new Vector3 (0f, 0f, state * 90f), 0.4f).setEase (LeanTweenType.easeOutBack).setDelay (delay).setOnComplete (OnComplete);
	}

	internal void Randomize ()
	{
		// The integer Random.Range excludes its upper bound, so state is 1 or 2 and a cube never
		// starts at 0.
		state = Random.Range (1, 3);
		gameObject.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, state * 90));
	}

	void OnComplete ()
	{
		busy = false;

		// A fourth click tweens to 360 degrees; state and rotation are then reset to 0, which
		// looks the same.
		if (state == 4)
		{
			state = 0;
			gameObject.transform.localRotation = Quaternion.Euler (Vector3.zero);
		}

		SetColor ();

		if (main != null)
		{
			main.OnUpdate ();
		}
	}

	public void SetColor ()
	{
		// Calls before Start has cached the renderer do nothing.
		if (meshRenderer == null)
		{
			return;
		}

		if (state == 0 || state == alternativeState)
		{
			meshRenderer.material = correctStateMat;
		}
		else
		{
			meshRenderer.material = normalStateMat;	
		}
	}
}
