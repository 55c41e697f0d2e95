/*
 * Runs a colour-cube puzzle that is solved when every cube is back at state 0. Init links and
 * scrambles each cube, and each finished cube turn calls OnUpdate, which completes the puzzle only
 * once. Skipping sets every cube to 0 and rotates it, so completion arrives through those same
 * callbacks.
 */
using UnityEngine;
using System.Linq;

public class SmallTableView : Puzzle
{
	public ColorCube[] cubes;

	internal override void Init()
	{
		base.Init();
		
		foreach (ColorCube i in cubes)
		{
			i.main = this;
			i.Randomize();
		}
	}

	internal override void OnUpdate(IPuzzlePart puzzlePart = null)
	{
		base.OnUpdate(puzzlePart);
		
		if (isComplete || cubes.Any (cb => cb.state != 0))
			return;
		
		OnComplete();
	}
	
	public override void SkipPuzzle()
	{
		base.SkipPuzzle();
		
		foreach (ColorCube i in cubes)
		{
			i.state = 0;
			i.Rotate();
		}
	}
}
