/*
 * A five-pin lock: Init snaps each pin to its start position, and each pin snap reruns the check.
 * The puzzle completes with an unlock sound once every pin's snap position equals the combination.
 */
using UnityEngine;
using System.Linq;

public class RoofDoorLockView : Puzzle
{
	static string PIN = "puzzleLockSlider";
	
	public Slider[] pins;
	
	int[] combination = new int[] { 2, 3, 1, 2, 0 };
	int[] pinStartPositions = new int[] { 0, 1, 0, 4, 1 };
	
	internal override void		Init()
	{
		base.Init();
		
		for (int i = 0; i < pins.Length; i++)
		{
			pins[i].snapPositon = pinStartPositions[i];
			pins[i].DoSnap();
		}
	}
	
	public override void			ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		base.ReceiveComponentEvent(component, evt, value);
		
		// Contains rather than equality, so every pin whose id includes this text matches.
		if (component.componentId.Contains(PIN))
		{
			if (evt == BaseComponent.ComponentEventType.Snap)
				OnUpdate();
		}
	}
	
	internal override void 		OnUpdate(IPuzzlePart puzzlePart = null)
	{
		base.OnUpdate(puzzlePart);
		
		
		// Pins and both arrays are paired by index.
		if (pins.Where((slider, i) => slider.snapPositon != combination[i]).Any())
			return;
	
		
		Sounds.instance.Play("unlockDoor", 0.6f);
		
		OnComplete();
	}
	
	public override void		SkipPuzzle()
	{
		base.SkipPuzzle();
		
		for (int i = 0; i < pins.Length; i++)
			{
				pins[i].snapPositon = combination[i];
				// Progress is set from the target snap position before the pin is placed.
				pins[i].progress = pins[i].snapPositions[combination[i]];
				pins[i].SetPositionFromProgress();
			}
		
		OnUpdate();
	}
}
