/*
 * Level script that chains this level's puzzles and pickups into a sequence. Solving the hexagon
 * table lifts it to reveal a stone. Solving the crystal controller raises the stones and opens the
 * stone holders, and solving the cube lock opens the exit doors. Component events count crystal
 * and lock cube pickups, place carried cubes into their targets and turn the statue when the
 * yellow crystal reports. Many steps run through Invoke and tween callbacks, so method names must
 * match the strings passed to Invoke.
 */
using UnityEngine;
using System.Linq;
using System;

public class Level7 : Level {

	/// <summary>
	/// Indexes passed to EnableView and EnableInteractable and compared with puzzle ids. The bench
	/// and robe view constants share their values with the matching interactables.
	/// </summary>
	private static int HEXAGON_VIEW = 0;
	private static int CONTROLLER_VIEW = 6;
	private static int CUBE_LOCK_VIEW = 11;
	private static int BENCH_VIEW = 12;
	private static int BENCH_INTERACTABLE = 12;
	private static int ROBE_VIEW = 3;
	private static int ROBE_INTERACTABLE = 3;

	private static int HEXAGON = 0;
	private static int HEXAGON_STONE = 1;
	private static int CONTROLLER = 6;
	private static int STONEHOLDER1 = 7;
	private static int STONEHOLDER2 = 8;
	private static int STONEHOLDER3 = 9;
	private static int STONEHOLDER4 = 10;
    private static int CUBE_LOCK = 11;
    private static int EXIT = 13;

	private static int STATUE_CUT_SCENE = 15;
	private static int STONES_CUT_SCENE = 16;
	private static int END_CUT_SCENE = 17;

    private static string YELLOW_CRYSTAL_ITEM = "cylYellow";
    private static string CUBE_ITEM_01 = "Cube0107";
    private static string CUBE_ITEM_02 = "Cube0207";
    private static string CUBE_ITEM_03 = "Cube0307";
    private static string CUBE_ITEM_04 = "Cube0407";

    /// <summary>
    /// Target ids map to cubePlaceTargets out of order: cubeTarget1 goes to 3, cubeTarget2 to 0,
    /// cubeTarget3 to 2 and cubeTarget4 to 1. HandleInventoryEvent uses the same mapping for
    /// Cube0107 through Cube0407.
    /// </summary>
    private static string CUBE_TARGET01 = "cubeTarget1";
	private static string CUBE_TARGET02 = "cubeTarget2";
	private static string CUBE_TARGET03 = "cubeTarget3";
	private static string CUBE_TARGET04 = "cubeTarget4";

    private static string BLUE_GLIMPSE = "glimpseBlue002";
	private static string ROBE_TARGET = "Plane002";

	[Header("Custom level properties")]
	
	public Touchable redCylinder;
	public Touchable[] cubePlaceTargets;
	public Rotator hexLock;
	public Rotator stoneHolderLock1;
	public Rotator stoneHolderLock2;
	public Rotator stoneHolderLock3;
	public Rotator stoneHolderLock4;
    public BaseComponent benchGlimpseCover;
    public GameObject doorBlocker1, doorBlocker2;

    public StatueCloseUpView statueCloseUpView;
	public CubeLockView cubeLockView;
	public ControllerViewV2 controllerView;

	public GameObject hexagon;
	public GameObject statue;
	public GameObject[] stones;
	public ParticleSystem[] stoneParticles;
	public ParticleSystem hexPuzzleParticles;
	public GameObject doorBlock;
	public GameObject leftDoor;
    public GameObject rightDoor;
	/// <summary>
	/// Cube item ids in the same order as cubes. PutCube looks up a target's itemId here to find
	/// which cube object to show.
	/// </summary>
	public string[] items;
	private static string[] cylinders = new string[] { "cylGreen", "cylRed", "cylYellow", "cylBlue" };
    private static string[] lockCubes = new string[] { "lockShape001", "lockShape002", "lockShape003", "lockShape004" };
    public GameObject[] cubes;
    public Rotator cubeLockHex;
	public Touchable statueCloseUpTarget;
	public Transform endTargetTransform;
	public GameObject[] stoneHolderDoors;

	public GameObject monkRobe;
	public GameObject chestLid, chestLidBar;
	public GameObject greenCrystal;
	public GameObject greenGlimpse;
	public GameObject purpleGlimpse;

	/// <summary>
	/// These counters are static, so Init resets them.
	/// </summary>
	private static int cylindersPickedUp = 0;
    private static int cubesPickedUp = 0;
    private static int cubesPlaced = 0;
	private int cubeIndex;
	/// <summary>
	/// Indexed by the cube's position in items. cubeIndex keeps the last placed cube for
	/// ActivateCube.
	/// </summary>
	private bool[] placedCubes = new bool[4];
	private int currentStone = 0;

	public override void Init() {
		base.Init();
		// Clears the counters, then switches off the stone, the stone holders, the exit, the door
		// blockers and each cube's click handler until a later step turns them on.
		cylindersPickedUp = cubesPickedUp = cubesPlaced = 0;
        EnableInteractable(HEXAGON_STONE, false);
        EnableInteractable(STONEHOLDER1, false);
		EnableInteractable(STONEHOLDER2, false);
		EnableInteractable(STONEHOLDER3, false);
		EnableInteractable(STONEHOLDER4, false);
        EnableInteractable(EXIT, false);
        doorBlocker1.SetActive(false);
        doorBlocker2.SetActive(false);

        foreach (var cube in cubes) {
			var cubeKey = cube.GetComponent<CubeKey>();
			cubeKey.enabled = false;
		}
	}

	internal override void HandleInventoryEvent(EventManager.InventoryEventType type, InventoryItem item) {
		base.HandleInventoryEvent(type, item);
		// Selecting a cube item enables only its matching place target and disables the lock wheel
		// until that cube is placed.
		if (type == EventManager.InventoryEventType.Select) {
			if (item.type == CUBE_ITEM_01) {
                EnableSelectedPlaceTarget(3);
            }
			else if (item.type == CUBE_ITEM_02) {
                EnableSelectedPlaceTarget(0);
            }
			else if (item.type == CUBE_ITEM_03) {
                EnableSelectedPlaceTarget(2);
            }
            else if (item.type == CUBE_ITEM_04) {
                EnableSelectedPlaceTarget(1);
            }
        }
	}

    void EnableSelectedPlaceTarget(int index) {
        // Enables the target at index and disables the rest. An index past the end of the array
        // enables none.
        for (int i = 0; i < cubePlaceTargets.Length; i++) {
            cubePlaceTargets[i].Enable(i == index);
        }
        cubeLockHex.Enable(false);
    }

    internal override void HandlePuzzleEvent(EventManager.PuzzleEventType type, Puzzle puzzle, object data) {
		base.HandlePuzzleEvent(type, puzzle, data);
		if (type == EventManager.PuzzleEventType.Complete) {
			// Each completion starts its world change one second later through Invoke and records
			// an analytics event.
			if (puzzle.id == HEXAGON_VIEW) {
				Invoke("LiftHexagon", 1);
				AnalyticsManager.TrackCustomEvent(AnalyticsManager.SOLVE_HEXAGON_TABLE_PUZZLE);
			} else if (puzzle.id == CONTROLLER_VIEW) {
				ShowCutScene(STONES_CUT_SCENE, 1);
				Invoke("LiftStones", 1);
				AnalyticsManager.TrackCustomEvent(AnalyticsManager.SOLVE_CONTROLLER_PUZZLE);
			} else if (puzzle.id == CUBE_LOCK_VIEW) {
				Invoke("OpenDoor", 1);
				AnalyticsManager.TrackCustomEvent(AnalyticsManager.SOLVE_DOOR_SYMBOL_PUZZLE);
			}
		}
	}

	public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value) {
        base.ReceiveComponentEvent(component, evt, value);
        // This check is separate from the else-if chain below, so it runs in addition to it. The
        // cut scene and the statue turn both start after 1.3 seconds.
        if (component.componentId == YELLOW_CRYSTAL_ITEM) {
            ShowCutScene(STATUE_CUT_SCENE, 1.3f, false);
            Invoke("TurnStatue", 1.3f);
        }

        if (component.componentId == CUBE_TARGET01) {
            PutCube(cubePlaceTargets[3]);
        } else if (component.componentId == CUBE_TARGET02) {
            PutCube(cubePlaceTargets[0]);
        } else if (component.componentId == CUBE_TARGET03) {
            PutCube(cubePlaceTargets[2]);
        } else if (component.componentId == CUBE_TARGET04) {
            PutCube(cubePlaceTargets[1]);
        }
        else if (component.componentId == BLUE_GLIMPSE) {
			EnableInteractable(BENCH_INTERACTABLE, false);
			EnableView(BENCH_VIEW, false);
		}
		else if (component.componentId == ROBE_TARGET) {
			EnableInteractable(ROBE_INTERACTABLE, false);
			EnableView(ROBE_VIEW, false);
		}
        else if (cylinders.Contains(component.componentId)) {
            cylindersPickedUp++;
            if (cylindersPickedUp >= cylinders.Length) {
                EnableHint(views[CONTROLLER], true);
            }
        }

        else if (component.componentId == lockCubes[0]) {
            cubesPickedUp++;
            CheckLockCubesPicked();
        }
        else if (component.componentId == lockCubes[1]) {
            cubesPickedUp++;
            CheckLockCubesPicked();
        }
        else if (component.componentId == lockCubes[2]) {
            cubesPickedUp++;
            CheckLockCubesPicked();
        }
        else if (component.componentId == lockCubes[3]) {
            cubesPickedUp++;
            CheckLockCubesPicked();
        }	
	}

    void CheckPlacedCubes() {
        // Once as many cubes are placed as there are lock cube ids, the cube lock is marked ready
        // and can be skipped. CheckNextCube runs 0.1 seconds later in either case.
        if (cubesPlaced >= lockCubes.Length) {
            cubeLockView.canSkip = true;
            cubeLockView.allCubesPlaced = true;
        }
        Invoke("CheckNextCube", 0.1f);
    }

    void CheckNextCube() {
        // With nothing selected, the first false entry picks the target to enable; for example,
        // {true, false, false, false} enables target 1. If every entry is true, nothing is enabled
        // and the wheel stays enabled from PutCube.
        if (Inventory.instance.GetSelectedItemType() == "none") {
            for (int i = 0; i < placedCubes.Length; i++) {
                if (placedCubes[i] == false) {
                    EnableSelectedPlaceTarget(i);
                    break;
                }
            }
        }
    }

    void CheckLockCubesPicked() {
        // When all four cubes are held, the cube lock view, the bench glimpse cover and every
        // place target are hinted, and target 0 is enabled.
        if (cubesPickedUp >= lockCubes.Length) {
            EnableHint(views[CUBE_LOCK_VIEW], true);
            EnableHint(benchGlimpseCover, true);
            EnableHint(cubePlaceTargets[0], true);
            EnableHint(cubePlaceTargets[1], true);
            EnableHint(cubePlaceTargets[2], true);
            EnableHint(cubePlaceTargets[3], true);
            EnableSelectedPlaceTarget(0);
        }
    }

    void PutCube(Touchable touch) {
        // The target's itemId selects the cube object, which appears 0.064 units along x from its
        // position and slides back over 0.4 seconds.
        var itemId = touch.itemId;
        var cubeIndex = Array.IndexOf(items, itemId);
        cubes[cubeIndex].SetActive(true);
        var targetOffset = new Vector3(0.064f, 0, 0);
        cubes[cubeIndex].transform.position += targetOffset;
        // Stored in a field because the completion callback ActivateCube takes no arguments.
        this.cubeIndex = cubeIndex;
        LeanTween.move(cubes[cubeIndex], cubes[cubeIndex].transform.position - targetOffset, 0.4f).setEaseInCubic().setOnComplete(ActivateCube);
        // Disabling the used target and enabling the wheel reverses what EnableSelectedPlaceTarget
        // did.
        touch.Enable(false);
        cubeLockHex.Enable();
        placedCubes[cubeIndex] = true;
        cubesPlaced++;
        CheckPlacedCubes();
    }

    void ActivateCube() {
        Sounds.instance.Play("stoneImpact", 0.5f, true);
        // The cube's click handler is switched on only after the slide ends.
        cubes[ cubeIndex ].GetComponent<CubeKey>().enabled = true;
    }

    void TurnStatue() {
		statueCloseUpTarget.Enable();
		// After a one-second delay, the statue rises to a fixed height and spins 900 degrees, two
		// and a half turns, over five seconds. It starts floating once the rise ends.
		LeanTween.moveLocalY(statue, 1.648f, 1f).setDelay(1).setOnComplete(FloatStatue);
		LeanTween.rotateAroundLocal(statue, new Vector3(0, 0, 1), 900, 5f).setEaseOutCubic().setDelay(1).setOnStart(StatueTurnStart);
	}
    void StatueTurnStart() {
        Sounds.instance.Play("statue", 0.4f, false);
    }

    void FloatStatue() {
		statue.GetComponent<Floatable>().Activate(0.5f);
        statueCloseUpView.isFloating = true;
    }

	void LiftHexagon() {
		// The stone becomes interactable and the red crystal is hinted 0.5 seconds after this
		// call, before the one-second-delayed lift starts.
		OpenMainCamera(false);
		EnableInteractable(HEXAGON, false);
		LeanTween.moveLocalY(hexagon, 0.351f, 1).setEaseOutCubic().setDelay(1).setOnStart(OnHexPuzzleLift);
        Invoke("HexagonLifted", 0.5f);
	}

    void OnHexPuzzleLift() {
        hexPuzzleParticles.Play();
        Sounds.instance.Play("concreteMove2", 0.5f, false);
    }

    void HexagonLifted() {
        EnableInteractable(HEXAGON_STONE);
        EnableHint(redCylinder);
    }

	void LiftStones() {
        Invoke("ShakeCamera", 0.7f);
        // Each stone starts 0.3 seconds after the previous one, at 0.6, 0.9, 1.2 seconds and so
        // on. OnStoneMoveStart runs once per start, so currentStone steps through stoneParticles
        // in the same order.
        for (int i = 0; i < stones.Length; i++) {		
			LeanTween.moveLocalY(stones[i], 0.233f, 2).setEase(LeanTweenType.easeOutCubic).setDelay(0.6f + i * 0.3f).setOnStart(OnStoneMoveStart);
		}

        EnableInteractable(CONTROLLER, false);
		EnableInteractable(STONEHOLDER1);
		EnableInteractable(STONEHOLDER2);
		EnableInteractable(STONEHOLDER3);
		EnableInteractable(STONEHOLDER4);

		EnableHint(stoneHolderLock1);
		EnableHint(stoneHolderLock2);
		EnableHint(stoneHolderLock3);
		EnableHint(stoneHolderLock4);
	}

    void OnStoneMoveStart() {
        stoneParticles[currentStone].Play();
        Sounds.instance.Play("concreteMove", 0.7f, true);
        currentStone++;
    }

    void ShakeCamera() {
        gameCamera.Shake(3f, 0.02f, 0.02f);
    }

    void OpenDoor() {
        // The block slides away after one second, then both doors swing 100 degrees in opposite
        // directions from 1.7 seconds. The interactables, the camera and the door blockers change
        // at once, while the tweens are still running.
        LeanTween.moveLocalX(doorBlock, -0.386f, 0.6f)
                .setEaseOutCubic().setDelay(1).setOnStart(() => {
                    Sounds.instance.Play("metalCling", 1f, false);
                });
        LeanTween.rotateAroundLocal(leftDoor, Vector3.forward, 100, 1.2f)
                .setEaseOutBack().setDelay(1.7f).setOnStart(() => {
                    Sounds.instance.Play("metalDoorOpen2", 0.6f, false);
                });
        LeanTween.rotateAroundLocal(rightDoor, Vector3.back, 100, 1.2f)
                .setEaseOutBack().setDelay(1.7f);
        EnableInteractable(CUBE_LOCK, false);
        EnableInteractable(EXIT, true);
        OpenMainCamera(false);
        doorBlocker1.SetActive(true);
        doorBlocker2.SetActive(true);
    }

    internal override void PreExit() {
        // Timing: the cut scene shows at one second, EndLevelSequence starts at two seconds
        // through EndLevelCutScene, and LevelComplete runs at 4.5 seconds.
        ShowCutScene(END_CUT_SCENE, 1);
        Invoke("EndLevelCutScene", 1);
        Invoke("LevelComplete", 4.5f);
    }

    void EndLevelCutScene() {
        Invoke("EndLevelSequence", 1);
    }

    void EndLevelSequence() {
        var navAgent = player.GetComponent<UnityEngine.AI.NavMeshAgent>();
        // SetWalkableAreas receives the agent's area mask plus 8. The agent is then sent to the
        // end target and resumed.
        SetWalkableAreas(navAgent.areaMask + (8));
        navAgent.SetDestination(endTargetTransform.position);
        navAgent.isStopped = false;
    }

    public override void SetCompleteState() {
        // Near-zero tween durations jump the chest lid and the statue to their solved poses, and
        // the statue floats once raised. The 180-degree turn matches the net result of the
        // 900-degree spin in TurnStatue.
        base.SetCompleteState();
        monkRobe.SetActive(false);
        chestLidBar.SetActive(false);
        LeanTween.rotateLocal(chestLid.gameObject, new Vector3(0, 90, 0), 0.0001f);
        LeanTween.rotateAroundLocal(statue, Vector3.forward, 180, 0.0001f);
        LeanTween.moveLocalY(statue, 1.648f, 0.0001f).setOnComplete(() => statue.GetComponent<Floatable>().Activate(0.5f));
        foreach (var door in stoneHolderDoors) {
            door.transform.localEulerAngles = new Vector3(0, 0, -100);
        }
        greenCrystal.SetActive(false);
        greenGlimpse.SetActive(false);
        purpleGlimpse.SetActive(false);
    }
}
