/*
 * Drives a level's item-and-puzzle sequence: component events for pickups and placements,
 * inventory selects and puzzle completions each advance the state and switch on the next hints.
 * Picking up both tiles and placing them raises the platform and sends the elevator up. Solving
 * the electric puzzle makes the lever send it down, and the down run ends the level. The bool
 * flags, the tile counter and elevatorDirection are shared between these handlers and the
 * LeanTween callbacks, so elevatorDirection must be set before MoveElevator runs.
 */
using UnityEngine;

public class Level4 : Level
{
	static string WOODEN_BAR_TARGET = "woodenBarTarget";
	static string TILES_TARGET = "tilesTarget";
	static string LEVER = "lever";

	/// <summary>
	/// These view ids are matched against puzzle.id in HandlePuzzleEvent, alongside the CHIMNEY and
	/// ELEVATOR indices below.
	/// </summary>
	static int ROOF_DOORLOCK_VIEW = 5;
	static int ELECTRIC_PUZZLE_VIEW = 8;

	/// <summary>
	/// Indices into views and interactables; the same number can address an entry in both lists.
	/// </summary>
	static int WOODENBAR = 1;
	static int CHIMNEY = 2;
	static int GIRL = 3;
	static int DOOR = 4;
	static int LOCKPICK = 5;
	static int GEAR = 6;
	static int ELEVATOR = 7;
	static int ELECTRIC_PUZZLE = 8;

	static int CHIMNEY_AREA = 57;

	static int ELEVATOR_CUT_SCENE = 9;
	
	static string TILES1_ITEM = "Tiles041";
	static string TILES2_ITEM = "Tiles042";
	static string LOCKPICK_ITEM = "Lockpick04";

	static string LOCKPICK_TARGET = "lockpickTarget";
	static string WOODEN_BAR_PICKUP_TARGET = "woodenBar";
	static string CHEST_OPEN_TARGET = "openRedBox";
	static string UMBRELLA_PICKUP_TARGET = "umbrella";
	static string PLIERS_PICKUP_TARGET = "pliers";

	static string tilesPickupTarget1 = "tiles001";
	static string tilesPickupTarget2 = "tiles002";

	static string UMBRELLA_GIRL_ID = "umbrellaGirl";

	public GameObject[] levelPointLights;
	public Touchable checsOpenTarget;
	public Touchable umbrellaPickupTarget;
	public Touchable redChestGlimpse;
	public Touchable planksPlaceTarget;
	public Character girlChar;
	public Slider chimneyLockSlider1;
	public Slider chimneyLockSlider2;
	public Touchable pliersPickupTarget;
	public Touchable chimneyGlimpse;
	public Touchable doorLockpickTarget;
	public Touchable tilesPlaceTarget;
	public Slider elevatorSlider;
	public Slider[] doorLockPins;
	public Touchable electricPuzzleOpenTarget;

	bool firstTilePlaced;
	bool secondTilePlaced;
	bool electricPuzzleComplete;
	int pickedUpTiles;

	public GameObject door;
	public GameObject roofTiles1Used;
	public GameObject roofTiles2Used;
	public GameObject elevator;
	public GameObject platform;
	public GameObject cog1;
	public GameObject cog2;
	public GameObject girl;
	public GameObject lever;

	public Touchable tilesTarget;

	public Slider metalSlider;
	public Blinkable button;

	public BaseComponent doorLock;
	public BaseComponent roofTiles1;
	public BaseComponent roofTiles2;
	public BaseComponent electricPuzzle;
	public BaseComponent leverTouch;

	public GameObject[] doors;

	int elevatorDirection = 1; //1 for up, -1 for down

	public override void Init ()
	{
		base.Init ();

		EnableInteractable (CHIMNEY, false);
		EnableInteractable (ELEVATOR, false);


		// Parenting the tiles to the platform and the girl to the elevator makes them ride along
		// when those objects are tweened.
		roofTiles1Used.transform.parent = platform.transform;
		roofTiles2Used.transform.parent = platform.transform;
		girl.transform.parent = elevator.transform;

		foreach (GameObject go in levelPointLights) {
			go.SetActive (true);
		}
	}

	internal override void HandleInventoryEvent (EventManager.InventoryEventType type, InventoryItem item)
	{
		base.HandleInventoryEvent (type, item);

		// The tiles target accepts whichever tile the player has just selected.
		if (type == EventManager.InventoryEventType.Select) {
			if (item.type == TILES1_ITEM) {
				tilesTarget.itemId = TILES1_ITEM;
			}
			if (item.type == TILES2_ITEM) {
				tilesTarget.itemId = TILES2_ITEM;
			}
		}
	}

	internal override void HandlePuzzleEvent (EventManager.PuzzleEventType type, Puzzle puzzle, object data)
	{
		base.HandlePuzzleEvent (type, puzzle, data);
		
		if (type == EventManager.PuzzleEventType.Complete) {
			// Door and electric results are delayed by 1 s through Invoke; the chimney and
			// elevator ids only turn on hints.
			if (puzzle.id == ROOF_DOORLOCK_VIEW) {
				Invoke ("OpenDoor", 1);
				AnalyticsManager.TrackCustomEvent(AnalyticsManager.SOLVE_DOOR_LOCKPICK_PUZZLE);
			} else if (puzzle.id == ELECTRIC_PUZZLE_VIEW) {
				Invoke ("ReadyElevator", 1);
				AnalyticsManager.TrackCustomEvent(AnalyticsManager.SOLVE_ELECTRICITY_SWITCH_PUZZLE);
			} else if (puzzle.id == CHIMNEY) {
				ChimneyDoorOpened ();
			} else if (puzzle.id == ELEVATOR) {
				ElevatorPanelOpened ();
			}
		
		}
	}
	
	public override void ReceiveComponentEvent (BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		base.ReceiveComponentEvent (component, evt, value);
		
		if (component.componentId == WOODEN_BAR_TARGET) {
			WoodenBarPlaced ();
			AnalyticsManager.TrackCustomEvent(AnalyticsManager.USE_WOODEN_BAR);
		} else if (component.componentId == TILES_TARGET) {
			CheckTiles ();
		} else if (component.componentId == LOCKPICK_TARGET) {
			OpenView (LOCKPICK);
		} else if (component.componentId == LEVER) {
			// The lever swings 60° when the electric puzzle is done and only 15° otherwise;
			// LeverPulled then either sends the elevator down or swings the lever back.
			LeanTween.rotateAroundLocal (lever, new Vector3 (1, 0, 0), electricPuzzleComplete ? 60 : 15, 0.5f).setEase (LeanTweenType.easeInCubic).setOnStart (OnLevelPulledStart).setOnComplete (LeverPulled);
		} else if (component.componentId == WOODEN_BAR_PICKUP_TARGET) {
			WoodenBarTaken ();
		} else if (component.componentId == CHEST_OPEN_TARGET) {
			RedChestOpened ();
		} else if (component.componentId == UMBRELLA_PICKUP_TARGET) {
			UmbrellaPicked ();
			AnalyticsManager.TrackCustomEvent(AnalyticsManager.GET_UMBRELLA);
		} else if (component.componentId == PLIERS_PICKUP_TARGET) {
			PliersPickedUp ();
		} else if (component.componentId == tilesPickupTarget1) {
			// Counts pickup events from either tiles target. Each pickup sets the target to accept
			// the tile just taken, and the second one turns on the place-target hint.
			pickedUpTiles++;
			tilesTarget.itemId = TILES1_ITEM;
			if (pickedUpTiles >= 2) {
				BothTilesPickedUp ();
			}
		} else if (component.componentId == tilesPickupTarget2) {
			pickedUpTiles++;
			tilesTarget.itemId = TILES2_ITEM;
			if (pickedUpTiles >= 2) {
				BothTilesPickedUp ();
			}
		} else if (component.componentId == UMBRELLA_GIRL_ID && evt == BaseComponent.ComponentEventType.Give) {
			AnalyticsManager.TrackCustomEvent(AnalyticsManager.GIVE_UMBRELLA);
		}
	}

	void OnLevelPulledStart ()
	{
		Sounds.instance.Stop ();
	}

	void BothTilesPickedUp ()
	{
		tilesTarget.hintEnabled = true;
	}

	void ElevatorPanelOpened ()
	{
		electricPuzzleOpenTarget.hintEnabled = true;
	}

	void PliersPickedUp ()
	{
		views [DOOR].hintEnabled = true;
		doorLockpickTarget.hintEnabled = true;
	}

	void ChimneyDoorOpened ()
	{
		pliersPickupTarget.hintEnabled = true;
		chimneyGlimpse.hintEnabled = true;
	}

	void UmbrellaPicked ()
	{
		views [WOODENBAR].hintEnabled = true;
		views [GIRL].hintEnabled = true;
		planksPlaceTarget.hintEnabled = true;
		girlChar.hintEnabled = true;
	}


	void RedChestOpened ()
	{
		umbrellaPickupTarget.hintEnabled = true;
		redChestGlimpse.hintEnabled = true;
	}

	void WoodenBarTaken ()
	{
		checsOpenTarget.hintEnabled = true;
	}

	void LeverPulled ()
	{
		Sounds.instance.Play ("LeverPulled", 0.7f, true);

		// With the electric puzzle solved, the player is parented to the elevator and its
		// navigation agent and movement are switched off, so the tween carries it. Direction -1
		// makes MoveElevator take the down branch and end the level.
		if (electricPuzzleComplete) {
			player.transform.parent = elevator.transform;
			playerAgent.enabled = false;
			player.GetComponent<PlayerMovement> ().enabled = false;
			elevatorDirection = -1;
			views [ELEVATOR_CUT_SCENE].isFinal = true;
			ShowCutScene (ELEVATOR_CUT_SCENE, 1);
			Invoke ("MoveElevator", 1f);
		} else {
			// Otherwise the lever returns by the same 15° and becomes touchable again, so it can
			// be pulled again.
			LeanTween.rotateAroundLocal (lever, new Vector3 (1, 0, 0), -15, 0.5f).setEase (LeanTweenType.easeInCubic).setOnComplete (EnableLever);
		}
		
	}
	
	void EnableLever ()
	{
		leverTouch.Enable (true, true);
	}
	
	void CheckTiles ()
	{
		// The first call shows tile one and lifts the platform to local Z 0.323; the second shows
		// tile two and sets Z to 0.263.
		if (!firstTilePlaced) {
			roofTiles1Used.SetActive (true);
			firstTilePlaced = true;
			LeanTween.moveLocalZ (platform, 0.323f, 0.5f).setEaseOutBack ();
			
			Invoke ("CheckTileItems", 0.2f);
		}
		else if (firstTilePlaced && !secondTilePlaced) {
			roofTiles2Used.SetActive (true);
			secondTilePlaced = true;
			LeanTween.moveLocalZ (platform, 0.263f, 0.5f).setEaseOutBack ();
			
			Invoke ("CheckTileItems", 0.2f);
		}
		
		// Once both tiles are visible, the elevator goes up; MoveElevator cancels the platform
		// tween just started above and replaces it with its own.
		if (roofTiles1Used.activeInHierarchy && roofTiles2Used.activeInHierarchy) {
			elevatorDirection = 1;

			ShowCutScene (ELEVATOR_CUT_SCENE, 0);
			MoveElevator ();

			AnalyticsManager.TrackCustomEvent(AnalyticsManager.PLACE_BOTH_TILES);
		}
	}
	
	void CheckTileItems ()
	{
		// Runs 0.2 s after a placement: the target expects tile one while that item is still in
		// the inventory and tile two otherwise.
		InventoryItem item = Inventory.instance.GetItemOfType (TILES1_ITEM);
		if (item != null) {
			tilesTarget.itemId = TILES1_ITEM;
		} else {
			tilesTarget.itemId = TILES2_ITEM;
		}
	}
	
	void MoveElevator ()
	{
		LeanTween.cancel (platform);
		// Direction 1 moves the platform to Z -0.2811 and the elevator to Y 9.369, then enables
		// the elevator. Direction -1 moves them to 0.3821335 and 7.148969 and completes the level.
		// Every tween waits 1 s and runs for 3 s.
		LeanTween.moveLocalZ (platform, elevatorDirection == 1 ? -0.2811f : 0.3821335f, 3).setDelay (1f).setOnStart (() => {
			Sounds.instance.Play ("MechMovement", 0.5f, true);
		});
		LeanTween.moveLocalY (elevator, elevatorDirection == 1 ? 9.369f : 7.148969f, 3).setDelay (1f).setOnComplete (() => {
			if (elevatorDirection == 1) {
				ElevatorMoved ();
			} else {
				LevelComplete ();
			}
		});
		// Each cog turns 28 × 27 = 756° per run, in the sign of elevatorDirection.
		LeanTween.rotateAroundLocal (cog1, new Vector3 (0, 1, 0), 28 * 27 * elevatorDirection, 3).setDelay (1f);
		LeanTween.rotateAroundLocal (cog2, new Vector3 (0, 1, 0), 28 * 27 * elevatorDirection, 3).setDelay (1f);
	}
	
	void ElevatorMoved ()
	{
		EnableInteractable (ELEVATOR, true);
		EnableInteractable (GIRL, false);
		// The slider's target y is reset to its start y before the slider is re-enabled.
		metalSlider.targetPosition.y = metalSlider.startPosition.y;
		metalSlider.Enable (true, true);
		views [ELECTRIC_PUZZLE].hintEnabled = true;
		elevatorSlider.hintEnabled = true;
	}
	
	void WoodenBarPlaced ()
	{
		EnableInteractable (WOODENBAR, false);
		// The interactable is disabled now, and its GameObject is deactivated 0.5 s later through
		// Invoke.
		Invoke ("DisableWoodenBarInteractable", 0.5f);
		EnableInteractable (CHIMNEY, true);
		interactables [CHIMNEY].Activate (true);
		// Walkable areas switch to CHIMNEY_AREA at the same moment the chimney interactable is
		// activated.
		SetWalkableAreas (CHIMNEY_AREA);
		views [CHIMNEY].hintEnabled = true;
		chimneyLockSlider1.hintEnabled = true;
		chimneyLockSlider2.hintEnabled = true;
	}
	
	void DisableWoodenBarInteractable ()
	{
		interactables [WOODENBAR].gameObject.SetActive (false);
	}

	void OpenDoor ()
	{
		Inventory.instance.RemoveItemOfType (LOCKPICK_ITEM);
		doorLock.Kill (true);
		// The door tween waits 1 s, so DoorOpened, running at 0.7 s, enables the roof tiles before
		// the door starts turning its -150°.
		LeanTween.rotateAroundLocal (door, new Vector3 (0, 1, 0), -150, 2).setEaseOutBack ().setDelay (1).setOnStart (DoorOpeningStarted);

		Invoke ("DoorOpened", 0.7f);
		OpenMainCamera (false);
		roofTiles1.hintEnabled = true;
		roofTiles2.hintEnabled = true;
		views [GEAR].hintEnabled = true;
		tilesPlaceTarget.hintEnabled = true;
	}

	void DoorOpeningStarted ()
	{
		Sounds.instance.Play ("HeavyDoor", 0.5f, false);
	}

	void DoorOpened ()
	{
		roofTiles1.Enable (true, true);
		roofTiles2.Enable (true, true);
	}
	
	void ReadyElevator ()
	{
		// Setting this flag changes what the next lever pull does: a 60° swing and the elevator
		// descent instead of a 15° swing back.
		electricPuzzleComplete = true;
		electricPuzzle.Kill (true);
		// Activates the blinkable button; OnElevatorReady plays its sound 0.3 s later.
		button.Activate (0.3f, false, 0.3f, 6);
		Invoke ("OnElevatorReady", 0.3f);
		metalSlider.Enable (false, false);
		OpenView (ELEVATOR);
		leverTouch.hintEnabled = true;
	}

	void OnElevatorReady ()
	{
		Sounds.instance.Play ("neonBlink1", 0.3f, false);
	}
}
