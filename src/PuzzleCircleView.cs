/*
 * Runs a puzzle of linked stone circles. The target event first slides the circle piece into
 * place; while busy is set, by this placement or any circle's turn, clicks on circles are ignored.
 * After every turn a circle calls OnUpdate, which completes the puzzle once every circle is back
 * at state 0. Opening hides the player's helmet, and Close restores its earlier visibility.
 */
using System.Linq;
using UnityEngine;

public class PuzzleCircleView: Puzzle
{
    private static string puzzleCircle = "PuzzleCircle02";
    private static string PUZZLE_CIRCLE_TARGET = "puzzleCircleTarget";

    public GameObject playerHelmet;
    public GameObject circlePiece;

    public StoneCircle[] circles;

    public bool busy;

    private bool helmetState;

    internal override void Init ()
    {
        base.Init();

        foreach (StoneCircle stoneCircle in circles)
        {
            stoneCircle.main = this;
        }
    }

    internal override void Open()
    {
        base.Open();
        helmetState = playerHelmet.activeInHierarchy;
        playerHelmet.SetActive(false);
    }

    internal override void Close()
    {
        base.Close();

        playerHelmet.SetActive(helmetState);
    }

    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
        base.ReceiveComponentEvent(component, evt, value);

        if (component.componentId == PUZZLE_CIRCLE_TARGET)
		{
            PlacePiece();
		}
	}

    void PlacePiece()
    {
        busy = true;

        LeanTween.moveLocal(circlePiece, new Vector3(-4.862348f, 0.41903f, -3.439374f), 0.6f)
            .setEaseOutCubic().setDelay(0.3f).setOnComplete(PiecePlaceComplete);
	}

    void PiecePlaceComplete()
    {
        busy = false;
        // Skipping becomes possible only after the piece has landed.
        canSkip = true;
        Sounds.instance.Play("stoneImpact", 1f);
    }

    internal override void OnUpdate ( IPuzzlePart puzzlePart = null )
    {
        base.OnUpdate(puzzlePart);

        if ( isComplete )
			return;
		
		if ( circles.Any ( circle => circle.state != 0 ) )
			return;

		OnComplete ();
	}


	public override void SkipPuzzle ()
	{
        base.SkipPuzzle();

        foreach (StoneCircle circle in circles)
		{
			// State 0 turns each circle to 180 degrees, and the end of each turn calls OnUpdate to
			// complete the puzzle.
			circle.state = 0;

			circle.Rotate();
		}
	}
}
