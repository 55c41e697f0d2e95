/*
 * First steps of level 1. Each step shows the message "tutorial<n>" (n from 1) in the tutorial box
 * and points the hint arrow at the step's target: first the level's walk spot, then targets in
 * order. While a step is up, only its target can be walked to; a tap on it hides the message and
 * arrow and pauses the tutorial, so normal play rules apply until the next step comes up. After
 * the last target the tutorial ends and gives the help button back.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
	public Interactable[] targets = new Interactable[0];

	public bool active;
	public bool paused;

	static float START_DELAY = 1f;
	static float STEP_DELAY = 2f;

	Level1 level;
	TextBox box;
	int step;
	bool stepShown;
	bool boxSaved;
	bool backButtonState;

	public void Init (Level1 l, TextBox tutorialBox)
	{
		level = l;
		box = tutorialBox;
		CancelInvoke ();
		step = 0;
		stepShown = false;
		boxSaved = false;
		active = false;
		paused = false;
	}

	/// <summary>
	/// The first step waits a moment, so the level's start (LevelUI.Clear, ShowUI) is done first.
	/// </summary>
	public void StartTutorial ()
	{
		active = true;
		paused = false;
		step = 0;
		Invoke ("ShowStep", START_DELAY);
	}

	Interactable GetTarget (int n)
	{
		if (level.walkSpot != null)
		{
			if (n == 0)
			{
				return level.walkSpot;
			}
			n--;
		}
		return n < targets.Length ? targets [n] : null;
	}

	int StepCount ()
	{
		return targets.Length + (level.walkSpot != null ? 1 : 0);
	}

	void ShowStep ()
	{
		if (!active)
		{
			return;
		}

		if (step >= StepCount ())
		{
			EndTutorial ();
			return;
		}

		paused = false;
		stepShown = true;
		box.Show (Language.GetText ("tutorial" + (step + 1)), 0, false);
		PointArrow ();
	}

	void PointArrow ()
	{
		Transform target = GetTarget (step).transform;
		Transform loc = target.Find ("HintLocation");
		LevelUI.instance.ShowHintArrow (loc != null ? loc : target);
	}

	/// <summary>
	/// While a step is up, options would cover its message and arrow.
	/// </summary>
	public bool CanShowOptions ()
	{
		return !stepShown;
	}

	/// <summary>
	/// While a step is up only its target may be walked to; the floor and other targets are refused.
	/// </summary>
	public bool CanWalk (Interactable interactable)
	{
		if (paused)
		{
			return true;
		}
		return stepShown && interactable != null && interactable == GetTarget (step);
	}

	public void TargetClicked (Interactable interactable)
	{
		if (paused || !stepShown || interactable != GetTarget (step))
		{
			return;
		}

		stepShown = false;
		box.Hide (false);
		LevelUI.instance.HideHintArrow ();
		step++;

		if (step >= StepCount ())
		{
			EndTutorial ();
			return;
		}

		paused = true;
		Invoke ("ShowStep", STEP_DELAY);
	}

	void EndTutorial ()
	{
		CancelInvoke ();
		active = false;
		paused = false;
		if (stepShown)
		{
			stepShown = false;
			box.Hide (false);
			LevelUI.instance.HideHintArrow ();
		}

		if (level.CanShowHelpButton ())
		{
			LevelUI.instance.ShowHelpButton ();
		}
	}

	/// <summary>
	/// false: the level goes behind the menu; the back button's state is kept and the message and
	/// arrow are put away. true: the level is back; the message and arrow return.
	/// </summary>
	public void SaveLoad (bool direction)
	{
		if (!direction)
		{
			backButtonState = LevelUI.instance.backButton.activeSelf;
			if (!boxSaved)
			{
				box.Activate (false);
				boxSaved = true;
			}
			LevelUI.instance.HideHintArrow ();
		}
		else
		{
			if (boxSaved)
			{
				box.Activate (true);
				boxSaved = false;
			}
			if (stepShown)
			{
				PointArrow ();
			}
		}
	}

	/// <summary>
	/// Puts the back button as it was before the menu, whatever the level's Zoom did to it.
	/// </summary>
	public void LoadBackButtonState ()
	{
		if (backButtonState)
		{
			LevelUI.instance.ShowBackButton ();
		}
		else
		{
			LevelUI.instance.HideBackButton ();
		}
	}
}
