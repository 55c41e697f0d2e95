/*
 * A stone-cube puzzle. Init randomizes each cube and links it back to this puzzle. After every
 * cube rotation, the puzzle checks whether each cube is at 0 or its alternative state, and
 * completes if so. Skipping rotates all cubes to 0 after 0.8 seconds.
 */
using UnityEngine;
using System.Linq;

public class StoneView : Puzzle
{
	public StoneCube[] stones;

	internal override void Init ()
	{
		base.Init ();

		foreach (StoneCube stone in stones)
		{
			stone.Randomize ();
			stone.main = this;
			stone.SetColor ();
		}

		// The cube at index 7 is always forced to state 1 with a tween, so the puzzle needs at
		// least eight cubes.
		stones [7].state = 1;
		stones [7].Rotate ();
		stones [7].SetColor ();
	}

	internal override void OnUpdate (IPuzzlePart puzzlePart = null)
	{
		base.OnUpdate (puzzlePart);

		// The isComplete check keeps later cube updates from completing the puzzle a second time.
		if (isComplete || stones.Any (sc => sc.state != 0 && sc.state != sc.alternativeState))
		{
			return;
		}

		OnComplete ();
	}

	public override void SkipPuzzle ()
	{
		base.SkipPuzzle ();
		Invoke ("PlayClickSound", 0.8f);

		foreach (StoneCube stone in stones)
		{
			stone.state = 0;
			stone.Rotate (0.8f);
		}
	}

	void PlayClickSound ()
	{
		Sounds.instance.Play ("ClickDistinct", 0.6f, true);
	}
}
