/*
 * Clickable cube that turns a quarter turn per click and ignores clicks while turning or over UI.
 * state counts turns and wraps from four back to zero, and each finished turn notifies main if it
 * is set.
 */
using UnityEngine;

public class CubeKey : MonoBehaviour, IPuzzlePart {
	internal Puzzle main;

	private bool busy;
	internal int state;

	private void OnMouseDown() {
		if (busy) return;
		if (Level.instance.IsPointerOverUIObject()) return;
		Sounds.instance.Play("ClickDistinct", 0.6f, true);
		state++;
		Rotate();
	}

	public void Rotate() {
		busy = true;
		LeanTween.rotateAroundLocal(gameObject, Vector3.right, 90, 0.4f).setEase(LeanTweenType.easeOutBack).setOnComplete(OnComplete);
	}

	private void OnComplete() {
		busy = false;
		if (state == 4) {
			state = 0;
			gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
		}
		if (main != null) { 
			main.OnUpdate();
		}
	}
}
