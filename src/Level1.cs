/*
 * The controller for the first level. At start it disables the exit, handle and screw
 * interactables. It can also run a tutorial, which, while active, overrides options, hints, the
 * help button, walking and zoom. Finishing the door lock opens the door and the exit room.
 * Finishing the stone puzzle moves the stones aside and enables the handle. Finishing any other
 * puzzle drops the bars and opens the screw room. Component events here only feed analytics.
 */
using UnityEngine;

public class Level1 : Level
{
	/// <summary>
	/// View ids, interactable indices and walkable-area values are separate number spaces, so
	/// shared values such as DOOR_VIEW and DOOR both being 5 do not collide.
	/// </summary>
	private static int
		DOOR_VIEW = 5,
		STONE_VIEW = 3,
		DOORLOCK_VIEW = 7,
		STONE_CUTSCENE_VIEW = 8,
		BARS_CUTSCENE_VIEW = 9,

		SCREW = 2,
		STONE = 3,
		HANDLE = 4,
		DOOR = 5,
		CONTAINER = 0,
		EXIT = 8,

		SCREW_ROOM_AREA = 9,
		EXIT_ROOM_AREA = 521;

	private static string
		COCONUT_ID = "coconut",
		HANDLE_ID = "handle",
		FISHERMAN_ID = "fisherman";

	public GameObject smallStone;
	public GameObject bigStone;
	public GameObject door;
	public GameObject[] bars;
	public BaseComponent yellowGlimpse;
	public BaseComponent corkscrew;
	public BaseComponent handleStone;
	public ParticleSystem stoneParticles;
	public Tutorial tutorial;
	public Interactable walkSpot;
	public bool canStartTutorial = true;

	public override void Init ()
	{
		base.Init ();
		EnableInteractable (EXIT, false);
		EnableInteractable (HANDLE, false);
		EnableInteractable (SCREW, false);

		// The tutorial runs only if it is assigned and canStartTutorial is set, and the help
		// button is hidden while it runs.
		if (tutorial != null && canStartTutorial)
		{
			tutorial.Init (this, LevelUI.instance.tutorialBox);
			tutorial.StartTutorial ();
			LevelUI.instance.HideHelpButton();
		}
	}

	public override bool CanShowOptions ()
	{
		if (tutorial != null && tutorial.active && !tutorial.paused)
		{
			return tutorial.CanShowOptions ();
		}

		return base.CanShowOptions ();
	}

	public override void Zoom (bool direction = true)
	{
		// The tutorial saves its state before the base zoom. Its back button state is restored
		// afterwards only when direction is true.
		if (tutorial != null && tutorial.active)
		{
			tutorial.SaveLoad (direction);
		}

		base.Zoom (direction);

		if (direction && tutorial != null && tutorial.active)
		{
			tutorial.LoadBackButtonState ();
		}
	}

	public override bool CanShowHelpButton ()
	{
		if (tutorial != null && tutorial.active && !tutorial.paused)
		{
			return false;
		}
		return base.CanShowHelpButton ();
	}

	public override bool CanShowHint ()
	{
		if (tutorial != null && tutorial.active && !tutorial.paused)
		{
			return false;
		}
		return base.CanShowHint ();
	}

	public override bool CanWalk (Interactable interactable = null)
	{
		// While the tutorial is active it can veto a walk. If the walk is allowed and a target was
		// passed in, the tutorial is told which target was clicked.
		if (tutorial != null && tutorial.active)
		{
			if (!tutorial.CanWalk (interactable))
			{
				return false;
			}
			else if (interactable != null)
			{
				tutorial.TargetClicked (interactable);
			}
		}

		return base.CanWalk();
	}

	void DropBars ()
	{
		Invoke ("ShakeCameraCustom", 1f);

		for (int i = 0; i < bars.Length; i++)
		{
			// The bars are staggered by 0.4 seconds, so three bars start at 0.4, 0.8 and 1.2
			// seconds. Each plays its scrape sound as it starts, and the camera shakes at 1
			// second.
			LeanTween.moveLocalY (bars [i], -3.55f, 2f).setEase (LeanTweenType.easeInCirc).setDelay (0.4f + i * 0.4f).setOnStart (()=> {
				Sounds.instance.Play ("deepScrapeReverse", 1.5f);
			});
		}

		SetWalkableAreas (SCREW_ROOM_AREA);
		EnableInteractable (SCREW, true);
		yellowGlimpse.hintEnabled = true;
		corkscrew.hintEnabled = true;

        AnalyticsManager.TrackCustomEvent(AnalyticsManager.LOWER_BARS);
	}

	void ShakeCameraCustom ()
	{
		gameCamera.Shake (5f, 0.02f, 0.02f);
	}

	public override void ReceiveComponentEvent (BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		base.ReceiveComponentEvent (component, evt, value);

		if (component.componentId == COCONUT_ID)
		{
			AnalyticsManager.TrackCustomEvent (AnalyticsManager.GET_COCONUT);
		}
		else if (component.componentId == HANDLE_ID)
		{
			AnalyticsManager.TrackCustomEvent (AnalyticsManager.GET_HANDLE);
		}
		else if (component.componentId == FISHERMAN_ID && evt == BaseComponent.ComponentEventType.Give)
		{
			AnalyticsManager.TrackCustomEvent (AnalyticsManager.GIVE_COCONUT);
		}
	}

    internal override void HandlePuzzleEvent(EventManager.PuzzleEventType type, Puzzle puzzle, object data)
	{
		base.HandlePuzzleEvent (type, puzzle, data);

		switch (type)
		{
			case  EventManager.PuzzleEventType.Complete:
				{
					// Only the door lock and stone views are named; any other completed puzzle
					// takes the bars branch. That branch hides the back button and starts the
					// cutscene and its effect after the same 1 second.
					if (puzzle.id == DOORLOCK_VIEW)
					{
						Invoke ("OpenDoor", 2f);
					}
					else
					{
						HideBackButton ();
						Invoke (puzzle.id == STONE_VIEW ? "ShowStone" : "DropBars", 1f);
						ShowCutScene (puzzle.id == STONE_VIEW ? STONE_CUTSCENE_VIEW : BARS_CUTSCENE_VIEW, 1f, true);
					}
				}
				break;
		}
	}

	void OpenDoor ()
	{
		EnableInteractable (DOOR, false);
		Sounds.instance.Play ("DoorCreak2", 0.6f);
		LeanTween.rotateAroundLocal (door, Vector3.forward, 70f, 2).setEaseOutBack ();
		// The exit becomes usable 1 second into the 2 second door swing.
		Invoke ("DoorOpened", 1f);
		OpenMainCamera (false);
		SetWalkableAreas (EXIT_ROOM_AREA);

        AnalyticsManager.TrackCustomEvent(AnalyticsManager.OPEN_DOOR);
	}

	void DoorOpened ()
	{
		EnableInteractable (EXIT, true);
	}

	void ShowStone ()
	{
		LeanTween.moveLocalZ (bigStone, 1.4f, 5f).setEase (LeanTweenType.easeInOutCubic);
		LeanTween.moveLocalZ (smallStone, 2.1f, 5f).setEase (LeanTweenType.easeInOutCubic);
		EnableInteractable (STONE, false);
		EnableInteractable (HANDLE, true);
		handleStone.Enable (true);
		stoneParticles.Play ();
		// The shake is delayed 0.8 seconds, while the stone-moving sound plays when that delay
		// call starts.
		LeanTween.delayedCall (0.8f, ShakeCamera).setOnStart (OnStoneMoveStart);

        AnalyticsManager.TrackCustomEvent(AnalyticsManager.SOLVE_STONE_PUZZLE);
	}

	void OnStoneMoveStart ()
	{
		Sounds.instance.Play ("concreteMove", 1.5f);
	}

	void ShakeCamera ()
	{
		gameCamera.Shake (3f, 0.04f, 0.04f);
	}

	internal override void PreExit ()
	{
		base.PreExit ();
	}

	internal override void OpenViewComplete ()
	{
		base.OpenViewComplete ();

		// Opening the door view also activates the container interactable at index 0.
		if (currentView != null && currentView.id == DOOR_VIEW)
		{
			interactables [CONTAINER].Activate ();
		}
	}

	public override void SetCompleteState ()
	{
		base.SetCompleteState ();

		// Puts the bars at the -3.55 that DropBars tweens to, and the stones at the z values
		// ShowStone uses, skipping all animation.
		foreach (GameObject bar in bars)
		{
			Vector3 pos = bar.transform.localPosition;
			pos.y = -3.55f;
			bar.transform.localPosition = pos;
		}

		bigStone.transform.localPosition = new Vector3 (bigStone.transform.localPosition.x, bigStone.transform.localPosition.y, 1.4f);
		smallStone.transform.localPosition = new Vector3 (smallStone.transform.localPosition.x, smallStone.transform.localPosition.y, 2.1f);
	}
}
