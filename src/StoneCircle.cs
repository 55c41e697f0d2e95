/*
 * A clickable circle that advances its own state and that of each connected circle, turning each
 * one. The angle is 180 plus 90 per state, so state 1 gives 270. State 4 resets to 0 with a fixed
 * rotation, and each finished turn asks the puzzle to recheck.
 */
using UnityEngine;

public class StoneCircle : MonoBehaviour
{
	public int state;
	public StoneCircle [] connected;

	internal Puzzle main;

	void OnMouseDown ()
	{
		if ( ( (PuzzleCircleView)main ).busy || Level.instance.IsPointerOverUIObject () )
			return;

        Sounds.instance.Play("concreteMove2", 0.5f, true);

		state++;

		Rotate ();

		RotateConnected ();
	}

	void RotateConnected ()
	{
		foreach ( StoneCircle stoneCircle in connected )
		{
			stoneCircle.state++;
			stoneCircle.Rotate ();
		}
	}

	public void Rotate ()
	{
		( (PuzzleCircleView)main ).busy = true;

		LeanTween.rotateZ ( gameObject, 180 - ( state * -90 ), 0.3f ).setEaseOutCirc ().setOnComplete ( OnComplete );
	}

	void OnComplete ()
	{
		( (PuzzleCircleView)main ).busy = false;

		if ( state == 4 )
		{
			state = 0;
			gameObject.transform.localRotation = Quaternion.Euler ( new Vector3 ( -115, -50, 0f ) );
		}

        if (main != null)
            main.OnUpdate();
	}
}
