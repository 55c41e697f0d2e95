/*
 * Runs a two-control lock: a slider that steps through notches and a button whose value opens the
 * next stretch of slider travel. Each frame Update turns the slider's place into sliderPos and
 * lets the button be used only while the slider rests on a notch. When the button stops,
 * UpdateObsticles widens the slider's bounds only if the button value is near the threshold for
 * the current notch. Button progress also spins the rings, and a slider near the far end completes
 * the puzzle.
 */
using UnityEngine;

public class CageView : Puzzle
{
    public GameObject[] rings;
	public float[] initialRotations;

    public Slider lockPuzzleSlider;
    public Slider lockPuzzleButton;

    /// <summary>
    /// Slider Y for each notch; indices 0 to 5 are read, so six entries are needed.
    /// </summary>
    public float[] positions;


    const float sliderThreshold_12 = 20f;
    const float sliderThreshold_23 = 40f;
    const float sliderThreshold_34 = 60f;
    const float sliderThreshold_45 = 80f;

	/// <summary>
	/// Each value is matched within plus or minus 2, exclusive; e.g. 12.5 accepts 10.5 to 14.5.
	/// </summary>
	const float buttonThreshold_12 = 95.5f;
	const float buttonThreshold_23 = 12.5f;
	const float buttonThreshold_34 = 74.5f;
	const float buttonThreshold_45 = 41.5f;

    /// <summary>
    /// Notch the slider last rested at, 0 to 4, or -1 while between notches.
    /// </summary>
    private int sliderPos = 0;

    private Vector3 startPos;
    private Vector3 endPos;

    internal override void Init ()
	{
        base.Init();

        startPos = lockPuzzleSlider.transform.localPosition;
        endPos = lockPuzzleSlider.transform.localPosition;

        // The two references differ only in Y; UpdateSliderState measures progress by their vector
        // magnitudes.
        startPos.y = positions[0];
        endPos.y = positions[5];

		UpdateObsticles ( lockPuzzleButton.value );
	}

    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
    {
        base.ReceiveComponentEvent(component, evt, value);

        if ( component.componentId == "lockPuzzleButton" )
        {
			if ( isComplete )
				return;

			if ( evt == BaseComponent.ComponentEventType.Stop )
			{
				UpdateObsticles ( lockPuzzleButton.value );
			}
			
			for ( int i = 0; i < rings.Length; i++ )
			{
				// Each ring turns through 350 degrees over the button's full progress, starting
				// from its own angle.
				float r = Mathf.Lerp ( initialRotations[i], initialRotations[i] + 350f, component.progress );
				rings[i].transform.localRotation = Quaternion.Euler ( 90, r, 15 );
			}
        }
    }

    void Update ()
    {
		if ( isComplete )
			return;

        UpdateSliderState ();
    }

    void UpdateObsticles ( float buttonProgress )
    {
        // A value under 1 allows travel only between positions 0 and 1, and only while the slider
        // is at notch 0 or 1.
        if ( buttonProgress < 1f && ( sliderPos == 0 || sliderPos == 1 ) )
		{
				lockPuzzleSlider.startPosition.y = positions[0];
				lockPuzzleSlider.endPosition.y = positions[1];
		}

		else if ( buttonProgress > ( buttonThreshold_12 - 2f ) && buttonProgress < ( buttonThreshold_12 + 2f ) && ( sliderPos == 1 || sliderPos == 2 ) )
		{
			lockPuzzleSlider.startPosition.y = positions[1];
			lockPuzzleSlider.endPosition.y = positions[2];
		}

		else if ( buttonProgress > ( buttonThreshold_23 - 2f ) && buttonProgress < ( buttonThreshold_23 + 2f ) && ( sliderPos == 2 || sliderPos == 3 ) )
		{
			lockPuzzleSlider.startPosition.y = positions[2];
			lockPuzzleSlider.endPosition.y = positions[3];
		}	 

		else if ( buttonProgress > ( buttonThreshold_34 - 2f ) && buttonProgress < ( buttonThreshold_34 + 2f ) && ( sliderPos == 3 || sliderPos == 4 ) )
		{
			lockPuzzleSlider.startPosition.y = positions[3];
			lockPuzzleSlider.endPosition.y = positions[4];
		}

		else if ( buttonProgress > ( buttonThreshold_45 - 2f ) && buttonProgress < ( buttonThreshold_45 + 2f ) && sliderPos == 4 )
		{
			lockPuzzleSlider.startPosition.y = positions[4];
			lockPuzzleSlider.endPosition.y = positions[5];
		}
		else
		{
			// No threshold matched, so start and end collapse onto the current notch and the
			// slider cannot move.
			lockPuzzleSlider.startPosition.y = positions[sliderPos];
			lockPuzzleSlider.endPosition.y = positions[sliderPos];
		}
    }

    void UpdateSliderState ()
    {
        // Progress is 0 to 100 on the magnitude scale; e.g. halfway gives v = 50, which is in no
        // band, so sliderPos becomes -1.
        float v = Mathf.InverseLerp ( startPos.magnitude, endPos.magnitude, lockPuzzleSlider.transform.localPosition.magnitude );
        v *= 100f;

        // Bands are not centred: notch 1 accepts v between 17 and 21.85, exclusive.
        if ( v < 1f )
            sliderPos = 0;
        else if ( v > ( sliderThreshold_12 - 3f ) && v < ( sliderThreshold_12 + 1.85f ) )
            sliderPos = 1;
        else if ( v > sliderThreshold_23 - 2.1f && v < ( sliderThreshold_23 + 1.9f ) )
            sliderPos = 2;
        else if ( v > sliderThreshold_34 - 2.1f && v < ( sliderThreshold_34 + 1.9f ) )
            sliderPos = 3;
        else if ( v > sliderThreshold_45 - 2.3f && v < ( sliderThreshold_45 + 2f ) )
            sliderPos = 4;
        else if ( v > 97.75f )
        {
            // sliderPos keeps its last value here, and Update stops once isComplete is set.
            OnComplete ();
        }
        else
            sliderPos = -1;

        lockPuzzleButton.Enable ( sliderPos != -1, true );
    }

    public GameObject[] dolphins;

    internal override void Open ()
    {
        base.Open();

        foreach ( GameObject go in dolphins )
        {
            go.SetActive( false );
        }
    }

    internal override void Close ()
    {
        base.Close();

        foreach ( GameObject go in dolphins )
        {
            go.SetActive( true );
        }
    }

	public override void SkipPuzzle ()
	{
        base.SkipPuzzle();

        // Opens travel to the final position and targets it, so the slider moves to the end.
        lockPuzzleSlider.endPosition.y = positions[5];
        lockPuzzleSlider.targetPosition = lockPuzzleSlider.endPosition;
	}
}
