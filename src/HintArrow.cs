/*
 * Each LateUpdate, keeps a hint arrow over its target, converting world positions to canvas
 * coordinates for non-UI targets and clamping the result to the screen. Deactivating parks it far
 * off screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HintArrow : MonoBehaviour {

	public Transform target;
	bool targetIsUI;
	bool active;

	public void LateUpdate() {
		if (active) {
			UpdatePosition();
		}
	}
	
	public void Activate(bool flag = true) {
		active = flag;
		if (flag == false) {
			// The arrow is moved out of view rather than disabled.
			transform.position = new Vector3(-10000,-10000,0);
		}
	}

	internal void Hide() {
		target = null;
		Activate(false);
	}

	internal void Show(Transform transform, bool isUI = false) {
		active = true;
		target = transform;
		targetIsUI = isUI;
		UpdatePosition();
	}

	private void UpdatePosition() {
		if (target != null) {
			Vector3 v = target.position;
			if (targetIsUI == false) {
				v = Utils.WorldToCanvasPosition(target.position);
			}
			// Clamping keeps the arrow on screen: x -50 becomes 0, and anything past the screen
			// width becomes Screen.width.
			v.x = Math.Min(Screen.width, Math.Max(0, v.x));
			v.y = Math.Min(Screen.height, Math.Max(0, v.y));
			transform.position = v;
		}
	}
}
