/*
 * Scripts level five. Component events from placing or picking up items either start placement
 * tweens or switch on hints for the next target. Completed puzzles open the safe, the desk doors
 * and the painting doors one second later. Placement tweens end in the *Put methods, which set a
 * flag and call UpdateRay. The combination of flags chooses the laser cut scene and starts a chain
 * of timed ray tweens that ends in the painting extrusion. Init marks the projector as placed, so
 * it must run first.
 */
using UnityEngine;

public class Level5 : Level {
    public Touchable mirrorPlaceTarget;
    public Touchable telescopePlaceTarget;
    public Touchable bulbPlaceTarget;
    public Touchable ladderPlaceTarget;
    public Touchable keyPlaceTarget;

    public Touchable bedTopPillow, safeGlimpse;

    public Slider paper1;
    public GameObject hideMeObj;

    public GameObject[] levelPointLights;
    public GameObject mirrorShadow;

    public GameObject elevator;

    public GameObject[] safeBars;
    public GameObject safeDoor;

    public GameObject leftDeskDoor, leftSymbols1, leftSymbols2;
    public GameObject rightDeskDoor, rightSymbols1, rightSymbols2;

    public GameObject bulbRay, bulbLight, projectorRay;
    public GameObject bulb, projector, telescope, mirror;

    public GameObject vario0, vario1, vario2, vario3;

    public GameObject rightDoor, leftDoor;
    public GameObject[] gears;

    public GameObject chairParticles, mirrorParticles, paintingParticles; 

    public Touchable safeTouch;

    public LineRenderer telescopeRay, mirrorRay;

    public BaseComponent deskTopDoor, deskBottomDoor, woodBars, drawerKey;

    public BaseComponent goldBarTouch;
    public BaseComponent colorPuzzleTouch;

    /// <summary>
    /// View indexes, used with OpenView, views[] and puzzle ids.
    /// </summary>
    private static int PAINTING_VIEW = 4, SAFE_VIEW = 5, SAFE_INSIDE_VIEW = 6, SYMBOLS_VIEW = 8, COLORS_PUZZLE_VIEW = 11, PICTURE_VIEW = 14;
    /// <summary>
    /// Indexes passed to EnableInteractable.
    /// </summary>
    private static int LADDER = 12, PICTURE = 14, EXIT = 15;
    /// <summary>
    /// Indexes passed to ShowCutScene; they are separate from the view and interactable numbers
    /// even where the values coincide.
    /// </summary>
    private static int TELESCOPE_CUT_SCENE = 15, FULL_LASER_CUT_SCENE = 17;

    private static string PAINTING_VIEW_TARGET = "PaintingViewTarget", 
        BULB_TARGET = "bulbTarget", 
        PROJECTOR_TARGET = "projectorTarget",
        TELESCOPE_TARGET = "telescopeTarget",
        MIRROR_TARGET = "mirrorTarget",
        LADDER_TARGET = "ladderTarget",
        MIRROR_PICKUP_TARGET = "mirror",
        TELESCOPE_PICKUP_TARGET = "telescope",
        BULB_PICKUP_TARGET = "bulb",
        LADDER_STEPS_PICKUP_TARGET = "ladderBars",
        ROPE_PICKUP_TARGET = "rope",
        HOOKS_PICKUP_TARGET = "hooks",
        KEY_PICKUP_TARGET = "keyDrawer";

    /// <summary>
    /// Ray lengths are the local Z of the line end points; EXTRUSION_TIME is in seconds.
    /// </summary>
    private static float MIRROR_RAY_MAX = 10.0f, TELESCOPE_RAY_MAX = 2.11f, EXTRUSION_TIME = 1.5f;

    bool laserBusy;

    /// <summary>
    /// Set by the *Put methods and read only by UpdateRay; none is reset to false here.
    /// </summary>
    bool bulbPut = false, projectorPut = false, telescopePut = false, mirrorPut = false;

    public override void Init()
    {
        base.Init();

        elevator.transform.localPosition = new Vector3(elevator.transform.localPosition.x, 4.99f, elevator.transform.localPosition.z);

        EnableInteractable(PICTURE, false);
        EnableInteractable(EXIT, false);

        hideMeObj.SetActive(true);
        foreach (GameObject go in levelPointLights)
        {
            go.SetActive(true);
        }

        // Flags the projector as placed from the start, so UpdateRay only waits on the bulb,
        // telescope and mirror; with no bulb yet, this call does nothing.
        ProjectorPut();        
    }

    internal override void HandlePuzzleEvent(EventManager.PuzzleEventType type, Puzzle puzzle, object data)
    {
        base.HandlePuzzleEvent(type, puzzle, data);
        if(type == EventManager.PuzzleEventType.Complete)
        {            
            if (puzzle.id == SAFE_VIEW)
            {
                // Invoke finds the method by name, so renaming OpenSafe, OpenDeskDoors or
                // OpenPaintingDoors breaks these calls without a compile error. The doors start
                // moving one second after completion.
                Invoke("OpenSafe", 1.0f);
                AnalyticsManager.TrackCustomEvent(AnalyticsManager.SOLVE_SAFE_PUZZLE);
            }
            else if (puzzle.id == SYMBOLS_VIEW)
            {
                Invoke("OpenDeskDoors", 1.0f);
                AnalyticsManager.TrackCustomEvent(AnalyticsManager.SOLVE_DESK_SYMBOLS_PUZZLE);
            }
            else if (puzzle.id == COLORS_PUZZLE_VIEW)
            {
                Invoke("OpenPaintingDoors", 1.0f);
                AnalyticsManager.TrackCustomEvent(AnalyticsManager.SOLVE_COLOR_PUZZLE);
            }
        }
    }

    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
    {
        base.ReceiveComponentEvent(component, evt, value);

        if (component.componentId == BULB_TARGET)
        {
            // The bulb slides into its socket from 0.5 s to 1.0 s, then spins a full turn from 1.0
            // s to 1.5 s; BulbPut runs only after the spin.
            LeanTween.moveLocal(bulb, new Vector3(1.860256f, -0.386013f, 1.83532f), 0.5f).setDelay(0.5f).setEaseOutCubic().setOnComplete(()=> 
            {
                Sounds.instance.Play("stoneImpact");
            });
            LeanTween.rotateAroundLocal(bulb, new Vector3(0, 0, 1), 360.0f, 0.5f).setDelay(1.0f).setEaseInCubic().setOnComplete(BulbPut);
            AnalyticsManager.TrackCustomEvent(AnalyticsManager.USE_LIGHTBULB);
        }
        else if (component.componentId == PAINTING_VIEW_TARGET)
        {
            // Clears the hint on the painting target before moving the player there and opening
            // the view.
            EnableHint(component, false);
            OpenPaintingView();
        }
        else if (component.componentId == PROJECTOR_TARGET)
        {
            // The projector is already flagged in Init, so ProjectorPut here just reruns UpdateRay
            // with the same flag.
            LeanTween.moveLocal(projector, new Vector3(2.002006f, -0.4148283f, 1.216433f), 0.5f).setDelay(0.5f).setEaseOutCubic().setOnComplete(ProjectorPut);
        }
        else if (component.componentId == TELESCOPE_TARGET)
        {
            LeanTween.moveLocal(telescope, new Vector3(2.509429f, -0.6835337f, 1.305126f), 0.5f).setDelay(0.5f).setEaseOutCubic().setOnComplete(TelescopePut);
            AnalyticsManager.TrackCustomEvent(AnalyticsManager.USE_TELESCOPE);
        }
        else if (component.componentId == MIRROR_TARGET)
        {
            LeanTween.moveLocal(mirror, new Vector3(4.674812f, -1.785263f, 1.284802f), 0.5f).setDelay(0.5f).setEaseOutCubic().setOnComplete(MirrorPut);
            AnalyticsManager.TrackCustomEvent(AnalyticsManager.USE_MIRROR);
        }
        else if (component.componentId == LADDER_TARGET)
        {
            LadderPut();
            AnalyticsManager.TrackCustomEvent(AnalyticsManager.PLACE_LADDER);
        }
        else if (component.componentId == MIRROR_PICKUP_TARGET)
        {
            // Each pickup hints at where the item goes next; the mirror pickup also hides the
            // mirror's shadow.
            EnableHint(mirrorPlaceTarget, true);
            mirrorShadow.SetActive(false);
            AnalyticsManager.TrackCustomEvent(AnalyticsManager.GET_MIRROR);
        }
        else if (component.componentId == HOOKS_PICKUP_TARGET)
        {
            EnableHint(ladderPlaceTarget, true);
        }
        else if (component.componentId == TELESCOPE_PICKUP_TARGET)
        {
            EnableHint(telescopePlaceTarget, true);
            AnalyticsManager.TrackCustomEvent(AnalyticsManager.GET_TELESCOPE);
        }
        else if (component.componentId == BULB_PICKUP_TARGET)
        {
            EnableHint(bulbPlaceTarget, true);
            AnalyticsManager.TrackCustomEvent(AnalyticsManager.GET_LIGHTBULB);
        }
        else if (component.componentId == LADDER_STEPS_PICKUP_TARGET)
        {
            // Picking up the ladder bars hints the drawer key, and picking up the key hints its
            // place target.
            EnableHint(drawerKey, true);
        }
        else if (component.componentId == KEY_PICKUP_TARGET)
        {
            EnableHint(keyPlaceTarget, true);
        }
        else if (component.componentId == ROPE_PICKUP_TARGET)
        { 
            AnalyticsManager.TrackCustomEvent(AnalyticsManager.GET_ROPE);
        }

    }

    void OpenPaintingView()
    {
        // Moves the player toward the painting interactable, then opens the painting view.
        player.GetComponent<PlayerMovement>().OnInteractableClick(interactables[PAINTING_VIEW]);
        OpenView(PAINTING_VIEW, false);
    }

    void UpdateRay()
    {   
            // The chain needs the bulb first and then the projector. With both, mirror plus
            // telescope gives the full laser scene, telescope alone gives the chair-burning scene,
            // and mirror alone only shows the projector ray.
            if(bulbPut)
            {
                bulbRay.SetActive(true);

                if(projectorPut)
                {                    
                    projectorRay.SetActive(true);

                    if(mirrorPut && telescopePut)
                    {
                        ShowCutScene(FULL_LASER_CUT_SCENE);
                        projectorRay.SetActive(false);

                        // If the telescope was placed first, its ray already reached 2.11 in the
                        // telescope-only branch. The tween is then skipped and the chain goes
                        // straight to TelescopeRayComplete, which also puts out the chair fire.
                        if (telescopeRay.GetPosition(1).z < TELESCOPE_RAY_MAX)
                        {
                            LeanTween.value(telescopeRay.GetPosition(1).z, TELESCOPE_RAY_MAX, 0.75f).setDelay(1).setOnUpdate(UpdateTelescopeRay).setOnComplete(TelescopeRayComplete).setOnStart(() =>
                              Sounds.instance.Play("Laser", 0.4f));
                        }
                        else
                            TelescopeRayComplete();
                    }
                    else if(telescopePut)
                    {
                        ShowCutScene(TELESCOPE_CUT_SCENE);
                        projectorRay.SetActive(false);
                        // The ray end grows from its current Z to 2.11 over 0.75 s after a 1 s
                        // delay; then the chair starts burning.
                        LeanTween.value(telescopeRay.GetPosition(1).z, TELESCOPE_RAY_MAX, 0.75f).setDelay(1).setOnUpdate(UpdateTelescopeRay).setOnComplete(BurnChair).setOnStart(() =>
                            Sounds.instance.Play("Laser", 0.4f));
                    }                    
                }
            }
    }

    void BulbPut()
    {
        Sounds.instance.Play("Click");
        bulbPut = true;
        // Switches the bulb to the lit material; ExtrudePainting restores the default one.
        bulb.GetComponent<Renderer>().material = Main.instance.settings.litMaterial;
        bulbLight.SetActive(true);

        UpdateRay();
    }

    void ProjectorPut()
    {
        projectorPut = true;
        UpdateRay();
    }

    void TelescopePut()
    {
        Sounds.instance.Play("stoneImpact");
        telescopePut = true;
        UpdateRay();
    }

    void MirrorPut()
    {
        Sounds.instance.Play("genericImpact");
        mirrorPut = true;
        UpdateRay();
    }

    void BurnChair()
    {
        chairParticles.SetActive(true);
    }

    /// <summary>
    /// The mirror ray grows from 0 to 10 between 1 s and 3 s, and the painting particles start at 3
    /// s. ExtrudePainting is invoked by name at 4.4 s, after the mirror ray has finished.
    /// </summary>
    void TelescopeRayComplete()
    {
        chairParticles.SetActive(false);

        mirrorParticles.SetActive(true);
        LeanTween.value(0, MIRROR_RAY_MAX, 2f).setDelay(1).setOnUpdate(UpdateMirrorRay).setOnComplete(MirrorRayComplete).setOnStart(() =>
            Sounds.instance.Play("Laser", 0.4f));

        Invoke("ExtrudePainting", 4.4f);
    }

    void MirrorRayComplete()
    {
        paintingParticles.SetActive(true);
    }

    /// <summary>
    /// UpdateMirrorRay and UpdateTelescopeRay move end point 1 along Z and zero its X.
    /// UpdateMirrorRay0 and StopTelescopeRay move start point 0.
    /// </summary>
    void UpdateMirrorRay(float rayLength)
    {
        mirrorRay.SetPosition(1, new Vector3(0, 0, rayLength));
    }

    void UpdateTelescopeRay(float rayLength)
    {
        telescopeRay.SetPosition(1, new Vector3(0, 0, rayLength));
    }

    void ExtrudePainting()
    {
        EnableInteractable(PICTURE, true);

        bulbLight.SetActive(false);
        bulbRay.SetActive(false);
        bulb.GetComponent<Renderer>().material = Main.instance.settings.defaultMaterial;
        // Widens the mirror ray's end point in X from 0 to 0.15 over 4.5 s and keeps its Z. This
        // starts 5.1 s after TelescopeRayComplete, after UpdateMirrorRay has stopped writing X =
        // 0.
        LeanTween.value(0, 0.15f, EXTRUSION_TIME+3).setOnUpdate((float xLength)=> {
            mirrorRay.SetPosition(1, new Vector3(xLength, 0, mirrorRay.GetPosition(1).z));
        }).setDelay(0.7f).setEaseOutCubic();

        // vario0 turns 180 degrees in 0.7 s, and the slides below start after a 0.7 s delay, so
        // the turn ends before the pieces move left.
        LeanTween.rotateLocal(vario0, new Vector3(0, 180, 0), 0.7f).setEase(LeanTweenType.easeInOutCubic);

        LeanTween.moveLocalX(vario0, -4.335f, EXTRUSION_TIME).setEase(LeanTweenType.easeInOutCubic).setDelay(0.7f).setOnStart(()=> 
            Sounds.instance.Play("concreteMove", 0.7f, false));

        LeanTween.moveLocalX(vario1, -4.263f, EXTRUSION_TIME).setEase(LeanTweenType.easeInOutCubic).setDelay(0.7f);
        LeanTween.moveLocalX(vario2, -4.58f, EXTRUSION_TIME).setEase(LeanTweenType.easeInOutCubic).setDelay(0.7f);
        LeanTween.moveLocalX(vario3, -4.939f, EXTRUSION_TIME).setEase(LeanTweenType.easeInOutCubic).setDelay(0.7f);
        LeanTween.moveLocal(paintingParticles, new Vector3(-4.236f, -1.541f, 1.546f), EXTRUSION_TIME).setEase(LeanTweenType.easeInOutCubic).setDelay(0.7f);
        // Moves the telescope ray's start point up to its end at 2.11, collapsing the beam, and
        // then turns the mirror beam off the same way.
        LeanTween.value(telescopeRay.GetPosition(0).z, TELESCOPE_RAY_MAX, 0.4f).setDelay(1).setOnUpdate(StopTelescopeRay).setOnComplete(StopMirrorRay);

        EnableHint(views[COLORS_PUZZLE_VIEW], true);
    }

    void StopTelescopeRay(float rayLength)
    {
        telescopeRay.SetPosition(0, new Vector3(0, 0, rayLength));
    }

    void StopMirrorRay()
    {
        // Stops mirror particle emission, then drags the mirror ray's start point from 0 to 10,
        // its end Z, so the beam shrinks to nothing. The painting particles stop once it is gone.
        mirrorParticles.GetComponent<ParticleSystem>().Stop();
        LeanTween.value(0, MIRROR_RAY_MAX, 0.7f).setDelay(1).setOnUpdate(UpdateMirrorRay0).setOnComplete(MirrorRayTurnOffComplete);
    }

    void UpdateMirrorRay0(float rayLength)
    {
        mirrorRay.SetPosition(0, new Vector3(0, 0, rayLength));
    }

    void MirrorRayTurnOffComplete()
    {
        paintingParticles.GetComponent<ParticleSystem>().Stop();
    }

    void LadderPut()
    {
        // Placing the ladder swaps the ladder interactable for the exit, calls
        // OpenMainCamera(false), and hints the bed pillow and the safe glimpse.
        Sounds.instance.Play("Fabric3");

        EnableInteractable(LADDER, false);
        EnableInteractable(EXIT, true);
        OpenMainCamera(false);
        EnableHint(bedTopPillow, true);
        EnableHint(safeGlimpse, true);
    }

    void OpenSafe()
    {
        // Opens the painting view and locks the safe touchable. The bars retract to half Z scale
        // starting at 0.25 s, and the door swings to 90 degrees between 1 s and 3 s.
        OpenView(PAINTING_VIEW, false);
        safeTouch.Enable(false, true);
        EnableHint(safeTouch, false);

        foreach (var door in safeBars)
        {
            LeanTween.scaleZ(door, 0.5f, 0.30f).setEaseOutCirc().setDelay(0.25f).setOnStart(()=> 
                Sounds.instance.Play("metalCling", 0.6f));
        }

        LeanTween.rotateLocal(safeDoor, new Vector3(0, 0, 90), 2.0f).setEaseOutBack().setDelay(1.0f).setOnComplete(SafeOpened).setOnStart(() => 
            Sounds.instance.Play("metalDoorOpen", 1f, false));
    }

    void SafeOpened()
    {
        // Repoints the safe touchable at the inside-of-safe view before re-enabling it.
        safeTouch.viewId = SAFE_INSIDE_VIEW;
        safeTouch.Enable(true, true);
        goldBarTouch.Enable(true, true);
        EnableHint(safeTouch, true);
        EnableHint(goldBarTouch, true);

        EnableHint(views[SYMBOLS_VIEW], true);
        EnableHint(paper1, true);
    }    

    void OpenDeskDoors()
    {
        Sounds.instance.Play("ReleaseSlider");
        // The symbol objects are reparented onto the doors so they ride along with the door
        // tweens.
        leftSymbols1.transform.parent = leftDeskDoor.transform;
        leftSymbols2.transform.parent = leftDeskDoor.transform;

        rightSymbols1.transform.parent = rightDeskDoor.transform;
        rightSymbols2.transform.parent = rightDeskDoor.transform;
        LeanTween.moveLocalY(leftDeskDoor, 0.154f, 0.5f).setEaseOutBack();
        // Only the right door's tween calls DoorsOpened; both tweens last 0.5 s, so they finish
        // together.
        LeanTween.moveLocalY(rightDeskDoor, -0.337f, 0.5f).setEaseOutBack().setOnComplete(DoorsOpened);
        EnableHint(paper1, false);
    }

    void DoorsOpened()
    {
        deskTopDoor.Enable(true, true);
        deskBottomDoor.Enable(true, true);
        EnableHint(deskTopDoor, true);
        EnableHint(deskBottomDoor, true);
    } 

    void OpenPaintingDoors()
    {
        OpenView(PICTURE_VIEW, false);

        // Gears 0 to 2 go with the left door and 3 to 5 with the right, so gears needs at least
        // six entries.
        for (int i = 0; i < 3; i++)
        {
            gears[i].transform.parent = leftDoor.transform;
        }

        for (int i = 3; i < 6; i++)
        {
            gears[i].transform.parent = rightDoor.transform;
        }

        LeanTween.moveLocalY(leftDoor, 0.269f, 1.3f).setEaseOutBack().setDelay(0.5f).setOnStart(OnPaintingDoorOpenStart);

        LeanTween.moveLocalY(rightDoor, -0.256f, 1.3f).setEaseOutBack().setDelay(0.5f);
        // PaintingDoorsOpened runs by name at 1 s, while the doors are still sliding until 1.8 s.
        Invoke("PaintingDoorsOpened", 1f);
        colorPuzzleTouch.Kill(true);
    }

    void OnPaintingDoorOpenStart()
    {
        Sounds.instance.Play("metalMechanicsm", 0.7f);
    }

    void PaintingDoorsOpened()
    {
        // Unlocks the wood bars and the drawer key; only the wood bars get a hint.
        woodBars.Enable(true, true);
        drawerKey.Enable(true, true);
        EnableHint(woodBars, true);
    }

}
