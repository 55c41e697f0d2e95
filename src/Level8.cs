/*
 * Reacts to puzzles, inventory combines and component events to move the player through the level:
 * the gong wakes the monks, the small table puzzle opens the table and frees the lock ring, and
 * the cube lock opens the exit doors. Both floors are kept consistent through LoadSecondFloor, and
 * two pickup flags jointly control the door hints. Many steps run on Invoke or tween delays, so
 * their order comes from timings rather than call order.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class Level8 : Level
{
	/// <summary>
	/// View ids are compared with puzzle.id and index views; CUBE_LOCK and EXIT are interactable
	/// ids.
	/// </summary>
	static int CUBE_LOCK_VIEW = 9;
	static int HINT_VIEW = 11;

	static int CUBE_LOCK = 9;
	static int EXIT = 11;

	#region Level I/O

	static int MONKS_CUT_SCENE = 16;
	static int SMALL_TABLE_CUT_SCENE = 13;
	static int DOOR_OPEN_CUT_SCENE = 17;
	static int END_CUT_SCENE = 18;

	static string GONG_TARGET = "gongTarget";

	static int SMALL_TABLE_VIEW;
	static string LOCK_RING_ITEM = "LockRing08";
	static string HINT_ITEM = "Hint08";
	static string TEAPOT_WITH_TEA_ITEM = "TeapotWaterHerb08";
	static string TEA_ITEM = "CupTea08";
	
	/// <summary>
	/// Both must be set before CheckActivateDoorHint turns the door hints on.
	/// </summary>
	bool isHintTaken = false;
	bool isLockOctagonTaken = false;

	public CubeLockView cubeLockView;

	public Touchable stoveTarget;

	public Touchable stoveHerbTarget;

	public Rotator lockRotator;
	#endregion
	public GameObject level7NavMesh;
	public GameObject level7ExitLight;
	public GameObject level7DarkMesh;
	public GameObject level8FloorExtender; 
	public BoxCollider level8FloorExtenderCollider;
	public GameObject playerMesh;
	public GameObject roof;

	public GameObject tableTop1, tableTop2, tableTop3, tableTop4;

	public GameObject doorBlock; 
	
	public GameObject leftDoor, rightDoor;

	public GameObject entranceleftDoor, entrancerightDoor;

	public Character[] monks;
	public GameObject[] monkObjects;

	static string HINT_PINKUP_TARGET_ID = "objHint";

	static string LOCK_OCTAGON_ID = "lockOctagon";
	static string OCTAGON_PLACE_TARGET_ID = "ringTarget";

	static string OLD_MONK_CHAR_ID = "oldMonk";

	public BaseComponent lockRing;
	public BaseComponent ringTarget;

	public GameObject doorBlocker;

	public Interactable[] firstFloorInteractables;
	public Interactable[] secondFloorInteractables;

	public GameObject secondFloorGlimpse;

	public GameObject secondFloorObj;
	public MeshCollider secondFloorCollider;

	static string FIRST_FLOOR_AREA = "FirstFloorArea";
	static string SECOND_FLOOR__AREA = "SecondFloorArea";
	bool onSecondFloor = false;
 
	int fullAreaMask = 56;

	/// <summary>
	/// Delays counted from WakeUpMonks: the monk at index 2 reacts first, then index 0, then the
	/// old monk at index 1.
	/// </summary>
	static float MONK1_WAKEUP_TIME = 1.1f;
	static float MONK2_WAKEUP_TIME = 0.45f;
	static float OLD_MONK_WAKEUP_TIME = 1.6f;

	public GameObject navmeshSecondFloor; 

	public Transform endLadderTopTransform;
	public Transform endLadderBottomTransform;

	public override void Init ()
	{
		base.Init ();
		
		level7NavMesh.SetActive (false);
		level7ExitLight.SetActive (false);

		EnableInteractable (EXIT, false);

		entranceleftDoor.transform.localRotation = Quaternion.Euler(-90, 100, 90);
		entrancerightDoor.transform.localRotation = Quaternion.Euler(-90, -100, 0);
		roof.SetActive(false);

		// The level starts on the first floor, with second-floor objects, monks and navmesh
		// hidden.
		LoadSecondFloor(false);

		doorBlocker.SetActive(true);

		level7DarkMesh.SetActive(true);
	}


	internal override void EnableFloor(bool flag = true)
	{
		base.EnableFloor(flag);

		// Keeps the second-floor navmesh off while the player is not upstairs, matching
		// LoadSecondFloor.
		if (!onSecondFloor)
			navmeshSecondFloor.SetActive(false);
	}
	
	internal override void HandleInventoryEvent (EventManager.InventoryEventType type, InventoryItem item)
	{
		base.HandleInventoryEvent (type, item);

		if (type == EventManager.InventoryEventType.Combine)
		{
			// Runs on every combine, not only the one that made the tea, and swaps the stove
			// targets so the herb target takes the teapot with tea.
			if (Inventory.instance.GetItemOfType(TEAPOT_WITH_TEA_ITEM))
			{
				stoveTarget.Enable(false, true);

				stoveHerbTarget.Enable(true, true);

				stoveHerbTarget.itemId = TEAPOT_WITH_TEA_ITEM;
			}
		}
	} 

	internal override void HandlePuzzleEvent (EventManager.PuzzleEventType type, Puzzle puzzle, object data)
	{
		base.HandlePuzzleEvent (type, puzzle, data);

		switch (type)
		{
		case EventManager.PuzzleEventType.Complete:

			if (puzzle.id == SMALL_TABLE_VIEW)
			{
				// Both branches wait one second, so the cut scene is showing before the table or
				// the door moves.
				ShowCutScene(SMALL_TABLE_CUT_SCENE, 1);
				Invoke("OpenTable", 1);
				AnalyticsManager.TrackCustomEvent(AnalyticsManager.SOLVE_COLOR_TABLE_PUZZLE);
			}
			if (puzzle.id == CUBE_LOCK_VIEW)
			{
				ShowCutScene(DOOR_OPEN_CUT_SCENE, 1);
				Invoke("OpenDoor", 1);
				AnalyticsManager.TrackCustomEvent (AnalyticsManager.SOLVE_DOOR_SYMBOL2_PUZZLE);
			}

			break;
		}
	}

	public override void ReceiveComponentEvent (BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		base.ReceiveComponentEvent (component, evt, value); 

		// Any event from the gong target schedules GongHit; with the later delays, the old monk
		// wakes 1.2 + 2 + 1.6 = 4.8 seconds after it.
		if (component.componentId == GONG_TARGET)
			Invoke("GongHit", 1.2f);
		
		if (component.componentId == FIRST_FLOOR_AREA) 
		{
			if (evt == BaseComponent.ComponentEventType.Enter)
				LoadSecondFloor(false);
		} 
		
		else
		if (component.componentId == SECOND_FLOOR__AREA) 
		{
			if (evt == BaseComponent.ComponentEventType.Enter)
				LoadSecondFloor(true);
		}

		if (component.componentId == OLD_MONK_CHAR_ID)
			if (evt == BaseComponent.ComponentEventType.Give)
				AnalyticsManager.TrackCustomEvent(AnalyticsManager.GIVE_MONK_TEA);

		// These three ids are matched without checking evt, so any event from them counts.
		if (component.componentId == HINT_PINKUP_TARGET_ID)
		{
			isHintTaken = true;

			CheckActivateDoorHint();
        }
		else
		if (component.componentId == LOCK_OCTAGON_ID)
		{
			isLockOctagonTaken = true;
			ringTarget.Enable(true, true);
			
			CheckActivateDoorHint();
        }
		else
		if (component.componentId == OCTAGON_PLACE_TARGET_ID)
		{
			// Placing the ring marks the cube lock ready and makes it skippable.
			cubeLockView.allCubesPlaced = true;
			cubeLockView.canSkip = true;
		}
	}

	void CheckActivateDoorHint ()
	{
		// Example: taking the hint first gives false and keeps both hints off; taking the octagon
		// afterwards gives true and shows them.
		bool flag = isHintTaken && isLockOctagonTaken;

		EnableHint(cubeLockView, flag);
		EnableHint(ringTarget, flag);
	}

	void LoadSecondFloor (bool state)
	{
		onSecondFloor = state;

		secondFloorObj.SetActive (state);
        secondFloorCollider.enabled = state;
        secondFloorCollider.gameObject.SetActive(state);
        level8FloorExtender.SetActive(state);
        level8FloorExtenderCollider.enabled = state;

		if (secondFloorGlimpse)
			secondFloorGlimpse.SetActive(state);

		foreach (var m in monkObjects)
			m.gameObject.SetActive(state);

		// Second-floor interactables are enabled and teleportable only upstairs, while first-floor
		// ones lose teleport there, so only the current floor's targets teleport.
		foreach (var i in secondFloorInteractables)
			i.Enable(state);
		
		foreach (var i in secondFloorInteractables)
			i.canTeleport = state;

		foreach (var i in firstFloorInteractables)
			i.canTeleport = !state;

		navmeshSecondFloor.SetActive (state);
	}

	void OpenTable ()
	{	
		// The drawer sound plays at 0.3 seconds; all four tops slide over one second after a one
		// second delay, and only the last tween calls TableOpened, so it runs once.
		LeanTween.delayedCall(0.3f, ()=>Sounds.instance.Play("drawer", 0.5f, false, false));

		LeanTween.moveLocal(tableTop1, new Vector3(-5.426f, 0.542f, 0.143f), 1).setEaseOutCubic().setDelay(1);
		LeanTween.moveLocal(tableTop2, new Vector3(-5.426f, 0.542f, -1.357f), 1).setEaseOutCubic().setDelay(1);
		LeanTween.moveLocal(tableTop3, new Vector3(-6.894f, 0.542f, -1.357f), 1).setEaseOutCubic().setDelay(1);
		LeanTween.moveLocal(tableTop4, new Vector3(-6.894f, 0.542f, 0.143f), 1).setEaseOutCubic().setOnComplete(TableOpened).setDelay(1);
		
	}

	void TableOpened ()
	{
		lockRing.Enable (true, true);

		EnableHint(lockRing, true);
		EnableHint(views[CUBE_LOCK_VIEW], true);
	}

	void GongHit ()
	{
		OpenView (MONKS_CUT_SCENE, false);
		Invoke("ShakeCam", 1);
		Invoke("WakeUpMonks", 2);
	}

	void ShakeCam ()
	{
		gameCamera.Shake(3, 0.06f, 0.06f);
	}

	void WakeUpMonks ()
	{
		// Every monk enters state 1 and jumps at once; the animator flag then follows per monk on
		// staggered timers.
		foreach (var m in monks)
		{
			m.SetState(1);
			m.GetComponent<Jump>().DoJump();
		}
    
        Invoke("WakeFirstMonk", MONK1_WAKEUP_TIME);
		Invoke("WakeSecondMonk", MONK2_WAKEUP_TIME);
		Invoke("WakeOldMonk", OLD_MONK_WAKEUP_TIME);

	}

	void WakeFirstMonk ()
	{
		monks[0].GetComponent<Animator>().SetBool("gongHit", true);
	}

	void WakeSecondMonk ()
	{
		monks[2].GetComponent<Animator>().SetBool("gongHit", true);
	}

	void WakeOldMonk ()
	{
		monks[1].GetComponent<Animator>().SetBool("gongHit", true);
		// Only the monk at index 1 gets TEA_ITEM as itemToGive, and only once woken.
		monks[1].itemToGive = TEA_ITEM;
	}

	void OpenDoor ()
	{
		// The block slides from 1 to 1.6 seconds, so it has moved before both doors rotate 100
		// degrees from 1.7 seconds.
		LeanTween.moveLocalX(doorBlock, -0.399f, 0.6f).setEaseOutCubic().setDelay(1).setOnStart(()=>Sounds.instance.Play("metalCling", 1f, false, false));

		LeanTween.rotateAroundLocal(leftDoor, Vector3.forward, 100, 1.2f).setEaseOutBack().setDelay(1.7f).setOnStart(()=>Sounds.instance.Play("metalDoorOpen2", 0.6f, false, false));

		LeanTween.rotateAroundLocal(rightDoor, Vector3.forward, 100, 1.2f).setEaseOutBack().setDelay(1.7f);

		EnableInteractable (CUBE_LOCK, false);
		EnableInteractable (EXIT, true);

		// Walkable areas widen to fullAreaMask once the door is open.
		SetWalkableAreas (fullAreaMask);

		EnableHint(lockRotator, false);

		// The hint item is removed only if the inventory still holds it.
		var cube = Inventory.instance.GetItemOfType(HINT_ITEM);
		if (cube) Inventory.instance.RemoveItemOfType(cube.type);
	}

	internal override void PreExit()
	{
		EndLevelCutScene();

		// LevelComplete runs five seconds after the end cut scene opens.
		Invoke("LevelComplete", 5);
	}
	
	void EndLevelCutScene ()
	{
		OpenView(END_CUT_SCENE, false);

		EndLevelSequence();
	}

	void EndLevelSequence ()
	{
		var agent = player.GetComponent<NavMeshAgent>();

		agent.SetDestination(endLadderBottomTransform.position);
		// Clearing isStopped lets the agent walk to the ladder bottom, while the mesh drops 1.2
		// over 0.3 seconds after a 0.3 second delay.
		agent.isStopped = false;

		LeanTween.moveLocal(playerMesh, playerMesh.transform.localPosition - new Vector3(0, 1.2f, 0), 0.3f).setDelay(0.3f);
	}
}
