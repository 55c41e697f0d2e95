/*
 * Drives the level's progression. Init locks most interactables; solving the cage, chest lock and
 * propeller puzzles schedules OpenCage, OpenChest and OpenSubmarineHatch one second later, and
 * each opens the next area, interactables and hints. Pickups add to an engine count whose fourth
 * report turns on the engine use hint, while other components turn on hints for the next object in
 * the chain. On exit, HidePlayer shows the water and closes the hatch, and EndLevelSequence,
 * HatchClosed and PlaySubmarineAnimation chain by Invoke delays to LevelComplete.
 */
using UnityEngine;

public class Level3 : Level
{
    /// <summary>
    /// View and interactable indices for Level methods; CAGE_VIEW and CAGE have no initializer, so
    /// both are 0.
    /// </summary>
    private static int CHESTLOCK_VIEW = 2;
    private static int CAGE_VIEW;
    private static int CHEST_VIEW = 3;
    private static int PROPELLER_VIEW = 6;

	private static int CAGE;
	private static int SUBMARINE = 1;
    private static int CHEST = 3;
    private static int SHELL = 4;
    private static int VASE = 5;
    private static int ENGINE = 7;
	private static int EXIT = 8;
    private static int WATER_AREA = 384;
    /// <summary>
    /// View index of the exit cut scene, opened by both HidePlayer and EndLevelSequence.
    /// </summary>
    private static int EXIT_CUT_SCENE = 8;

    /// <summary>
    /// Component ids matched against componentId in ReceiveComponentEvent.
    /// </summary>
    static string ENGINE_TOUCHABLE = "propellerEngine";
    static string PROPPELLER_PICKUP_TARGET = "propeller";

    static string HAMMER_TOUCHABLE = "hammer";
    static string VASE_TOUCHABLE01 = "vase001";
    static string VASE_TOUCHABLE02 = "vase002";

    static string CROWBAR_TOUCHABLE = "crowbar";
    static string CROWBAR_USE_TARGET = "shell";
    static string SHELL_PEARL = "pearl";

    static string WRENCH_PICKUP_TARGET_ID = "wrench";
    static string NUT_PICKUP_ID = "bolt";
    static string GLIMPSE_SUB_ID = "glimpseGreen002";

    /// <summary>
    /// Engine touch, propeller, bolt and wrench each add one on any event type, so four reports are
    /// needed.
    /// </summary>
    private int engineItems = 4;
    private int enginePickedItems = 0;

    /// <summary>
    /// Read only by ChecKEnableExit, together with hatchOpened.
    /// </summary>
    private bool isCrowbarPicked;
    private bool isSubGlimpsePicked;
    private bool hatchOpened;

    public GameObject waterAreaObj;
    public MeshCollider waterAreaCollider;
    public GameObject cageDoor;
    
	public GameObject submarineHatch;
    public GameObject chestLid;
    public GameObject helmet;
    public GameObject bubbleParticles;
    public GameObject water;
    public GameObject bolt;
    public Renderer [] submarineParts;

    public Material submarineFade;

    public Animator submarine;

    public BaseComponent cageSlider;
    public BaseComponent hammer;
    public BaseComponent chestLock;
    public BaseComponent propeller;
    public BaseComponent engine;
    public BaseComponent crowbar;
    public BaseComponent shellNut;
    public BaseComponent shellSphere;
    public BaseComponent wrenchPickupTarget;
    public BaseComponent crowbarUseTarget;
    public BaseComponent glimpseShell;
    public BaseComponent glimpseSubmarine;
    public BaseComponent glimpseVase;
    public BaseComponent engineUseTarget;
    public BaseComponent wrenchRotator;
    public BaseComponent vaseHammerTarget01;
    public BaseComponent vaseHammerTarget02;

    public override void Init()
	{
        base.Init();

        helmet.SetActive(true);
        bubbleParticles.SetActive(true);

        // Everything past the cage starts locked; CageOpened re-enables all of these but EXIT,
        // which HatchOpened enables.
        EnableInteractable(VASE, false);
		EnableInteractable(SHELL, false);
		EnableInteractable(SUBMARINE, false);
		EnableInteractable(CHEST, false);
        EnableInteractable(ENGINE, false);
        EnableInteractable(EXIT, false);

        water.SetActive(false);
    }

    internal override void HandlePuzzleEvent(EventManager.PuzzleEventType type, Puzzle puzzle, object data)
    {
        base.HandlePuzzleEvent(type, puzzle, data);

        switch (type)
        {
            case EventManager.PuzzleEventType.Complete:

                if (puzzle.id == CAGE_VIEW)
                {
                    // Invoke finds these methods by name, so the strings must match the method
                    // names exactly.
                    Invoke("OpenCage", 1f);
                    AnalyticsManager.TrackCustomEvent(AnalyticsManager.SOLVE_DOOR_LOCK_PUZZLE);
                }
                else if (puzzle.id == CHESTLOCK_VIEW)
                {
                    Invoke("OpenChest", 1f);
                    AnalyticsManager.TrackCustomEvent(AnalyticsManager.SOLVE_CHEST_LOCK_PUZZLE);
                }
                else if (puzzle.id == PROPELLER_VIEW)
                {
                    Invoke("OpenSubmarineHatch", 1f);
					AnalyticsManager.TrackCustomEvent(AnalyticsManager.OPEN_SUBMARINE_HATCH);
                }

                break;
        }
    }

    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
    {
        base.ReceiveComponentEvent(component, evt, value);

        // Touching the engine also disables its interactable and view 7 before counting.
        if (component.componentId == ENGINE_TOUCHABLE)
        {
            EnableInteractable(ENGINE, false);
            EnableView(7, false);
            enginePickedItems++;
            CheckEnginePickedItems();
        }
        else if (component.componentId == PROPPELLER_PICKUP_TARGET)
        {
            enginePickedItems++;
            CheckEnginePickedItems();
        }
        else if (component.componentId == NUT_PICKUP_ID)
        {
            enginePickedItems++;
            CheckEnginePickedItems();
        }
        else if (component.componentId == HAMMER_TOUCHABLE)
        {
            EnableVaseHints();
        }
        else if (component.componentId == VASE_TOUCHABLE01)
        {
            EnableGlimpseHint();
        }
        else if (component.componentId == VASE_TOUCHABLE02)
        {
            EnableWrenchHint();
        }
        else if (component.componentId == CROWBAR_TOUCHABLE)
        {
            isCrowbarPicked = true;
            EnableShellHint();
        }
        else if (component.componentId == GLIMPSE_SUB_ID)
        {
            isSubGlimpsePicked = true;
        }
        else if (component.componentId == CROWBAR_USE_TARGET)
        {
            EnableShellInsideHints();
            AnalyticsManager.TrackCustomEvent(AnalyticsManager.USE_CROWBAR);

        }
        else if (component.componentId == SHELL_PEARL)
        {
            EnableShellGlipseHint();
        }
        else if (component.componentId == WRENCH_PICKUP_TARGET_ID)
        {
            enginePickedItems++;
            CheckEnginePickedItems();
			AnalyticsManager.TrackCustomEvent(AnalyticsManager.GET_WRENCH);
        }
	}

    /// <summary>
    /// Using &gt;= keeps the hint on for any count past four.
    /// </summary>
    void CheckEnginePickedItems()
    {
        if (enginePickedItems >= engineItems)
        {
            EnableHint(engineUseTarget, true);
        }
    }

    void EnableShellGlipseHint()
    {
        glimpseShell.hintEnabled = true;
    }

    void EnableShellInsideHints()
    {
        shellNut.hintEnabled = true;
        shellSphere.hintEnabled = true;
    }

    void EnableShellHint()
    {
        crowbarUseTarget.hintEnabled = true;
    }

    void EnableGlimpseHint()
    {
        glimpseVase.hintEnabled = true;
    }

    void EnableWrenchHint()
    {
        wrenchPickupTarget.hintEnabled = true;
    }

    void EnableVaseHints()
    {
        vaseHammerTarget01.hintEnabled = true;
        vaseHammerTarget02.hintEnabled = true;
    }

    /// <summary>
    /// The bolt is reparented so it moves with the submarine animation; the hatch swings back the
    /// 150 degrees that OpenSubmarineHatch opened.
    /// </summary>
    void CloseHatch()
    {
        bolt.transform.parent = submarine.transform;

        foreach ( Renderer r in submarineParts )
        {
            r.material = submarineFade;    
        }

        LeanTween.rotateAroundLocal(submarineHatch, new Vector3(0, 0, 1f), 150f, 1f).setEaseInCirc();
    }

    /// <summary>
    /// Reached 1.1 seconds after EndLevelSequence; the animation starts 0.3 seconds later.
    /// </summary>
    void HatchClosed()
    {
        Sounds.instance.Play("HeavyDoor", 0.5f, true);
        Sounds.instance.Play("submarine", 0.3f);
        Invoke("PlaySubmarineAnimation", 0.3f);
    }

    void PlaySubmarineAnimation()
    {
        // Enabling the Animator starts the submarine's animation; LevelComplete follows 3.6
        // seconds after.
        submarine.enabled = true;
        Invoke("LevelComplete", 3.6f);
    }

    /// <summary>
    /// Locks the cage and opens walking into the water area before the door swings.
    /// </summary>
    void OpenCage()
    {
        EnableInteractable(CAGE, false);
        cageSlider.Enable(false, false);
        waterAreaObj.SetActive(true);
        waterAreaCollider.enabled = true;
        SetWalkableAreas(WATER_AREA);

        // The door tween and the CageOpened call both wait one second, so the interactables unlock
        // as the door starts to move.
        LeanTween.rotateY(cageDoor, 110f, 2f).setEaseOutBack().setDelay(1f).setOnStart(OnCageOpenStart);
        Invoke("CageOpened", 1f);

        OpenMainCamera(false);

        glimpseSubmarine.hintEnabled = true;
        chestLock.hintEnabled = true;
        propeller.hintEnabled = true;
        engine.hintEnabled = true;
        crowbar.hintEnabled = true;

        // The hint moves from the cage view to the chest lock view.
        EnableHint(views[CHESTLOCK_VIEW], true);
        EnableHint(views[CAGE_VIEW], false);
    }

    void OnCageOpenStart()
    {
        Sounds.instance.Play("OpenDoor2", 0.5f);
    }

    void CageOpened()
    {
        EnableInteractable(VASE, true);
        EnableInteractable(SHELL, true);
        EnableInteractable(SUBMARINE, true);
        EnableInteractable(CHEST, true);
        EnableInteractable(ENGINE, true);
    }

    void OpenChest()
    {
        chestLock.Kill(true);

		// The lid swings -100 degrees about local X after one second, with the creak played as the
		// tween starts.
		LeanTween.rotateAroundLocal( chestLid, new Vector3 ( 1f, 0f, 0f ), -100, 1.7f ).setEaseOutBack ().setDelay(1f).setOnStart(()=>
        {
            Sounds.instance.Play("creakWeak", 0.5f);
        });

        hammer.Enable(true, true);

		OpenView ( CHEST_VIEW, false );

        hammer.hintEnabled = true;
    }

    void OpenSubmarineHatch()
    {
        OpenMainCamera( false );

        // Submarine interaction is turned off here; HatchOpened later enables EXIT once the
        // two-second swing completes.
        EnableInteractable(SUBMARINE, false);

		LeanTween.rotateAroundLocal ( submarineHatch, new Vector3 ( 0, 0, 1f ), -150, 2f ).setEaseOutBack ().setDelay(1f).setOnComplete ( HatchOpened ).setOnStart(()=>
        {
            Sounds.instance.Play("HeavyDoor", 0.5f, true);
        });
    }

    void HatchOpened()
    {
        hatchOpened = true;

        EnableInteractable(EXIT, true);
    }

    void ChecKEnableExit()
    {
        if (hatchOpened && isSubGlimpsePicked && isCrowbarPicked)
        {
            EnableInteractable(EXIT, true);
        }
    }

    /// <summary>
    /// Skips the base PreExit and ends the level at once with EndLevel(0).
    /// </summary>
    internal override void PreExit()
    {
        EndLevel(0);
    }

    /// <summary>
    /// Removes the player from play, shows the water and starts closing the hatch under the cut
    /// scene.
    /// </summary>
    internal override void HidePlayer()
    {
        base.HidePlayer();

        player.GetComponent<PlayerMovement>().enabled = false;
        player.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        playerModel.SetActive(false);
        helmet.SetActive(false);

        water.SetActive(true);

        LevelUI.instance.Hide(false);

        CloseHatch();

        OpenView(EXIT_CUT_SCENE, false);
    }

    internal override void OutroHideClicked()
    {
        base.OutroHideClicked();

        // Waits two seconds before reopening the cut scene, which then schedules HatchClosed.
        Invoke("EndLevelSequence", 2);
    }

    void EndLevelSequence()
    {
        OpenView(EXIT_CUT_SCENE, false);

        Invoke("HatchClosed", 1.1f);
    }

    public override void Activate(bool flag = true)
    {
        base.Activate(flag);
    }

    public override void Zoom(bool direction = true)
    {
        base.Zoom(direction);

        // Water is visible only while direction is false.
        water.SetActive(!direction);
    }
}
