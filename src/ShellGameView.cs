/*
 * The fat man's shell game (Level10 view 2): tapping a cup lifts it and puts the others down; the
 * cup at rightCup completes the puzzle, any other just drops back after its lift.
 */
using UnityEngine;

public class ShellGameView : Puzzle
{
	[Space(10)][Header("Shell Game Settings")][Space(10)]
	public Cup[] cups;
	public int rightCup;

	internal override void Init()
	{
		base.Init();
		foreach (Cup cup in cups)
		{
			cup.main = this;
			cup.Enable();
		}
	}

	internal override void OnUpdate(IPuzzlePart puzzlePart = null)
	{
		base.OnUpdate(puzzlePart);
		if (isComplete)
		{
			return;
		}
		foreach (Cup cup in cups)
		{
			if (cup != (Cup)puzzlePart)
			{
				cup.PutDown();
			}
		}
		if ((Cup)puzzlePart == cups[rightCup])
		{
			Win();
		}
	}

	void Win()
	{
		foreach (Cup cup in cups)
		{
			cup.Enable(false);
		}
		OnComplete();
	}

	public override void SkipPuzzle()
	{
		base.SkipPuzzle();
		if (isComplete)
		{
			return;
		}
		cups[rightCup].Lift();
		Win();
	}
}
