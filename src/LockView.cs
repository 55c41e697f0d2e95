/*
 * Checks a four-dial combination lock by comparing each dial's currentNumber with combination at
 * the same index. The check runs from a dial's OnUpdate callback and from Stop or Snap events of
 * the four rotator ids. A single mismatch leaves it open; a full match completes it once.
 * SkipPuzzle sets and turns each dial, which runs the same check.
 */
using System.Linq;
using UnityEngine;

public class LockView : Puzzle
{
	private static string[] lockNums = 
	{
		"lockRotator004",
		"lockRotator003",
		"lockRotator002",
		"lockRotator001"
	};

	public LockNumber[] lockNumbers;
	readonly int [] combination = { 2, 5, 9, 4 };

    internal override void Init ()
	{
        base.Init();

        foreach( LockNumber lockNumber in lockNumbers )
		{
			lockNumber.main = this;
		}
	}

    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		base.ReceiveComponentEvent(component, evt, value);

		if ( lockNums.Contains ( component.componentId ) )
		{
			if ( evt == BaseComponent.ComponentEventType.Stop || evt == BaseComponent.ComponentEventType.Snap )
			{
				CheckCombination ();
			}
		}
	}

	void CheckCombination ()
	{
		if ( isComplete )
			return;

		// lockNumbers needs at least four dials, in the same order as combination.
		if ( combination.Where ( ( t, i ) => lockNumbers[i].currentNumber != t ).Any () )
			return;

		OnComplete ();
	}

    internal override void OnUpdate (IPuzzlePart puzzlePart = null)
	{
        base.OnUpdate ( puzzlePart );

		if ( isComplete )
			return;

		if ( combination.Where ( ( t, i ) => lockNumbers[i].currentNumber != t ).Any () )
			return;

		OnComplete ();
	}

	public override void SkipPuzzle ()
	{
		base.SkipPuzzle();

		for( int i = 0; i < combination.Length; i++ )
		{
			lockNumbers[i].currentNumber = combination[i];
			lockNumbers[i].Rotate();
		}
	}
}
