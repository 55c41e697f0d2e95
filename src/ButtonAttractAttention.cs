/*
 * Pulses a button to draw attention: after startTime seconds, and then every repeatInterval
 * seconds, it scales up to scale and back, repeat times per round. After max rounds the schedule
 * is cancelled. Pause stops the schedule, and Pause(false) or ResetMe restarts it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonAttractAttention : MonoBehaviour {
	/// <summary>
	/// Number of completed rounds, compared with max.
	/// </summary>
	int current;
	int cnt;	// REPEAT COUNTER

	public float startTime = 2; 
	public float repeatInterval = 6; 
	public float scale = 1.2f;
	public int repeat = 2;

	public int max = 5;
	public bool autoStart = true;

	Vector3 startScale;

	public Button button;

	void Start () {
		current = 0;
		// Pulses return to unit scale, not to the scale the object started with.
		startScale = Vector3.one;

		if (autoStart) {
			ResetMe();    
		}
	}

	public void Pause(bool flag = true) {
		if (flag) {
			CancelInvoke("Attract");
		} else {
			ResetMe();
		}
	}

	public void ResetMe() {
		CancelInvoke("Attract");
		InvokeRepeating("Attract", startTime, repeatInterval);
	}

	public void Attract() {
		// SKIP IF TOO SMALL (FOR EXAMPLE WHEN HIDING VIA SET SCALE, OR WHEN BUTTON DISABLED)
		if (transform.localScale.x < 0.4f || (button != null && button.enabled == false)) {
			return;
		}

		// Calls the float overload, which resets the pulse counter.
		Attract(0);
	}
	
	public void Attract(float delay = 0) {
		// SKIP IF TOO SMALL (FOR EXAMPLE WHEN HIDING VIA SET SCALE)
		if (transform.localScale.x < 0.5) {
			return;
		}
		// Example with repeat 2: zoom in, zoom out, cnt 1 < 2 so cnt becomes 2 and it pulses
		// again, then the round is counted.
		cnt = 1;
		if (delay == 0) {
			ZoomIn();
		} else {
			Invoke("ZoomIn", delay);
		}
	}

	void ZoomIn() {
		LeanTween.scale(gameObject, new Vector3(scale,scale,scale), 0.2f).setEase(LeanTweenType.easeOutCubic).setOnComplete(ZoomOut);
	}

	void ZoomOut() {
		LeanTween.scale(gameObject, startScale, 0.2f).setEase(LeanTweenType.easeInCubic).setOnComplete(ZoomOutCompelte);
	}

	void ZoomOutCompelte() {
		if (cnt < repeat) {
			cnt++;
			ZoomIn();
		} else {
			current++;
			if (current == max) {
				CancelInvoke("Attract");
			}
		}
	}
}
