/*
 * Moves a prop with LeanTween. Remove lifts it to topPosition over effectTime and, just before
 * that ends, drops it to bottomPosition over effectTime + 0.1 s, spinning over twice effectTime if
 * rotate is set. Move only rotates and/or lifts.
 */
using UnityEngine;

public class Removable : MonoBehaviour {

	public LeanTweenType rotateEasing;
	public Vector3 topPosition, bottomPosition, rotationAxis;
	public float rotationAmount, effectTime;
	public bool rotate, move;

	public void Remove () {
		if (rotate) {
			LeanTween.rotateAroundLocal(gameObject, rotationAxis, rotationAmount, effectTime * 2).setEaseLinear();
		}

		LeanTween.moveLocal(gameObject, topPosition, effectTime).setEaseOutCirc();
		Invoke("DropItemDown",effectTime - 0.01f);
	}

	void DropItemDown () {
		LeanTween.moveLocal(gameObject, bottomPosition, effectTime + 0.1f).setEaseInOutCubic();
	}

	public void Move () {
		if (rotate) {
			LeanTween.rotateAroundLocal(gameObject, rotationAxis, rotationAmount, effectTime * 2).setEase(rotateEasing);
		}

		if(move){
			LeanTween.moveLocal(gameObject, topPosition, effectTime).setEaseOutCubic();
		}
	}
}
