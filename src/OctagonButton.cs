/*
 * Toggles a button on click: Press stores the state, notifies main, swaps the material and tweens
 * local Z, while busy blocks clicks until the tween completes.
 */
using UnityEngine;

public class OctagonButton : MonoBehaviour
{
	internal Puzzle main;

	internal bool pressed;

	bool busy;
	MeshRenderer _meshRenderer;

	private void Awake()
	{
		_meshRenderer = GetComponent<MeshRenderer>();
	}

	void OnMouseDown()
	{
		if (busy || Level.instance.IsPointerOverUIObject())
			return;
		// Set before Press so that further clicks during the 0.1 s tween are ignored.
		busy = true;
		Sounds.instance.Play("ClickDistinct", 0.5f, true, false);
		Press(!pressed);
	}

	public void Press(bool press)
	{
		pressed = press;
		main.OnUpdate(null);
		_meshRenderer.material = press ? Main.instance.settings.litMaterial : Main.instance.settings.defaultMaterial;
		if (press)
			LeanTween.moveLocalZ(gameObject, -0.42f, 0.1f).setOnComplete(OnComplete);
		else
			LeanTween.moveLocalZ(gameObject, 0.05957031f, 0.1f).setOnComplete(OnComplete);
	}

	void OnComplete()
	{
		busy = false;
	}
}
