/*
 * Runs the level's step-by-step progression: it reacts to finished puzzles and component events by
 * turning interactables, hints, views and walkable areas on and off. HandlePuzzleEvent and
 * ReceiveComponentEvent pick a branch by puzzle id or componentId string. They schedule follow-up
 * steps through Invoke by method name or through LeanTween completion callbacks, so many changes
 * land after a delay. Init must run first, because it fills the metal detector path queue and
 * takes the first goal from it. The gateOpened and platformMoved flags are set by separate chains
 * and only combined in CheckAreas. The outro chains HidePlayer, OutroHideClicked, EndLevelSequence
 * and MoveCar to LevelComplete.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.AI;
using System.Collections.Generic;


/// <summary>
/// This class manages level flow.
/// </summary>
public class Level6 : Level
{

	//view names
	private static int DOG_VIEW = 1;
	/// <summary>
	/// View ids, used to index views and matched against puzzle.id when a puzzle completes.
	/// </summary>
	private static int BACKYARD_VIEW = 8;
	private static int PIANO_VIEW = 17;
	private static int PIANO_LOCK_VIEW = 18;
	private static int MACHINE_VIEW = 19;

	//interactable names
	private static int DOORS = 3;
	/// <summary>
	/// Interactable ids passed to EnableInteractable; MAZE is also matched as a puzzle id, and some
	/// share a value with a view id (BACKYARD and BACKYARD_VIEW are both 8, PIANO and PIANO_VIEW
	/// both 17).
	/// </summary>
	private static int CURTAIN = 4;
	private static int MAZE = 5;
	private static int JANITOR_ROOM = 6;
	private static int BACKYARD = 8;
	private static int MARK = 9;
	private static int CABINETS = 10;
	private static int GATE = 13;
	private static int BACK_DESK = 14;
	private static int LEFT_DESK = 15;
	private static int RIGHT_DESK = 16;
	private static int PIANO = 17;
	private static int MACHINE = 19;
	private static int EXIT = 27;

	//cut scene names
	private static int BLACKBOARD_CUT_SCENE = 21;
	/// <summary>
	/// Cut scene ids passed to ShowCutScene, except CAR_CUT_SCENE, which HidePlayer opens as a
	/// view.
	/// </summary>
	private static int DOG_CUT_SCENE = 22;
	private static int PIANO_CUT_SCENE = 23;
	private static int PLATFORM_CUT_SCENE = 24;
	private static int CAR_CUT_SCENE = 25;

	//area mesks
	private static int SCHOOL_AREA = 1 << 10 | 1 << 11;
	private static int JANITOR_ROOM_AREA = 1 << 12 | SCHOOL_AREA;
	private static int GATE_AREA = 1 << 13 | JANITOR_ROOM_AREA;
	private static int PLATFORM_AREA = 1 << 14 | GATE_AREA;

	//components
	private static string DOG_TARGET = "dog";
	/// <summary>
	/// Strings compared with componentId in ReceiveComponentEvent; the two animation names are used
	/// as Animator bool parameters through SetBool.
	/// </summary>
	private static string LEFT_FRONT_DOOR = "leftFrontDoor";
	private static string RIGHT_FRONT_DOOR = "rightFrontDoor";
	private static string SEARCH_ANIMATION_TRIGGER = "search";
	private static string WALK_ANIMATION_TRIGGER = "walk";
	private static string CURTAIN_SLIDER = "curtainSlider";
	private static string METAL_DETECTOR_ITEM = "MetalDetector06";
	private static string DETECTOR_USE_TARGET = "DetectorUseTarget";
	private static string GATE_TARGET = "gateTarget";
	private static string HANDLE = "pianoHandleUsed";
	private static string CYLINDER_TARGET = "cylinderTarget";
	private static string YARD_AREA = "YardArea";
	private static string ROOM_AREA = "RoomArea";
	private static string GATE_KEY_USED_ID = "gateKeyUsed";


	//spped
	private static float DOG_SPEED = 5;
	//local variables

	//outside yard interactables
	[Header("Custom level properties")]
	public Interactable[] outsideInteractables;
	//inside yard interactables
	public Interactable[] insideInteractables;
	//phone girl character
	public Character phoneGirl;
	/// <summary>
	/// Component id that marks the start of the phone cut scene and turns on the phoneGirl hint.
	/// </summary>
	private static string PHONE_CUT_SCENE_START_TARGET = "startCutSceneTarget";
	private static string PHONE_GIRL_ID = "phoneGirl";
	//desk girl character
	public Character deskGirl;
	//dog character
	public Character dogChar;
	//cloth touchable
	public Touchable cloth;
	private static string CLOTH_PICKUP_TARGET = "cloth";
	//shovel item
	public Touchable shovel;
	//bag top
	public Touchable bagTop;
	private static string BAG_TOP_ID = "bagTop";
	//music cylinder
	public Touchable musicCylinder;
	private static string MUSIC_CYLINDER_ID = "cylinderUsed002";
	//machine doors
	public Touchable leftDoor;
	public Touchable rightDoor;
	//metalDetectorTarget
	public Touchable metalDetectorTarget;
	private static string METAL_DETECTOR_ID = "metalDetector";
	//piano handle
	public Touchable pianoHandle;
	private static string PIANO_HANDLE_ID = "pianoHandle";
	//desk note 2
	public Touchable deskTop2;
	//desk book 3
	public Touchable deskTop3;
	//piano handle target
	public Touchable pianoHandlePlaceTarget;
	//locker book 2
	public Touchable lockerBook2;
	private static string LOCKER_BOOK_ID = "book027";
	//fuse 1
	public Touchable fuse1;
	//fuse 2
	public Touchable fuse2;
	//fuse 3
	public Touchable fuse3;
	//fuse target 1
	public Touchable fusePlaceTarget1;
	//fuse target 2
	public Touchable fusePlaceTarget2;
	//fuse target 3
	public Touchable fusePlaceTarget3;
	//gate key target
	public Touchable gateKeyTarget;
	//mark target
	public Touchable markTarget;
	private static string MARK_TARGET_ID = "markTarget";
	//used gate key target
	public Touchable gateKeyUsedTarget;
	//locker slider 1
	public Slider lockerDoor2;
	/// <summary>
	/// Locker door ids react only to Stop events whose progress is at least 0.9.
	/// </summary>
	private static string LOCKER_DOOR2_ID = "cabinetDoor002";
	//locker slider 2
	public Slider lockerDoor4;
	private static string LOCKER_DOOR4_ID = "cabinetDoor004";
	//locker glimpse
	public Touchable lockerGlimpse;
	private static string CABINET_GLIMPSE_ID = "glimpseBlue003";
	//desk glimpse
	public Touchable deskGlimpse;
	private static string DESK_GLIMPSE_ID = "glimpseYellow003";
	//mark glimpse
	public Touchable markGlimpse;
	//desk slider 3
	private static string DESK3_ID = "deskTop003";
	//desk slider 4
	private static string DESK4_ID = "deskTop004";
	//yellow notebook interactabel
	public Slider pianoNotebook;
	//metal detector path
	private Queue<Vector3> metalDetectorPathQueue = new Queue<Vector3>();
	/// <summary>
	/// Next point the metal detector tweens to; it holds the first path point after Init, and
	/// DetectorPathPointReached replaces it.
	/// </summary>
	private Vector3 currentGoal;
	//gate key id
	private static string GATE_KEY_ID = "keyGate";
	//Backyard view component
	public BackyardView backyardView;
	//doors view component
	public DoorsView doorsView;

	//scene objects
	public GameObject hideMeObj;
	public GameObject[] levelPointLights;
	/// <summary>
	/// Read only in Init, where the positions are copied into the queue in array order, so moving
	/// these transforms later does not change the sweep.
	/// </summary>
	public Transform[] metalDetectorPathTransforms;
	public GameObject doorInteractableObj;
	public GameObject dogBag;
	public GameObject backyardBag;
	public GameObject bagGiven;
	public GameObject leftFrontDoor;
	public GameObject rightFrontDoor;
	public GameObject metalDetector;
	public GameObject gateDoorLeft;
	public GameObject gateDoorRight;
	public GameObject piano;
	public GameObject fusesMachine;
	public GameObject cylinder;
	public GameObject gearLeft;
	public GameObject gearRight;
	public GameObject platform;
	public GameObject cog1;
	public GameObject cog2;
	public GameObject maze;
	public GameObject wires;
	public GameObject playerShadow;
	public GameObject gateKeyUsed;
	//animated characters
	public Animator dog;
	public Animator car;
	//piano handle rotator
	public Rotator handle;
	//other components
	public BaseComponent bagTouch;
	public BaseComponent curtainSlider;
	public BaseComponent pianoLockTouch;
	/// <summary>
	/// OpenPianoDoor casts this to Slider, so the assigned component must be a Slider or the cast
	/// throws.
	/// </summary>
	public BaseComponent pianoDoor;

	/// <summary>
	/// This function is called on level load.
	/// </summary>
	public override void Init()
	{
		// Base setup runs before the level-specific disabling below.
		base.Init();

		// Interactables that unlock later in the chain start disabled; DOORS, GATE and BACKYARD
		// are left as the base set them.
		EnableInteractable(CURTAIN, false);
		EnableInteractable(MARK, false);
		EnableInteractable(CABINETS, false);
		EnableInteractable(JANITOR_ROOM, false);
		EnableInteractable(PIANO, false);
		EnableInteractable(BACK_DESK, false);
		EnableInteractable(LEFT_DESK, false);
		EnableInteractable(RIGHT_DESK, false);
		EnableInteractable(MACHINE, false);
		EnableInteractable(EXIT, false);

		hideMeObj.SetActive(true);
		foreach(GameObject o in levelPointLights)
			o.SetActive(true);

		// Every path point is queued once per Init; the detector later consumes the queue front to
		// back.
		foreach(Transform t in metalDetectorPathTransforms)
			metalDetectorPathQueue.Enqueue(t.position);

		EnableInteractablesTeleport(true);
		// Dequeue throws InvalidOperationException if metalDetectorPathTransforms is empty.
		currentGoal = metalDetectorPathQueue.Dequeue();

		// The front doors open at once, with no tween, so the school area is walkable and its
		// first hints show from the start.
		OpenDoor();
		EnableHint(cloth);
		EnableHint(shovel);
	}

	#region events

	internal override void HandlePuzzleEvent(EventManager.PuzzleEventType type, Puzzle puzzle, System.Object data = null){
		base.HandlePuzzleEvent (type, puzzle, data);
		switch (type)
		{
		// Only Complete events are handled; all other types just reach the base.
		case EventManager.PuzzleEventType.Complete:
			if(puzzle.id == PIANO_LOCK_VIEW)
			{
				// Invoke looks the method up by name, so renaming UnlockPianoDoor without changing
				// this string stops the door from opening.
				Invoke("UnlockPianoDoor", 1f);
				EnableHint(pianoDoor);
				AnalyticsManager.TrackCustomEvent (AnalyticsManager.SOLVE_PIANO_DOOR_PUZZLE);
			}
			else if(puzzle.id == MACHINE_VIEW)
			{
				// The cut scene and MovePlatform share the same 1 second delay, so the platform
				// starts while the cut scene is showing.
				ShowCutScene(PLATFORM_CUT_SCENE, 1, true);
				Invoke("MovePlatform", 1);
				AnalyticsManager.TrackCustomEvent (AnalyticsManager.SOLVE_FUSE_MACHINE_PUZZLE);
			}
			else if(puzzle.id == MAZE)
			{
				ShowCutScene(BLACKBOARD_CUT_SCENE, 1, true);
				Invoke("MoveBoard", 1);
				// Finishing the blackboard maze turns on the hint for the piano lock puzzle that
				// comes next.
				EnableHint(views[PIANO_LOCK_VIEW]);
				AnalyticsManager.TrackCustomEvent (AnalyticsManager.SOLVE_BLACKBOARD_PUZZLE);

			}
			break;
		}
	}

	public override void ReceiveComponentEvent (BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		// Only one branch of the else-if chain runs per event; the handle check further down runs
		// on its own for every event.
		base.ReceiveComponentEvent (component, evt, value);
		if(component.componentId == ROOM_AREA)
		{
			if(evt == BaseComponent.ComponentEventType.Enter)
			{
				// Entering the room reverses the yard setup: hidden objects and wires go away, and
				// teleport moves from outside to inside interactables.
				ToggleObjectsToHide(false);
				wires.SetActive(false);
				EnableInteractablesTeleport(false);
			}
		}
		else if(component.componentId == YARD_AREA)
		{
			if(evt == BaseComponent.ComponentEventType.Enter)
			{
				wires.SetActive(true);
				ToggleObjectsToHide(true);
				EnableInteractablesTeleport(true);
			}
		}
		else if(component.componentId == DOG_TARGET && evt == BaseComponent.ComponentEventType.Give)
		{
			// Handing the cloth to the dog starts its cut scene, and 0.5 s later GetBag sends the
			// dog along its first path.
			ShowCutScene(DOG_CUT_SCENE, 0.5f, true);
			Invoke("GetBag", 0.5f);
			AnalyticsManager.TrackCustomEvent (AnalyticsManager.GIVE_CLOTH);
		}else if(component.componentId == GATE_KEY_USED_ID)
		{
			UnlockGate();
		}else if(component.componentId == DETECTOR_USE_TARGET)
		{
			// The detector is shown and the level UI hidden before the sweep; the first leg starts
			// 0.5 s later.
			metalDetector.SetActive(true);
			backyardView.doUpdate = true;
			LevelUI.instance.Hide(true);
			Invoke("MoveDetectorToNextPathPoint", 0.5f);
			AnalyticsManager.TrackCustomEvent (AnalyticsManager.USE_METAL_DETECTOR);
		}
		else if(component.componentId == CURTAIN_SLIDER && evt == BaseComponent.ComponentEventType.Snap)
		{
			// The pull counts when the slider is already fully open or has snapped to position 1;
			// any other snap leaves the curtain in place.
			if(curtainSlider.progress == 1 || ((Slider)component).snapPositon == 1)
			{
				EnableHint(curtainSlider, false);
				Invoke("CurtainPulled", 0.5f);
			}
		}else if(component.componentId == GATE_TARGET)
		{
			Invoke("PlaceKey", 0.5f);
		}
		else if(component.componentId == CLOTH_PICKUP_TARGET)
		{
			EnableHint(dogChar);
		}
		else if(component.componentId == CYLINDER_TARGET)
		{
			// The cylinder slides into its slot over 0.5 s after a 0.3 s delay, then CylinderPut
			// resets the handle.
			LeanTween.moveLocal(cylinder, new Vector3(0.02719879f, 0.1424942f, 0.3214874f), 0.5f).setEaseOutCubic().setDelay(0.3f).setOnComplete(CylinderPut);
		}
		else if(component.componentId == PHONE_CUT_SCENE_START_TARGET)
		{
			EnableHint(phoneGirl);
			AnalyticsManager.TrackCustomEvent (AnalyticsManager.USE_TELEPHONE);
		}
		else if(component.componentId == BAG_TOP_ID)
		{
			EnableHint(musicCylinder);
		}else if(component.componentId == MUSIC_CYLINDER_ID)
		{
			CylinderTaken();
		}
		else if(component.componentId == METAL_DETECTOR_ID)
		{
			EnableHint(pianoHandle);
		}else if(component.componentId == PIANO_HANDLE_ID)
		{
			EnableHint(pianoHandlePlaceTarget);
		}else if(component.componentId == LOCKER_DOOR2_ID && evt == BaseComponent.ComponentEventType.Stop)
		{
			//check if unlocked
			if(component.progress >= 0.9f)
			{
				//enable fuse 1
				EnableHint(fuse1, true);
			}
		}else if(component.componentId == LOCKER_DOOR4_ID && evt == BaseComponent.ComponentEventType.Stop)
		{
			//check if unlocked
			if(component.progress >= 0.9f)
			{
				// Only a mostly opened fourth locker door shows the cabinet glimpse hint.
				EnableHint(lockerGlimpse, true);
			}
		}else if(component.componentId == LOCKER_BOOK_ID)
		{
			EnableHint(fuse2, true);
		}
		else if(component.componentId == GATE_KEY_ID)
		{
			EnableHint(gateKeyTarget, true);
		}
		else if(component.componentId == MARK_TARGET_ID)
		{
			AnalyticsManager.TrackCustomEvent (AnalyticsManager.USE_SHOVEL);
		}else if(component.componentId == DESK_GLIMPSE_ID)
		{
			isDeskGlimpseTaken = true;
		}else if(component.componentId == CABINET_GLIMPSE_ID)
		{
			isCabinetGlimpseTaken = true;
		}
		//handle piano
		if(component.isEnabled && component.componentId == HANDLE)
		{
			// The cylinder and both gears turn at half the handle angle, e.g. a handle angle of
			// 360 gives 180 degrees about Y; the cylinder turns only while it is active.
			if(cylinder.activeSelf)
				cylinder.transform.localRotation = Quaternion.Euler(90,handle.currentAngle/2,0);

			gearLeft.transform.localRotation = Quaternion.Euler(90,handle.currentAngle/2,0);
			gearRight.transform.localRotation = Quaternion.Euler(90,handle.currentAngle/2,0);

			//check if reached target angle
			if(handle.currentAngle == handle.maxAngle && cylinder.activeSelf)
			{
				// The handle is disabled first, so later rotation events no longer pass the
				// isEnabled check and ShowMachine runs once.
				component.Enable(false, true);
				ShowCutScene(PIANO_CUT_SCENE, 0, true);
				ShowMachine();
			}
		}
	}
	#endregion

	#region level logic

	/// <summary>
	/// Inside and outside teleport are always opposite: true lets outside interactables teleport
	/// and blocks inside ones.
	/// </summary>
	private void EnableInteractablesTeleport(bool state)
	{
		foreach(Interactable i in outsideInteractables)
			i.canTeleport = state;
		foreach(Interactable i in insideInteractables)
			i.canTeleport = !state;
	}

	private void CylinderTaken()
	{
		EnableHint(leftDoor);
		EnableHint(rightDoor);
	}

	private void MoveDetectorToNextPathPoint()
	{
		// Each leg takes 1 second, and the completion callback picks the next leg, so the sweep is
		// a chain of tweens rather than a loop.
		LeanTween.move(metalDetector, currentGoal, 1f).setOnComplete(DetectorPathPointReached);
	}

	/// <summary>
	/// With three path transforms, Init takes the first, so the detector moves to points one, two
	/// and three, then MetalDetectorComplete runs 0.3 s after the last arrival.
	/// </summary>
	private void DetectorPathPointReached()
	{
		if(metalDetectorPathQueue.Count > 0)
		{
			currentGoal = metalDetectorPathQueue.Dequeue();
			MoveDetectorToNextPathPoint();
		}
		else
			Invoke("MetalDetectorComplete", 0.3f);
	}

	/// <summary>
	/// Undoes the sweep setup and moves progress from the backyard to the mark the shovel is used
	/// on.
	/// </summary>
	private void MetalDetectorComplete()
	{
		LevelUI.instance.Show(true	);
		metalDetector.gameObject.SetActive(false);
		GoBack(false);
		EnableInteractable(BACKYARD, false);
		EnableInteractable(MARK, true);
		EnableHint(markTarget);
	}

	private void CylinderPut()	
	{
		Sounds.instance.Play("stoneImpact", 0.7f, false, false);
		ResetHandle();
	}

	/// <summary>
	/// The handle is disabled and its angles zeroed before it rotates back, so rotation events
	/// during the 1 s return are ignored.
	/// </summary>
	private void ResetHandle()
	{
		handle.Enable(false, false);
		handle.targetAngle = 0;
		handle.currentAngle = 0;
		LeanTween.rotateX(handle.gameObject, -90, 1).setOnComplete(EnableHandle);
	}
	private void EnableHandle()
	{
		handle.Enable(true, true);
	}

	/// <summary>
	/// The player is sent to the janitor room and the walkable mask is widened to include it before
	/// the metal detector hint appears.
	/// </summary>
	private void CurtainPulled()
	{
		player.GetComponent<PlayerMovement>().OnInteractableClick(interactables[JANITOR_ROOM]);
		OpenView(JANITOR_ROOM, false);
		EnableInteractable(CURTAIN, false);
		EnableInteractable(JANITOR_ROOM, true);
		SetWalkableAreas(JANITOR_ROOM_AREA);
		curtainSlider.Enable(false, true);
		EnableHint(metalDetectorTarget);
	}

	/// <summary>
	/// Sets the door Z angles straight to -90 and 90 with no animation, then runs the same unlock
	/// steps as an opened door.
	/// </summary>
	private void OpenDoor()
	{
		rightFrontDoor.transform.localEulerAngles = new Vector3(rightFrontDoor.transform.localEulerAngles.x, rightFrontDoor.transform.localEulerAngles.y, -90);
		leftFrontDoor.transform.localEulerAngles = new Vector3(leftFrontDoor.transform.localEulerAngles.x, leftFrontDoor.transform.localEulerAngles.y, 90);
		DoorsOpened();
	}

	private void DoorsOpened()
	{
		doorInteractableObj.SetActive(false);
		EnableInteractable(DOORS, false);
		EnableInteractable(CURTAIN, true);
		EnableInteractable(CABINETS, true);
		EnableInteractable(PIANO, true);
		EnableInteractable(BACK_DESK, true);
		EnableInteractable(LEFT_DESK, true);
		EnableInteractable(RIGHT_DESK, true);
		SetWalkableAreas(SCHOOL_AREA);
		doorsView.ActivateCurtainInteractable();
		EnableHint (curtainSlider);
		EnableHint(deskTop2);
		EnableHint(lockerDoor2);
		EnableHint (pianoNotebook);
		EnableHint (lockerBook2);
	}

	/// <summary>
	/// The dog searches while following dogPath1 for DOG_SPEED (5) seconds after a 0.25 s delay,
	/// then GiveBag runs.
	/// </summary>
	private void GetBag()
	{
		dog.SetBool (SEARCH_ANIMATION_TRIGGER, true);
		LeanTween.moveSplineLocal (dog.gameObject, dogPath1, DOG_SPEED).setOrientToPath (true).setOnComplete (GiveBag).setDelay(0.25f);
	}

	/// <summary>
	/// The 0.3 s turn back to zero rotation starts at 0.5 s and ends at 0.8 s, just as the walk
	/// back along dogPath2 begins.
	/// </summary>
	private void GiveBag()
	{
		dog.SetBool (SEARCH_ANIMATION_TRIGGER, false);
		dog.SetBool (WALK_ANIMATION_TRIGGER, true);
		dogBag.SetActive (true);
		backyardBag.SetActive (false);
		EnableHint (bagTop);
		LeanTween.rotateLocal(dog.gameObject, new Vector3(0,0,0), 0.3f).setDelay(0.5f);
		LeanTween.moveSplineLocal (dog.gameObject, dogPath2, DOG_SPEED).setOrientToPath (true).setOnComplete (BagGiven).setDelay(0.8f);
	}

	/// <summary>
	/// At the end of the return path the carried bag is swapped for the given bag, and the bag and
	/// dog become touchable again.
	/// </summary>
	private void BagGiven()
	{
		bagTouch.Enable (true, true);
		dogBag.SetActive (false);
		bagGiven.SetActive (true);
		dog.SetBool (WALK_ANIMATION_TRIGGER, false);
		dog.GetComponent<Dog>().Enable(true, true);
	}
	//dog and bag path points
	private Vector3[] dogPath1 = new Vector3[]{
		new Vector3(6.52f,-7.713f,10.814f),
		new Vector3(6.52f,-7.713f,10.814f),
		new Vector3(5.7f,-7.713f,10.4f),
		new Vector3(6.05f,-7.713f,8.43f),
		new Vector3(9.23f,-7.713f,8.46f),
		new Vector3(10.06f,-7.713f,6.95f),
		new Vector3(10.01f,-7.713f,1.84f),
		new Vector3(10.01f,-7.713f,1.84f),
	};
	
	/// <summary>
	/// The return route runs back over the first path's points, with two new points near the end;
	/// first and last points are repeated because a LeanTween spline uses its end points only as
	/// control points.
	/// </summary>
	private Vector3[] dogPath2 = new Vector3[]{
		new Vector3(10.01f,-7.713f,1.84f),
		new Vector3(10.01f,-7.713f,1.84f),
		new Vector3(10.06f,-7.713f,6.95f),
		new Vector3(9.23f,-7.713f,8.46f),
		new Vector3(7.95f,-7.713f,9.35f),
		new Vector3(7.35f,-7.713f,10.57f),
		new Vector3(6.52f,-7.713f,10.814f),
		new Vector3(6.52f,-7.713f,10.814f),
	};

	/// <summary>
	/// The used key is reset to its start position each time, then slides up to its end position
	/// over 0.5 s before it can be turned.
	/// </summary>
	private void PlaceKey()
	{
		gateKeyUsed.SetActive(true);
		Vector3 startPos = new Vector3(2.0038f,-0.2041f,-0.2788f);
		Vector3 endPos = new Vector3(2, -0.104f, -0.278f);
		gateKeyUsed.transform.localPosition = startPos;
		LeanTween.moveLocal(gateKeyUsed, endPos, 0.5f).setEaseOutCubic().setOnComplete(OnKeyPlaced);

	}

	private void OnKeyPlaced()
	{
		Sounds.instance.Play ("insertKey", 1f, true, false);
		gateKeyUsedTarget.Enable(true, true);
	}

	private void UnlockGate()
	{
		Sounds.instance.Play("unlock2", 1f, true, false);
		// A full 360-degree turn over 1.2 s, after which the gate opens.
		LeanTween.rotateAround(gateKeyUsed, Vector3.forward, 360, 1.2f).setEaseOutBack().setOnComplete(OpenGate);
	}

	/// <summary>
	/// CheckAreas runs at 0.9 s, just before both gate doors start turning at 1 s, so the walkable
	/// area grows as the gate opens.
	/// </summary>
	private void OpenGate()
	{
		OpenMainCamera(false);
		EnableInteractable(GATE, false);
		gateOpened = true;
		LeanTween.rotateLocal(gateDoorLeft, new	Vector3(0, 0, 90), 2).setEaseOutBack().setDelay(1).setOnStart(delegate(){
			Sounds.instance.Play("metalDoorOpen");
			});
		LeanTween.rotateLocal(gateDoorRight, new Vector3(0, 0, -90), 2).setEaseOutBack().setDelay(1);

		Invoke("CheckAreas", 0.9f);
	}

	private bool leftDoorOpened;
	private bool rightDoorOpened;
	private bool gateOpened;
	private bool platformMoved;

	private bool isDeskGlimpseTaken;
	private bool isCabinetGlimpseTaken;

	/// <summary>
	/// Both OpenGate and MovePlatform call this, and whichever runs second grants PLATFORM_AREA. If
	/// the platform moves first, its call finds the gate closed and changes nothing; if the gate
	/// opens first, it grants GATE_AREA until the platform follows. Glimpse hints show only for
	/// glimpses not yet taken.
	/// </summary>
	private void CheckAreas()
	{
		if(platformMoved && gateOpened)
		{
			SetWalkableAreas(PLATFORM_AREA);
			EnableInteractable(EXIT, true);
			if(!isDeskGlimpseTaken)
			{
				EnableHint (deskTop3);
			}
			if(!isCabinetGlimpseTaken)
			{
				EnableHint (lockerDoor4);
			}
		}
		else if(gateOpened)
			SetWalkableAreas(GATE_AREA);


	}



	/// <summary>
	/// The lock touch is removed and the door enabled before OpenPianoDoor moves it, half a second
	/// later.
	/// </summary>
	private void UnlockPianoDoor()	
	{
		OpenView(PIANO_VIEW, false);
		pianoLockTouch.Kill(true);
		pianoDoor.Enable(true, true);
		Invoke("OpenPianoDoor", 0.5f);
	}

	private void OpenPianoDoor()
	{
		//animate door opening
		pianoDoor.progress = 0.1f;
		((Slider)pianoDoor).SetPositionFromProgress(false);

	}


	/// <summary>
	/// The piano moves from 0.5 s to 2.5 s and the fuse machine from 2 s to 6 s, so the two motions
	/// overlap briefly.
	/// </summary>
	private void ShowMachine()
	{
		EnableInteractable(PIANO, false);
		EnableInteractable(MACHINE, true);
		Sounds.instance.Play("MechMovement", 0.8f, true);

		LeanTween.moveLocalZ(piano, -1.94f, 2f).setDelay(0.5f).setEaseInCubic();
		LeanTween.moveLocalZ(fusesMachine, 1.1f, 4f).setDelay(2f).setEaseOutCubic().setOnComplete(delegate(){
			Sounds.instance.Play("metalDoorOpen3", 0.3f);
			});

		EnableHint(fusePlaceTarget1);
		EnableHint(fusePlaceTarget2);
		EnableHint(fusePlaceTarget3);
		AnalyticsManager.TrackCustomEvent (AnalyticsManager.LOWER_PIANO);

	}

	/// <summary>
	/// platformMoved is set right away, not when the 2 s delay and 4 s move finish, so CheckAreas
	/// can widen the area while the platform is still lowering.
	/// </summary>
	private void MovePlatform()
	{

		EnableInteractable(MACHINE, false);

		LeanTween.moveLocalY(platform, -5.082f, 4f).setEaseOutCubic().setDelay(2f).setOnStart(delegate(){
						Sounds.instance.Play("gateOpen", 0.3f);
			});

		LeanTween.rotateAroundLocal(cog1, Vector3.up, 180, 5).setEaseOutCubic().setDelay(1).setOnStart(delegate(){
			Sounds.instance.Play("MachineLoop", 0.5f);
			});
		LeanTween.rotateAroundLocal(cog2, Vector3.up, 180, 5).setEaseOutCubic().setDelay(1);
		platformMoved = true;

		CheckAreas();
	}

	/// <summary>
	/// The blackboard slides for 2 s after a 1 s delay, matching the blackboard cut scene started
	/// with it.
	/// </summary>
	private void MoveBoard()
	{
		LeanTween.moveLocalZ(maze, 3.509f, 2).setEaseInOutCubic().setDelay(1).setOnStart(delegate(){
			Sounds.instance.Play("drawer2");
			});
	}
	#endregion

	#region outro


	/// <summary>
	/// Leaving the level ends it with argument 0 instead of running a sequence here.
	/// </summary>
	internal override void PreExit()
	{
		EndLevel(0);
	}

	/// <summary>
	/// Movement and the NavMeshAgent are both turned off so the hidden player cannot move, then the
	/// car cut scene view opens.
	/// </summary>
	internal override void HidePlayer()
	{
		base.HidePlayer();
		player.GetComponent<PlayerMovement>().enabled = false;
		player.GetComponent<NavMeshAgent>().enabled = false;
		playerModel.SetActive(false);
		playerShadow.SetActive(false);
		OpenView(CAR_CUT_SCENE, false);
	}

	/// <summary>
	/// From the click: engine sound at 2 s, car animator at 3.3 s, LevelComplete at 5.3 s.
	/// </summary>
	internal override void OutroHideClicked()
	{
		base.OutroHideClicked();
		Invoke("EndLevelSequence", 2);
	}

	void EndLevelSequence()
	{
		Sounds.instance.Play("engineStart", 0.7f);
		Invoke("MoveCar", 1.3f);
	}

	void MoveCar()
	{
		car.enabled = true;
		Invoke("LevelComplete", 2);
	}

	#endregion
}
