/*
 * Completes the elevator puzzle when the slider with the matching id snaps to position 1: that
 * slider is disabled, the electric puzzle is enabled, then OnComplete runs. Every LateUpdate,
 * after the frame's movement, the two follower sliders are clamped vertically into bands measured
 * below the main slider, so they trail it within fixed offsets.
 */
using UnityEngine;

public class ElevatorView : Puzzle
{
	static string ELEVATOR_SLIDER = "elevatorSlider001";
	
	
	
	public Slider		metalSlider;
	public GameObject	metalSlider2;
	public GameObject	metalSlider3;

	
	
	public Touchable	electricPuzzle;
	
	float				slider2distance = 1.83f;
	float				slider2distance2 = 1.74f;
	
	float				slider3distance = 1.96f;
	float				slider3distance2 = 1.755f;
	
	
	public override void		ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		base.ReceiveComponentEvent(component, evt, value);
		
		if (component.componentId == ELEVATOR_SLIDER)
		{
			if (evt == BaseComponent.ComponentEventType.Snap && metalSlider.snapPositon == 1)
				DoorsSlided();
		}
	}
	
	
	void		DoorsSlided()
	{
		metalSlider.Enable(false);
		electricPuzzle.Enable(true);
		
		OnComplete();
	}
	
	
	void		UpdateMetalSliders()
	{
		Vector3 a = metalSlider.transform.position;
		Vector3 b = metalSlider2.transform.position;
		Vector3 c = metalSlider3.transform.position;
		
		// Worked bands: with a.y = 5, slider 2 stays between 3.17 and 3.26, and slider 3 between
		// 3.04 and 3.245.
		float s2 = a.y - slider2distance;
		float s2m = a.y - slider2distance2;
		
		float s3 = a.y - slider3distance;
		float s3m = a.y - slider3distance2;
		
		b.y = Mathf.Clamp(b.y, s2, s2m);
		c.y = Mathf.Clamp(c.y, s3, s3m);
		
		metalSlider2.transform.position = b;
		metalSlider3.transform.position = c;
	}
	
	void		LateUpdate()
	{
		UpdateMetalSliders();
	}
}
