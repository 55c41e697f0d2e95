/*
 * Keeps the frame rate the device can hold. The game starts at highFrameRate; the frames between
 * two level starts are measured, and when they averaged well below the target, the target drops
 * to lowFrameRate for the rest of the run, so a slow device plays steadily instead of stuttering.
 */
using UnityEngine;

public class QualityManager : MonoBehaviour {

	public int highFrameRate = 60;
	public int lowFrameRate = 30;
	/// <summary>
	/// Share of the target frame rate below which the measured average counts as too slow.
	/// </summary>
	public float minFrameRateShare = 0.75f;

	float measuredTime;
	int measuredFrames;

	public void Init() {
		Application.targetFrameRate = highFrameRate;
		ResetMeasure();
	}

	void Update() {
		measuredTime += Time.deltaTime;
		measuredFrames++;
	}

	/// <summary>
	/// Called at a level start: judges the frames since the last check, then measures afresh.
	/// </summary>
	public void CheckAndUpdate() {
		if (measuredFrames > 0 && measuredTime > 0) {
			float averageFrameRate = measuredFrames / measuredTime;
			if (averageFrameRate < Application.targetFrameRate * minFrameRateShare) {
				Application.targetFrameRate = lowFrameRate;
			}
		}
		ResetMeasure();
	}

	void ResetMeasure() {
		measuredTime = 0;
		measuredFrames = 0;
	}
}
