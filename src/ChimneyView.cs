/*
 * Chimney puzzle opened by two sliders. Each slider update rechecks both progress values, and once
 * both pass their thresholds the sliders are locked and the door slides out, carrying them with
 * it. When the door arrives, the puzzle reports completion and the glimpse and pliers become
 * touchable.
 */
using UnityEngine;

public class ChimneyView : Puzzle {

	public Slider chimneySlider1;
	public Slider chimneySlider2;
	public GameObject chimneyDoor;
	public Touchable glimpse;
	public Touchable pliers;

	static string CHIMNEY_SLIDER1 = "chimneySlider001";
	static string CHIMNEY_SLIDER2 = "chimneySlider002";

	static float CHIMNEY1_THRESHHOLD = 0.65f;
	static float CHIMNEY2_THRESHHOLD = 0.8f;

	public override void ReceiveComponentEvent (BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		base.ReceiveComponentEvent (component, evt, value);

		if (component.componentId == CHIMNEY_SLIDER1 || component.componentId == CHIMNEY_SLIDER2) {
			if (evt == BaseComponent.ComponentEventType.Update) {
				CheckSliders ();
			}
		}
	}

	/// <summary>
	/// Example: progress values of 0.7 and 0.85 clear both thresholds and open the door, while 0.7
	/// and 0.5 only hide the first slider's hint.
	/// </summary>
	void CheckSliders ()
	{
		if (chimneySlider1.progress > CHIMNEY1_THRESHHOLD && chimneySlider2.progress > CHIMNEY2_THRESHHOLD) {
			SlideDoor ();
		}

		if (chimneySlider1.progress > CHIMNEY1_THRESHHOLD) {
			chimneySlider1.hintEnabled = false;
		}
		if (chimneySlider2.progress > CHIMNEY2_THRESHHOLD) {
			chimneySlider2.hintEnabled = false;
		}
	}

	void SlideDoor ()
	{
		chimneySlider1.Enable (false, true);
		chimneySlider2.Enable (false, true);
		LeanTween.moveLocalZ (chimneyDoor, 1.032f, 0.4f).setEaseInCubic ().setDelay (0.3f).setOnStart (DoorSlidingStarted).setOnComplete (DoorSlidingStopped);
	}

	void DoorSlidingStarted ()
	{
		Sounds.instance.Play ("metalDragging3", 0.5f, false);
		DisableChimneySlider (chimneySlider1, 1);
		DisableChimneySlider (chimneySlider2, -1);
	}

	void DoorSlidingStopped ()
	{
		OnComplete ();
		glimpse.Enable (true, true);
		pliers.Enable (true, true);
	}

	/// <summary>
	/// Reparents the slider to the door so it rides along with the door tween. It keeps its world
	/// position and is turned 90° around Y, one way or the other according to the sign of
	/// rotationDirection.
	/// </summary>
	void DisableChimneySlider (Slider door, float rotationDirection = 1)
	{
		door.Enable (false, false);
		door.hintEnabled = false;
		Vector3 originalPosition = door.transform.position;
		door.transform.parent = chimneyDoor.transform;
		door.transform.position = originalPosition;
		door.transform.localRotation = Quaternion.Euler (0, 90 * rotationDirection, 0);
	}
}
