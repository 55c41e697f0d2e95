/*
 * Runs a rotating-rings puzzle: the left and right controls turn the selected circle 60 degrees,
 * carrying any stone near its center, and tapping another circle selects it. After each turn
 * settles, the puzzle completes when every active stone lies near the shared center. busy guards
 * the rotation, so further turns and circle changes are ignored until RotationComplete runs.
 */
using UnityEngine;
using System.Linq;

public class HexagonView : Puzzle 
{
	/// <summary>
	/// Stones closer than this to a circle's center are re-parented to it and turn with it.
	/// </summary>
	private static float ROTATION_THRESHHOLD = 0.21f;
	/// <summary>
	/// Largest distance from center at which an active stone counts as placed.
	/// </summary>
	private static float ACTIVE_STONES_THRESHHOLD = 0.23f;

	private static string LEFT = "leftControl";
	private static string RIGHT = "rightControl";

	public HexagonCircle[] circles;
	public GameObject[] stones;
	public GameObject[] activeStones;

	public GameObject center;

	public Touchable leftControl;
	public Touchable rightControl;

	public Mesh onState;
	public Mesh offState;

    public GameObject leftButton;
    public GameObject rightButton;

    bool busy = false;

	int currentCircle;

	internal override void Init ()
	{
		base.Init ();

		foreach (HexagonCircle i in circles)
			i.main = this;

		// currentCircle starts at 0, so this deactivates then reactivates circle 0, leaving it
		// selected and gathering its stones.
		ChangeCircle (0);
	}

	internal override void OnUpdate (IPuzzlePart puzzlePart = null)
	{
		base.OnUpdate (puzzlePart);

		// Taps on the already selected circle, or during a rotation, change nothing; puzzlePart is
		// used as a HexagonCircle.
		if (currentCircle == (puzzlePart as HexagonCircle).Id || busy)
			return;

		ChangeCircle ((puzzlePart as HexagonCircle).Id);
	}

	public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		base.ReceiveComponentEvent (component, evt, value);
		
		if (component.componentId == LEFT)
			Rotate (-1);

		if (component.componentId == RIGHT)
			Rotate (1);
	}

	void Rotate (int direction)
	{
		if (busy)
			return;
		
		Sounds.instance.Play ("ClickDistinct", 0.5f, true, false);
		busy = true;
		
		// Turns by 60 times direction degrees about local z, so -1 gives -60; RotationComplete
		// then clears busy and checks the solution.
		LeanTween.rotateAroundLocal (circles [currentCircle].center, new Vector3 (0,0,1), 60 * direction, 0.4f).setEaseOutCirc ().setOnComplete (RotationComplete);
        PushButton (direction);
    }

    void PushButton (int direction)
    {
        // The button sinks 0.007 over 0.2 seconds, and the completion callback lifts it by the
        // same amount from where it then is, returning it to its start.
        var diff = 0.007f; 
        if (leftButton != null && direction == -1)
        {
            LeanTween.moveY(leftButton, leftButton.transform.position.y - diff, 0.2f).setEaseInCubic().setOnComplete(PushBackLeftBtn);
        }
        else if (rightButton != null && direction == 1)
        {
            LeanTween.moveY(rightButton, rightButton.transform.position.y - diff, 0.2f).setEaseInCubic().setOnComplete(PushBackRightBtn);
        }
    }

    void PushBackLeftBtn()
    {
        var diff = 0.007f;
        LeanTween.moveY(leftButton, leftButton.transform.position.y + diff, 0.2f);
    }

    void PushBackRightBtn()
    {
        var diff = 0.007f;
        LeanTween.moveY(rightButton, rightButton.transform.position.y + diff, 0.2f);
    }

    void RotationComplete ()
	{
		busy = false;
		CheckPuzzle ();
	}

	void ChangeCircle (int newCircle)
	{
		Sounds.instance.Play("Click", 0.5f, true, false);

		circles [currentCircle].Activate (false);
		circles [newCircle].Activate (true);

		currentCircle = newCircle;

		// Stones not within the threshold keep their current parent, even if that is another
		// circle.
		foreach (var i in stones) 
		{
			if ((Vector3.Distance (i.transform.position, circles [currentCircle].center.transform.position) < ROTATION_THRESHHOLD))
				i.transform.parent = circles [currentCircle].center.transform;
		}
	}

	void CheckPuzzle ()
	{
		// Any active stone farther than 0.23 from center keeps the puzzle open; isComplete
		// prevents a second completion.
		if (isComplete || activeStones.Any (element => Vector3.Distance (element.transform.position, center.transform.position) > ACTIVE_STONES_THRESHHOLD))
			return;
		
		circles [currentCircle].Activate (false);
		OnComplete ();
	}

	public override void SkipPuzzle ()
	{
		base.SkipPuzzle ();

		// Skipping moves no stones; it only picks onState or offState for each stone by its
		// current distance from center.
		foreach (var i in stones)
			i.GetComponent<MeshFilter> ().mesh = Vector3.Distance (i.transform.position, center.transform.position) < ACTIVE_STONES_THRESHHOLD ? onState : offState;

		circles [currentCircle].Activate (false);
		OnComplete ();
	}
}
