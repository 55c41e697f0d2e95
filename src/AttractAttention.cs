/*
 * Pulses an object's scale up and back in a loop with LeanTween until stopped. Init must run first
 * to record the resting scale that each pulse starts from and returns to.
 */
using UnityEngine;

public class AttractAttention : MonoBehaviour {
	public float scale = 1.2f;
	public float scaleSpeed = 0.4f;
	bool active;
	Vector3 startScale;

	public void Init(){
		startScale = transform.localScale;
	}

	public void Attract() {
		active = true;
		ZoomIn();
	}

	public void Stop() {
		active = false;
	}

	void ZoomIn() {
		float targetScale = scale * startScale.x;
		// Uses only the x of the resting scale, so the peak is uniform. A rest of 1 with scale 1.2
		// peaks at 1.2, and each pulse takes twice scaleSpeed, 0.8 seconds.
		LeanTween.scale (gameObject, new Vector3 (targetScale, targetScale, targetScale), scaleSpeed).setEase (LeanTweenType.easeOutCubic).setOnComplete ( this.ZoomOut );
	}

	void ZoomOut() {
		LeanTween.scale (gameObject, startScale, scaleSpeed).setEase (LeanTweenType.easeInCubic).setOnComplete ( this.ZoomOutCompelte );
	}

	void ZoomOutCompelte() {
		// Stop only clears the flag, so the current pulse still finishes at the resting scale.
		if(active) {
			ZoomIn();
		}
	}

	void OnDisable() {
		// Disabling the object mid-pulse snaps it back to the resting scale.
		if(active) {
			Stop();
			gameObject.transform.localScale = startScale;
		}
	}
}
