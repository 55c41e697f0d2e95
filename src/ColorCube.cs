/*
 * Models a cube that turns a quarter turn per click and then calls its owning puzzle's OnUpdate.
 * state counts quarter turns, and busy blocks clicks while a turn animates.
 */
using UnityEngine;

public class ColorCube : MonoBehaviour 
{
	bool busy = false;
	
	internal int state;
	
	internal Puzzle main;
	
	public void Rotate ()
	{
		busy = true;

		LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, state * 90), 0.4f).setEase (LeanTweenType.easeOutBack).setOnComplete (OnComplete);
    }

	internal void Randomize ()
	{
		// Integer Random.Range excludes the upper bound, so a cube starts at 1 or 2, never at 0.
		state = Random.Range (1,3);
		gameObject.transform.localRotation = Quaternion.Euler (new Vector3 (0,0,state * 90));
	}

	private void OnComplete ()
	{		
		busy = false;

		// A fourth quarter turn looks like 0 degrees, so 3 plus a click gives 4, which wraps to 0.
		if (state == 4)
		{
			state = 0;
			gameObject.transform.localRotation = Quaternion.Euler (new Vector3 (0,0,0));
		}

		if (main != null)
			main.OnUpdate ();
	}

    private void OnMouseDown()
    {
        if (busy || Level.instance.IsPointerOverUIObject())
            return;
        
        Sounds.instance.Play("ClickDistinct", 0.7f, true, false);

        state++;

        Rotate();
    }
}
