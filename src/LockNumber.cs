/*
 * A lock dial that moves one digit per click, ignoring clicks during its turn or over UI. After
 * each turn it wraps 10 back to 0 and asks its puzzle to recheck.
 */
using UnityEngine;

public class LockNumber : BaseComponent
{
	bool busy;

	[SerializeField]
	internal int currentNumber;

	internal Puzzle main;

	void OnMouseDown ()
	{
		if ( busy || Level.instance.IsPointerOverUIObject () )
			return;

		currentNumber++;

		Rotate ();
	}

	public void Rotate ()
	{
		Sounds.instance.Play ( "ClickDistinct", 0.5f, true );

		busy = true;

		// The angle is 53 plus 35.75 per digit; e.g. digit 2 gives 124.5, and digit 10 is then
		// reset to 53.
		LeanTween.rotateZ ( gameObject, 53 + currentNumber * 37 - currentNumber * 1.25f, 0.2f ).setOnComplete ( OnComplete );
	}

	void OnComplete ()
	{
		busy = false;

		if ( currentNumber == 10 )
		{
			currentNumber = 0;
			gameObject.transform.localRotation = Quaternion.Euler ( new Vector3 ( 0f, 0f, 53f ) );
		}

		if ( main != null )
			main.OnUpdate ();
	}
}
