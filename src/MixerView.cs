/*
 * The DJ's mixer (Level10 view 8). A vinyl used on a scratcher (its Touchable's Action) is placed on
 * that deck and the view fires leftScratcherAction / rightScrathcerAction (state true = placed).
 * With both placed, letting go of a speed slider with the two waves at the same height (as Level10
 * draws them: the left from the left slider, the right from the right slider reversed) completes it.
 */
using UnityEngine;

public class MixerView : Puzzle
{
	public delegate void ScratcherAction(bool state, bool isScratcherLeft);
	public event ScratcherAction leftScratcherAction;
	public event ScratcherAction rightScrathcerAction;

	[Space(10)][Header("Mixer Settings")][Space(10)]
	public Touchable leftScratcher, rightScratcher;
	public Slider[] speedControllers;
	public float tolerance = 0.05f;
	private bool isLeftPlaced, isRightPlaced;

	public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		base.ReceiveComponentEvent(component, evt, value);
		if (component == leftScratcher && evt == BaseComponent.ComponentEventType.Action)
		{
			isLeftPlaced = true;
			if (leftScratcherAction != null)
			{
				leftScratcherAction(true, true);
			}
		}
		else if (component == rightScratcher && evt == BaseComponent.ComponentEventType.Action)
		{
			isRightPlaced = true;
			if (rightScrathcerAction != null)
			{
				rightScrathcerAction(true, false);
			}
		}
		else if (evt == BaseComponent.ComponentEventType.Stop && System.Array.IndexOf(speedControllers, component) >= 0)
		{
			CheckMix();
		}
	}

	void CheckMix()
	{
		if (isComplete || !isLeftPlaced || !isRightPlaced)
		{
			return;
		}
		if (Mathf.Abs(speedControllers[0].progress - (1f - speedControllers[1].progress)) <= tolerance)
		{
			OnComplete();
		}
	}

	public override void SkipPuzzle()
	{
		base.SkipPuzzle();
		if (!isComplete)
		{
			OnComplete();
		}
	}
}
