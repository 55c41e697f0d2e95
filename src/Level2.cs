/*
 * The controller for the second level, which chains its puzzles. The circle puzzle raises the
 * stairs. The lock puzzle opens the table, exposing the gem. Using the gem opens the shaft view,
 * whose completion opens the hatch and the exit. Selecting the helmet item shows the helmet model,
 * and selecting the stone circle enables its target; deselecting undoes either. The exit works
 * only while the helmet item is held and its model is shown. Otherwise the exit click is reset so
 * it can be tried again.
 */
using UnityEngine;
using UnityEngine.AI;
using System;

public class Level2 : Level
{
	/// <summary>
	/// CIRCLE_PUZZLE_VIEW and CIRCLE_PUZZLE are both 0 but index views and interactables
	/// respectively, as do SHAFT_VIEW and SHAFT.
	/// </summary>
	private static int
		STAIRS_CUT_SCENE = 7,
		CIRCLE_PUZZLE_VIEW = 0,
		CIRCLE_PUZZLE = 0,
		SHAFT_VIEW = 1,
		LOCK_VIEW = 4,

		SHAFT = 1,
		TABLE = 2,
		CHAIR = 3,
		EXIT = 7,
		CLIMB_UP = 8,
		CLIMB_DOWN = 9,

		END_CUT_SCENE = 9,

		STAIRS_AREA = 112,
		FULL_LEVEL2_AREA = 368;

	private static string
		PUZZLE_CIRCLE_TARGET = "puzzleCircleTarget",
		PUZZLE_CIRCLE_PICKUP = "puzzleCircle001",
		HELMET_ITEM = "Helmet02",
		STONE_CIRCLE_ITEM = "PuzzleCircle02",
		GEM_TARGET = "hatchCap",
		BOY_CHARACTER_TARGET = "boy",
		HELMET_PICKUP_TARGET_ID = "helmet";

	private bool doUpdate;
	private bool hasPlayerModelBeenLowered;
	public Puzzle lockViewPuzzle;
	public GameObject levelOneShadowHider;
	public GameObject[] stairs;
	public ParticleSystem[] stones;
	public GameObject hatch;
	public GameObject leftDoor;
	public GameObject rightDoor;
	public GameObject gemUsed;
	public GameObject helmet;
	public GameObject playerMesh;
	public BaseComponent tablePhoto;
	public BaseComponent gem;
	public BaseComponent tableLock;
	public BaseComponent puzzleCircleTarget;
	public BaseComponent boy;
	public BaseComponent spyGlassChair;
	public BaseComponent spyGlassTable;
	public BaseComponent glimpseChair;
	public BaseComponent glimpseBoy;
	public BaseComponent glimpseTable;
	public BaseComponent helmetReactor;
	public Transform endLadderBottom;
	/// <summary>
	/// Becomes true only when the hatch tween finishes. It decides whether deselecting the helmet
	/// brings its hint back.
	/// </summary>
	private bool hatchOpen;

	public override void Init ()
	{
		base.Init ();
		levelOneShadowHider.SetActive (true);
		EnableInteractable (EXIT, false);
		EnableInteractable (CLIMB_UP, false);
		EnableInteractable (CLIMB_DOWN, false);
		EnableInteractable (TABLE, false);
		EnableInteractable (CHAIR, false);
		helmetReactor.hintEnabled = false;
	}

	internal override void HandleInventoryEvent (EventManager.InventoryEventType type, InventoryItem item)
	{
		base.HandleInventoryEvent (type, item);

		if (type == EventManager.InventoryEventType.Select)
		{
			if (item.type == HELMET_ITEM)
			{
				// The helmet hint is hidden while the helmet is selected and returns on deselect
				// only once the hatch is open.
				helmetReactor.hintEnabled = false;
				helmet.SetActive (true);
			}
			else if (item.type == STONE_CIRCLE_ITEM)
			{
				puzzleCircleTarget.Enable (true);
			}
		}

		if (type == EventManager.InventoryEventType.Deselect)
		{
			if (item.type == HELMET_ITEM)
			{
				helmet.SetActive (false);
				if (hatchOpen)
				{
					helmetReactor.hintEnabled = true;
				}
			}
			else if (item.type == STONE_CIRCLE_ITEM)
			{
				puzzleCircleTarget.Enable (false);
			}
		}
	}

	void ShowStairs ()
	{
		EnableView (CIRCLE_PUZZLE_VIEW, false);
		EnableInteractable (CIRCLE_PUZZLE, false);
		EnableInteractable (CLIMB_UP);
		EnableInteractable (CLIMB_DOWN);
		EnableInteractable (TABLE);
		EnableInteractable (CHAIR);
		StairsMoveEffects ();

		for (int i = 0; i < stairs.Length; i++)
		{
			// Each stair starts 0.3 seconds after the previous one: 0.25, 0.55, 0.85 seconds and
			// so on, each playing the concrete sound as it starts.
			LeanTween.moveLocalY (stairs [i], -3.777981f, 3f).setEase (LeanTweenType.easeOutBack).setDelay (0.25f + i * 0.3f).setOnStart (OnStairsMoveStart);
		}

		SetWalkableAreas (STAIRS_AREA);
		player.transform.localRotation = Quaternion.Euler (new Vector3 (0f, -145f, 0f));
		playerModel.SetActive (true);
		boy.hintEnabled = true;
	}

	void OnStairsMoveStart ()
	{
		Sounds.instance.Play ("concreteMove", 0.7f);
	}

	void StairsMoveEffects ()
	{
		Invoke ("ShakeCamera", 0.7f);

		foreach (ParticleSystem stone in stones)
		{
			stone.Play ();
		}
	}

	void ShakeCamera ()
	{
		gameCamera.Shake (4.5f, 0.03f, 0.03f);
	}

	internal override void HandlePuzzleEvent (EventManager.PuzzleEventType type, Puzzle puzzle, object data)
	{
		base.HandlePuzzleEvent (type, puzzle, data);

		switch (type)
		{
			case EventManager.PuzzleEventType.Complete:
				{
					if (puzzle.id == CIRCLE_PUZZLE_VIEW)
					{
						// The cutscene and ShowStairs both use a 1 second delay, so the stairs
						// begin moving as the cutscene starts.
						ShowCutScene (STAIRS_CUT_SCENE, 1f, true);
						Invoke ("ShowStairs", 1f);
                        AnalyticsManager.TrackCustomEvent(AnalyticsManager.SOLVE_CYLINDER_PUZZLE);
                    }
					else if (puzzle.id == SHAFT_VIEW)
					{
						Invoke ("OpenHatch", 1f);
                        AnalyticsManager.TrackCustomEvent(AnalyticsManager.OPEN_HATCH);
                    }
					else if (puzzle.id == LOCK_VIEW)
					{
						Invoke ("OpenTable", 1f);
                        AnalyticsManager.TrackCustomEvent(AnalyticsManager.SOLVE_LOCK_NUMBER_PUZZLE);
                    }
				}
				break;
		}
	}

	public override void ReceiveComponentEvent (BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		base.ReceiveComponentEvent (component, evt, value);

		if (component.componentId == GEM_TARGET)
		{
			// The 1.6 second wait leads to GemUsed. That opens the shaft view and taps the hatch
			// rotator another 0.5 seconds later.
			Invoke ("GemUsed", 1.6f);
		}
		else if (component.componentId == PUZZLE_CIRCLE_PICKUP)
		{
			puzzleCircleTarget.Enable (true);
		}
		else if (component.componentId == BOY_CHARACTER_TARGET && evt == BaseComponent.ComponentEventType.Action)
		{
			EnableSecondFloorHints ();
		}
		else if (component.componentId == BOY_CHARACTER_TARGET && evt == BaseComponent.ComponentEventType.Give)
		{
			EnableTableLockHint ();
			lockViewPuzzle.canSkip = true;

            AnalyticsManager.TrackCustomEvent(AnalyticsManager.GIVE_MONOCLE);
        }
		else if (component.componentId == PUZZLE_CIRCLE_TARGET)
		{
            AnalyticsManager.TrackCustomEvent(AnalyticsManager.USE_PUZZLE_CYLINDER_PIECE);
        }
		else if (component.componentId == HELMET_PICKUP_TARGET_ID)
		{
			AnalyticsManager.TrackCustomEvent(AnalyticsManager.GET_HELMET);
		}
	}

	void EnableSecondFloorHints ()
	{
		spyGlassChair.hintEnabled = true;
		spyGlassTable.hintEnabled = true;
		glimpseBoy.hintEnabled = true;
		glimpseChair.hintEnabled = true;
	}

	void EnableTableLockHint ()
	{
		tableLock.hintEnabled = true;
	}

	void GemUsed ()
	{
		OpenView (SHAFT_VIEW, false);
		Invoke ("TapRotator", 0.5f);

        AnalyticsManager.TrackCustomEvent(AnalyticsManager.USE_GEM);
    }

	void TapRotator ()
	{
		hatch.GetComponent<Rotator> ().OnTap ();
	}

	void OpenHatch ()
	{
		EnableInteractable (SHAFT, false);
		// The hatch waits 1 second and then moves for 1.4 seconds, so hatchOpen becomes true at
		// about 2.4 seconds. The gem is destroyed earlier, at 2 seconds.
		LeanTween.moveLocalZ (hatch, -3.336f, 1.4f).setEaseInCubic ().setOnComplete (HatchOpened).setDelay (1f).setOnStart (() => {
			Sounds.instance.Play ("metalClingLong", 1f);
		});
		Invoke ("DestroyGem", 2f);
		EnableExit ();
		OpenMainCamera (false);
	}

	void DestroyGem ()
	{
		Destroy (gemUsed);
	}

	void HatchOpened ()
	{
		hatchOpen = true;
	}

	void EnableExit ()
	{
		// The helmet hint is shown only if the helmet model is not already displayed.
		if (!helmet.activeSelf)
		{
			helmetReactor.hintEnabled = true;
		}
		EnableInteractable (EXIT);
	}

	void OpenTable ()
	{
		tableLock.Kill ();
		// The left door's completion enables the photo, the gem and their hints. The right door
		// carries the sound when it starts.
		LeanTween.moveLocalZ (leftDoor, -0.8f, 0.4f).setEaseOutCubic ().setOnComplete (TableOpened).setDelay (1f);
		LeanTween.moveLocalZ (rightDoor, 0.04292f, 0.4f).setEaseOutCubic ().setDelay (1f).setOnStart (()=> {
			Sounds.instance.Play ("metalCling", 1f);
		});
		OpenMainCamera (false);
	}

	void TableOpened ()
	{
		tablePhoto.Enable (true);
		gem.Enable ();
		gem.hintEnabled = true;
		glimpseTable.hintEnabled = true;
	}

	/// <summary>
	/// Left empty without calling the base, so the base pre-exit behaviour does not run for this
	/// level.
	/// </summary>
	internal override void PreExit ()
	{
	}

	internal override void InteractPreExit ()
	{
		base.InteractPreExit ();
		DeactivateHint ();

		// Both conditions are needed: the helmet item is in the inventory, and the helmet model is
		// active, which happens when the item is selected. The walk starts at 0.2 seconds and
		// LevelComplete follows at 4 seconds.
		if (Inventory.instance.GetItemOfType (HELMET_ITEM) != null && helmet.activeInHierarchy)
		{
			Invoke ("EndLevelSequence", 0.2f);
			Invoke ("LevelComplete", 4f);
		}
		else
		{
			isExitClicked = false;
		}
	}

	void EndLevelSequence ()
	{
		// Widens the walkable area so the agent can reach the ladder bottom. It then turns the
		// player and lowers the mesh by 0.7 units.
		SetWalkableAreas (FULL_LEVEL2_AREA);
		NavMeshAgent agent = player.GetComponent<NavMeshAgent> ();
		agent.SetDestination (endLadderBottom.position);
		agent.isStopped = false;
		LeanTween.rotate (player, new Vector3 (0f, -77f, 0f), 0.3f).setDelay (0.2f).setEaseOutCubic ();
		LeanTween.moveLocal (playerMesh, playerMesh.transform.localPosition - new Vector3 (0f, 0.7f, 0f), 0.3f).setDelay (0.3f);
	}

	public override void SetCompleteState ()
	{
		base.SetCompleteState ();

		// Uses the same z positions that OpenTable tweens the table doors to.
		leftDoor.transform.localPosition = new Vector3 (leftDoor.transform.localPosition.x, leftDoor.transform.localPosition.y, -0.8f);
		rightDoor.transform.localPosition = new Vector3 (rightDoor.transform.localPosition.x, rightDoor.transform.localPosition.y, 0.04292f);
	}
}
