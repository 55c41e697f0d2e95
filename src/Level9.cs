/*
 * Drives the level's puzzle chain and its boat finale. Solving the arrow puzzle turns a wheel and
 * opens the wheel door. Turning the wheel slider near its limit frees the water wheel and the
 * slider puzzles, and opens the puzzle doors in pairs. Each solved slider puzzle raises a column;
 * triggering that column's target lowers it again, enables its navmesh area and unlocks the next
 * lantern, puzzle or exit. Most steps are delayed with Invoke or LeanTween, and the delayed
 * methods read the shared currentColumn and currentDoor fields when they run. On exit the player
 * is hidden, then MoveBoat sails and fades the boat before LevelComplete.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class Level9 : Level
{
    /// <summary>
    /// Ids for views, interactables and cut scenes. Some share a value: 14 for
    /// SLIDER_PUZZLE_GREEN_VIEW and SLIDER_PUZZLE3, and 16 for EXIT and WATER_WHEEEL_CUT_SCENE.
    /// </summary>
    static int ARROW_PUZZLE_VIEW = 1;
    static int MEMORY_BOX_VIEW = 5;
    static int SLIDER_PUZZLE_BLUE_VIEW = 4;
    static int SLIDER_PUZZLE_GREEN_VIEW = 14;
    static int SLIDER_PUZZLE_RED_VIEW = 10;
    static int RED_LANTERN = 7;
    static int GREEN_LANTERN = 8;
    static int SLIDER_PUZZLE_DOORS2 = 9;
    static int SLIDER_PUZZLE3 = 14;
    static int TREE = 15;
    static int EXIT = 16;
    static int WATER_WHEEEL_CUT_SCENE = 16;
    static int BLUE_COLUMN_CUT_SCENE = 20;
    static int RED_COLUMN_CUT_SCENE = 21;
    static int GREEN_COLUMN_CUT_SCENE = 22;
    static int EXIT_CUT_SCENE = 23;
    static string BLUE_COLUMN_TARGET = "pilonBlueExtrude";
    static string RED_COLUMN_TARGET = "pilonRedExtrude";
    static string GREEN_COLUMN_TARGET = "pilonGreenExtrude";
    static string WHEEL_SLIDER = "wheel";
    /// <summary>
    /// Not assigned here, so it holds int's default of 0 and RotateWheel opens view 0.
    /// </summary>
    static int WHEEL_VIEW;
    static float PUZZLE_DOORS_SCENE_TIME = 4f;
    static int PURPLE_GLIMPSE_INTERACTABLE = 15;

    // Buildables
    public GameObject level7ExitLight;
    public GameObject level8ExitLight;
    /// <summary>
    /// One collider per column, indexed like columns. Each is switched off in Init and switched on
    /// by ActivateNavMeshArea when its column is lowered.
    /// </summary>
    public MeshCollider[] navMeshColliders;

    // Puzzles
    public Interactable sliderPuzzle3Interactable;

    // Hints
    public Touchable sliderPuzzleOpenTarget1;
    public Touchable sliderPuzzleOpenTarget2;
    public Touchable toolTarget2; // red
    public Touchable toolTarget3; // green
    public Touchable blueGemTarget;
    public Touchable redGemTarget;
    public Touchable greenGemTarget;
    public Touchable greenGlimpse;
    public Touchable purpleGlimpse;

    // Wheel Puzzle
    public GameObject wheel;
    public GameObject blocker;
    public GameObject waterWheel;

    // Memory Box Puzzle
    public GameObject boxDoor1;
    public GameObject boxDoor2;

    // Puzzle Doors
    public GameObject[] puzzleDoors;
    /// <summary>
    /// Target local positions for puzzleDoors, matched by index.
    /// </summary>
    public Vector3[] doorsPosition;

    // Columns
    public Column[] columns;

    // FINALE
    public GameObject boatGirl;
    public GameObject playerShadow;
    public GameObject boat;
    public GameObject[] boatParts;
    public GameObject boatmanObj;
    public GameObject boatmanPoleObj;
    public GameObject boatGirlObj;
    public Animator monkBoat;
    public Material fadeMaterial;


    public BaseComponent arrowTouch;
    public BaseComponent wheelDoor;
    public BaseComponent tool;
    public BaseComponent[] sliderPuzzleTouches;

    /// <summary>
    /// Index of the next door to open; ShowDoorOpening advances it by two per call.
    /// </summary>
    int currentDoor;
    /// <summary>
    /// Which column (0 blue, 1 red, 2 green) the delayed RiseColumn or BringDownColumn acts on. It
    /// is read when those methods run, one second after it is set.
    /// </summary>
    int currentColumn;

    /// <summary>
    /// Set when the last boat part finishes fading; it stops the splash loop.
    /// </summary>
    bool isComplete;

    int currentScene = 1;

    public override void Init()
    {
        base.Init();

        level7ExitLight.SetActive(false);
        level8ExitLight.SetActive(false);

        // Everything later in the chain starts locked; BringDownColumn unlocks it stage by stage.
        EnableInteractable(RED_LANTERN, false);
        EnableInteractable(GREEN_LANTERN, false);
        EnableInteractable(SLIDER_PUZZLE_DOORS2, false);
        EnableInteractable(SLIDER_PUZZLE3, false);
        EnableInteractable(EXIT, false);
        EnableInteractable(PURPLE_GLIMPSE_INTERACTABLE, false);

        foreach (Column column in columns)
        {
            EnableInteractable(column.interactable, false);
        }


        foreach (MeshCollider meshCollider in navMeshColliders)
        {
            // Both the object and the collider stay off until the matching column comes down.
            meshCollider.gameObject.SetActive(false);
            meshCollider.enabled = false;
        }

    }

    internal override void HandlePuzzleEvent(EventManager.PuzzleEventType type, Puzzle puzzle, object data)
    {
        base.HandlePuzzleEvent(type, puzzle, data);

        switch (type)
        {
            case EventManager.PuzzleEventType.Complete:

                if (puzzle.id == ARROW_PUZZLE_VIEW)
                {
                    // Each completion schedules its follow-up one second later and records an
                    // analytics event.
                    Invoke("RotateWheel", 1f);
                    AnalyticsManager.TrackCustomEvent(AnalyticsManager.SOLVE_ARROW_PUZZLE);
                }

                if (puzzle.id == MEMORY_BOX_VIEW)
                {
                    Invoke("OpenBox", 1f);
                    AnalyticsManager.TrackCustomEvent(AnalyticsManager.SOLVE_MEMORY_BOX_PUZZLE);
                }

                if (puzzle.id == SLIDER_PUZZLE_BLUE_VIEW )
                {
                    currentColumn = 0;
                    sliderPuzzleOpenTarget1.Enable(false, true);
                    // Each slider puzzle sets its column, disables its opening target, shows that
                    // column's cut scene and raises the column after a second.
                    ShowCutScene(BLUE_COLUMN_CUT_SCENE, 1f);
                    Invoke("RiseColumn", 1f);
                    AnalyticsManager.TrackCustomEvent(AnalyticsManager.SOLVE_FIRST_SLIDER_PUZZLE);
                }

                if (puzzle.id == SLIDER_PUZZLE_RED_VIEW)
                {
                    currentColumn = 1;
                    sliderPuzzleOpenTarget2.Enable(false, true);
                    ShowCutScene(RED_COLUMN_CUT_SCENE, 1f);
                    Invoke("RiseColumn", 1f);
                    AnalyticsManager.TrackCustomEvent(AnalyticsManager.SOLVE_SECOND_SLIDER_PUZZLE);
                }

                if (puzzle.id == SLIDER_PUZZLE_GREEN_VIEW)
                {
                    currentColumn = 2;
                    sliderPuzzle3Interactable.Enable(false);
                    ShowCutScene(GREEN_COLUMN_CUT_SCENE, 1f);
                    Invoke("RiseColumn", 1f);
                    AnalyticsManager.TrackCustomEvent(AnalyticsManager.SOLVE_THIRD_SLIDER_PUZZLE);
                }

                break;
        }        
    }

    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
    {
        base.ReceiveComponentEvent(component, evt, value);

        if (component.isEnabled && component.componentId == WHEEL_SLIDER)
        {
            // Counts as turned at 90% of maxAngle; for example, a maxAngle of 180 needs a
            // currentAngle of 162 or more.
            if (((Rotator)component).currentAngle >= (((Rotator)component).maxAngle - ((Rotator)component).maxAngle * 0.1f))
            {
                component.Enable(false, true);

                ShowCutScene(WATER_WHEEEL_CUT_SCENE, 1f);
                Invoke("UnblockWaterWheel", 1f);
            }
        }

        if (component.componentId == BLUE_COLUMN_TARGET)
        {
            currentColumn = 0;
            // Turns on this column's navmesh collider before BringDownColumn runs a second later.
            ActivateNavMeshArea(0);
            Invoke("BringDownColumn", 1f);
        }

        if (component.componentId == RED_COLUMN_TARGET)
        {
            currentColumn = 1;
            ActivateNavMeshArea(1);
            Invoke("BringDownColumn", 1f);
        }

        if (component.componentId == GREEN_COLUMN_TARGET)
        {
            currentColumn = 2;
            ActivateNavMeshArea(2);
            // Only the green column also unlocks the purple glimpse.
            EnableInteractable(PURPLE_GLIMPSE_INTERACTABLE, true);
            Invoke("BringDownColumn", 1f);
        }
    }

    private void ActivateNavMeshArea(int index)
    {
        navMeshColliders[index].gameObject.SetActive(true);
        navMeshColliders[index].enabled = true;
    }

    void RotateWheel()
    {
        OpenView(WHEEL_VIEW);
        // Removes the arrow puzzle's touch before the wheel turns.
        arrowTouch.Kill(true);

        // A half turn about local x over 2.5 s after a 1 s delay; the wheel door is enabled only
        // when the turn ends.
        LeanTween.rotateAroundLocal(wheel,
            new Vector3(1f, 0f, 0f), 180f, 2.5f)
            .setEaseOutCubic()
            .setDelay(1f)
            .setOnComplete(EnableWheelDoor)
            .setOnStart(()=>
            {
                Sounds.instance.Play("brickSlide2", 1f, false);
            });
    }

    void EnableWheelDoor()
    {
        wheelDoor.Enable(true, true);       
        EnableHint(wheelDoor, true);
    }

    void UnblockWaterWheel()
    {        
        // The slider puzzle touches become usable as soon as the water wheel is freed.
        foreach (BaseComponent slider in sliderPuzzleTouches)
        {
            slider.Enable(true, true);
        }
        LeanTween.moveLocalZ(blocker, 
            -5.868f, 1f)
            .setEaseOutCubic()
            .setDelay(1f)
            .setOnStart(()=>
            {
                Sounds.instance.Play("brickSlide", 0.4f, false);
            });
        

        // The first full turn waits 3 s, past the blocker's 1 s delay and 1 s move; LoopWheel then
        // repeats the 5 s turn.
        LeanTween.rotateAroundLocal(waterWheel,
            Vector3.up, 360f, 5f).setEase(LeanTweenType.linear)
            .setDelay(3f).setOnComplete(LoopWheel);

        // Doors start opening at 7 s, while the water wheel's first turn is running (3 s to 8 s).
        Invoke("ShowDoorOpening", 7f);

        EnableHint(views[SLIDER_PUZZLE_BLUE_VIEW], true);

    }

    void LoopWheel()
    {
        LeanTween.rotateAroundLocal(waterWheel,
            Vector3.up, 360f, 5f).setLoopClamp();       
    }

    void ShowDoorOpening()
    {
        // Each call opens puzzleDoors[currentDoor] and the door after it, a second apart, so
        // puzzleDoors and doorsPosition are read in pairs.
        LeanTween.moveLocal(puzzleDoors[currentDoor],
            doorsPosition[currentDoor], 1f)
            .setEaseOutCubic()
            .setDelay(1f)
            .setOnStart(()=>
            {
                Sounds.instance.Play("metalDragging", 0.5f, true);
            });
        currentDoor++;
        LeanTween.moveLocal(puzzleDoors[currentDoor],
           doorsPosition[currentDoor], 1f)
           .setEaseOutCubic()
           .setDelay(2f)
           .setOnStart(() =>
            {
                Sounds.instance.Play("metalDragging", 0.5f, true);
            });
        currentDoor++;
        currentScene++;
        // Example with four doors: the first call opens doors 0 and 1 and leaves currentDoor at 2,
        // so it repeats after 4 s. The second call opens doors 2 and 3, reaches 4, and stops.
        if(currentDoor < puzzleDoors.Length)
        {
            Invoke("ShowDoorOpening", PUZZLE_DOORS_SCENE_TIME);            
        }

    }

    void OpenBox()
    {
        tool.Enable(true, true);
        EnableHint(tool, true);
        Sounds.instance.Play("drawer", 0.5f, false);
        LeanTween.rotateAroundLocal(boxDoor1, new Vector3(1f, 0f, 0f), -10f, 1f).setEaseOutCubic().setDelay(0.5f);
        LeanTween.rotateAroundLocal(boxDoor2, new Vector3(1f, 0f, 0f), -10f, 1f).setEaseOutCubic().setDelay(0.5f);
    }

    void RiseColumn()
    {

        if (currentColumn == 0)
        {
            EnableHint(blueGemTarget, true);
        } else if (currentColumn == 1)
        {
            EnableHint(redGemTarget, true);
        } else if (currentColumn == 2)
        {
            EnableHint(greenGemTarget, true);
        }

        // Makes the column's interactable usable, then starts its timed rise.
        EnableInteractable(columns[currentColumn].interactable, true);
        columns[currentColumn].Rise();
    }


    void BringDownColumn()
    {
        switch (currentColumn)
        {
            case 0:
                // Each case opens the column's cut scene view and unlocks the next stage. Blue
                // unlocks the red lantern and the second door puzzle, red unlocks the green
                // lantern and the third puzzle, and green unlocks the tree and the exit.
                OpenView(BLUE_COLUMN_CUT_SCENE);
                EnableInteractable(RED_LANTERN, true);
                EnableInteractable(SLIDER_PUZZLE_DOORS2, true);
                EnableHint(toolTarget2, true);
                EnableHint(greenGlimpse, true);
                EnableHint(views[SLIDER_PUZZLE_RED_VIEW], true);
                break;

            case 1:
                OpenView(RED_COLUMN_CUT_SCENE);
                EnableInteractable(GREEN_LANTERN, true);
                EnableInteractable(SLIDER_PUZZLE3, true);
                EnableHint(toolTarget3, true);
                EnableHint(views[SLIDER_PUZZLE_GREEN_VIEW], true);
                break;
            case 2:
                OpenView(GREEN_COLUMN_CUT_SCENE);
                EnableInteractable(TREE, true);
                EnableInteractable(EXIT, true);
                EnableHint(purpleGlimpse, true);
                break;
        }
        // The column can no longer be interacted with once it starts coming down.
        EnableInteractable(columns[currentColumn].interactable, false);
        columns[currentColumn].BringDown();
    }

    internal override void PreExit()
    {
        EndLevel(0);
    }

    internal override void HidePlayer()
    {
        base.HidePlayer();

        // The player can no longer move or path, and the boat girl stands in for the player model
        // in the exit cut scene.
        player.GetComponent<PlayerMovement>().enabled = false;
        player.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        playerModel.SetActive(false);
        playerShadow.SetActive(false);
        boatGirl.SetActive(true);
        OpenView(EXIT_CUT_SCENE);
    }

    internal override void OutroHideClicked()
    {
        base.OutroHideClicked();
        // The boat leaves 2 s after the outro hide is clicked.
        Invoke("MoveBoat", 2f);
    }

    void MoveBoat()
    {
        // LevelComplete fires when the boat's 4 s move ends; the start of the monk's move triggers
        // the row animation and the splashes.
        LeanTween.moveLocalX(boat, -18.77f, 4f).setEaseInSine().setOnComplete(LevelComplete);
        LeanTween.moveLocalX(monkBoat.gameObject, -10.72f, 4f).setEaseInSine().setOnStart(PlayRowAnimation);
        LeanTween.moveLocalX(boatGirl, -13.09f, 4f).setEaseInSine();

        GameObject part = boatParts[0];
        // Fades from 3.2 s to 3.9 s, just before the 4 s move ends. Its completion sets
        // isComplete, which stops the splash loop.
        LeanTween.alpha(part, 0f, 0.7f).setDelay(3.2f).setOnComplete(()=>
        {
            isComplete = true;
        });
        // Assigned after the tween is created but before its 3.2 s delay ends, so the fade runs on
        // fadeMaterial.
        part.GetComponent<MeshRenderer>().material = fadeMaterial;

        // Only part 0 fades; the other parts are hidden at once.
        for (int i = 1; i < boatParts.Length; i++)
        {
            boatParts[i].SetActive(false);
        }

        boatmanObj.GetComponent<SkinnedMeshRenderer>().material = fadeMaterial;
        boatmanPoleObj.GetComponent<MeshRenderer>().material = fadeMaterial;
        boatGirlObj.GetComponent<SkinnedMeshRenderer>().material = fadeMaterial;


        LeanTween.alpha(boatmanObj, 0f, 0.7f).setDelay(3.2f);
        LeanTween.alpha(boatmanPoleObj, 0f, 0.7f).setDelay(3.2f);
        LeanTween.alpha(boatGirlObj, 0f, 0.7f).setDelay(3.2f);
    }

    void PlayRowAnimation()
    {
        
        monkBoat.SetBool("row", true);
        PlaySplashSound();      
    }

    void PlaySplashSound()
    {
        if (isComplete)
            return;

        Sounds.instance.Play("waterSplash", 0.2f, true);
        // Repeats every 2 s until the boat fade sets isComplete.
        Invoke("PlaySplashSound", 2f);
    }
}
