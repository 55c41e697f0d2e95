/*
 * Runs the level's scripted flow. It reacts to component, puzzle, dialog and mixer events, keeps
 * counters and flags for taken items and solved puzzles, and unlocks interactables, hints,
 * walkable areas and cut scenes as steps are met. The barman patrols between two spots on a chain
 * of delayed tweens until the autograph puts him in state 2; the next dialog close then removes
 * him along a spline. Pulling the lever moves the dance platform and bars and enables the keypad;
 * the keypad puzzle opens the door and exit, and PreExit walks the player out. Music volume
 * follows the disco flag and the last zoom direction.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.AI;
using System.Linq;

public class Level10 : Level
{
    /// <summary>
    /// Values repeat across groups, for example 7 for DJ_VIEW and DJ, and 12 for EXIT and
    /// BARMAN_CUT_SCENE. What a value means depends on the call it is passed to.
    /// </summary>
    static int SHELLGAME_VIEW = 2, DJ_VIEW = 7, MIXER_VIEW = 8, KEYPAD_VIEW = 9, BLUE_PHONE_VIEW = 10,
               BLUE_PHONE_INTERACTABLE = 5, PINK_PHONE_INTERACTABLE = 6, BAR_CLOSED_OFF_INTERACTABLE = 13,
               NACHOS = 1, CUPS = 2, DISH = 3, DJ = 7, KEYPAD = 9, BAR = 11, EXIT = 12, BARS_AREA = 17, BARMAN_AREA = 25,
               BARMAN_CUT_SCENE = 12, PLATFORM_CUT_SCENE = 13, DOOR_CUT_SCENE = 14, END_CUT_SCENE = 15,
               MIN_VINYL_SPEED = 0, MAX_VINYL_SPEED = 200, FATMAN_VIEW = 0, FATMAN_INTERACTABLE = 0;
    /// <summary>
    /// Amplitude bounds for the waves; Update lerps between them using slider progress.
    /// </summary>
    static float MIN_WAVE_AMPLITUDE = 0.01f, MAX_WAVE_AMPLITUDE = 0.055f;

    static string NACHO_BAG = "nacho", NACHO_DISH = "dish", BARMAN = "barman", FATMAN = "fatMan", VINYL_BLUE_ITEM = "vinylBlue", VINYL_GREEN_ITEM = "vinylGreen", SIGNATURE_ITEM = "autograph", BLUE_PHONE = "PhoneBlue10", BARMAN_BLOCK = "barmanBlock", LEVER_TOUCH = "leverTouch", DISCO_MUSIC = "discoBeat", CHAPTER4_MUSIC = "MB_CH4", BLUE_PHONE_TABLE = "phone002", PINK_PHONE_TABLE = "phone001", BLUE_GLIMPSE = "glimpseBlue001", DISCO_AREA = "DiscoArea", BAR_AREA = "BarArea";

    public KeypadView keypadView;
    public MixerView mixerView;
    public Touchable blueVinylTarget, greenVinylTarget;
    public GameObject floorExtender1, floorExtender2;
    public BoxCollider floorExtenderCollider1, floorExtenderCollider2;
    public Vector3[] barmanPath;
    public Character fatMan, dressGirl, dj;
    public Floatable vynil, signature;
    public GameObject[] rotators, danceFloorCharacters;
    public GameObject platform, bars, door, discoFrame, discoCenter;
    public Animator barman;
    public Barman barmanCharacter;
    public Slider[] speedControllers;
    public RadioFrequency[] waves;
    public BaseComponent[] nachos;
    public BaseComponent cupsTouch, mixerTouch, nachosBlock, dishBlock, barLeverTouch;
    public Transform endLevelTransform;
    float playerDistance;
    /// <summary>
    /// Once doBarmanRoutine is false, MoveBarman queues no new patrol leg. Together, isInDisco and
    /// inLevel select the music volumes.
    /// </summary>
    bool doBarmanRoutine = true, isInDisco, inLevel = true;
    int pinkPhoneTableItemsTaken, vinylsTaken, mixerScratchersPlaced;
    bool isBarmanRemoved, isBluePhoneSolved, isBarLevelUsed = false;

    public override void Init()
    {
        base.Init();
        // These start disabled and are enabled later: the bar in RemoveBarman, the keypad in
        // MovePlatform and the exit in OpenDoor.
        EnableInteractable(KEYPAD, false);
        EnableInteractable(BAR, false);
        EnableInteractable(EXIT, false);
        // State 0 makes the first leg turn to 245 degrees and walk to the point at X -13.252; each
        // leg then calls the opposite state.
        MoveBarman(0);
        floorExtender1.SetActive(true);
        floorExtender2.SetActive(true);
        floorExtenderCollider1.enabled = floorExtenderCollider2.enabled = true;
		// Both scratchers share one handler; OnDestroy removes these subscriptions.
		mixerView.leftScratcherAction += OnMixerScratcherEvent;
		mixerView.rightScrathcerAction += OnMixerScratcherEvent;
		UpdateMusics();
	}

    internal override void OpenViewComplete()
    {
        base.OpenViewComplete();
        // Opening the DJ view counts as entering the disco even if the disco area trigger never
        // fired.
        if (currentView != null && currentView.id == DJ_VIEW && !isInDisco)
        {
            isInDisco = true;
            UpdateMusics();
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        mixerView.leftScratcherAction -= OnMixerScratcherEvent;
        mixerView.rightScrathcerAction -= OnMixerScratcherEvent;
    }

    void MoveBarman(int state)
    {
        if (doBarmanRoutine == false)
        {
            return;
        }
        // Between legs the barman stands idle and can be talked to for the 10-second wait.
        barman.SetBool("walk", false);
        barmanCharacter.Enable(true);
        // The turn runs from 10 to 10.7 seconds. Its start switches him to walking and disables
        // interaction, and its end toggles the nacho and dish blocks. The move runs from 10.7 to
        // 12.7 seconds, and its completion queues the next leg: after state 0 comes MoveBarman(1),
        // which turns to 70 degrees and walks to X -14.38.
        LeanTween.rotateLocal(barman.gameObject, new Vector3(0, state == 1 ? 70 : 245, 0), 0.7f).setDelay(10).setOnStart(() =>
        {
            SetBarmanWalkingState();
        }).setOnComplete(() =>
        {
            ChangeItemsState();
        });
        LeanTween.moveLocal(barman.gameObject, state == 1 ? new Vector3(-14.38f, 0.315f, 68.27f) : new Vector3(-13.252f, 0.315f, 68.798f), 2).setDelay(10.7f).setOnComplete(() =>
        {
            MoveBarman(state == 1 ? 0 : 1);
        });
    }

    void SetBarmanWalkingState()
    {
        barman.SetBool("walk", true);
        barmanCharacter.Enable(false);
    }

    void ChangeItemsState()
    {
        // Unity's object checks skip a block that no longer exists. While both blocks exist, each
        // leg flips them, so their enabled state alternates with the barman's position.
        if(nachosBlock)
        {
            nachosBlock.Enable(!nachosBlock.isEnabled);
        }
        if(dishBlock)
        {
            dishBlock.Enable(!dishBlock.isEnabled);
        }
    }

    internal override void HandlePuzzleEvent(EventManager.PuzzleEventType type, Puzzle puzzle, object data)
    {
        base.HandlePuzzleEvent(type, puzzle, data);
        switch (type)
        {
            case EventManager.PuzzleEventType.Complete:
                if (puzzle.id == SHELLGAME_VIEW)
                {
                    // The cup reward arrives one second after the shell game completes.
                    Invoke("GetReward", 1);
                    AnalyticsManager.TrackCustomEvent(AnalyticsManager.SOLVE_CUP_PUZZLE);
                }
                else if(puzzle.id == MIXER_VIEW)
                {
                    Invoke("GetSignature", 2);
                    AnalyticsManager.TrackCustomEvent(AnalyticsManager.SOLVE_MIXER_PUZZLE);
                }
                else if (puzzle.id == KEYPAD_VIEW)
                {
                    // The door cut scene and the door opening are both delayed by one second.
                    ShowCutScene(DOOR_CUT_SCENE, 1);
                    Invoke("OpenDoor", 1);
                    AnalyticsManager.TrackCustomEvent(AnalyticsManager.SOLVE_DOOR_KEYCODE_PUZZLE);
                }
                else if(puzzle.id == BLUE_PHONE_VIEW)
                {
                    // Solving the phone only affects keypad skipping; the keypad hint depends on
                    // the lever.
                    isBluePhoneSolved = true;
                    CheckKeypadHintAndSkip();
                    AnalyticsManager.TrackCustomEvent(AnalyticsManager.SOLVE_BLACK_PHONE_PUZZLE);
                }
                break;
        }
    }

    public override void HandleSystemEvent(EventManager.SystemEventType evt, object data)
    {
        if (evt == EventManager.SystemEventType.DialogHidden)
        {
            // Reaching state 2 through the autograph starts the barman's removal when the next
            // dialog closes; isBarmanRemoved keeps this from happening twice.
            if (isBarmanRemoved == false && barmanCharacter.state == 2)
            {
                // Stops the patrol from queuing new legs; RemoveBarman also cancels the tweens
                // already running.
                doBarmanRoutine = false;
                ShowCutScene(BARMAN_CUT_SCENE, 1);
                Invoke("RemoveBarman", 1);

                EnableHint(barLeverTouch);
                EnableHint(views[BAR]);
            }
        }
    }

    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
    {
        base.ReceiveComponentEvent(component, evt, value);
        // Uses Contains rather than equality, so any component id that includes NACHO_BAG matches.
        if (component.componentId.Contains(NACHO_BAG))
        {
            NachoTaken();
        }
        else if (component.componentId == NACHO_DISH)
        {
            dishBlock.Kill();
        }
        else if (component.componentId == VINYL_BLUE_ITEM)
        {
            fatMan.Enable();
            // Both vinyl branches share one counter, so the hints appear at 2 whichever vinyl is
            // taken first.
            vinylsTaken++;
            CheckVinylsTaken();
        }
        else if (component.componentId == VINYL_GREEN_ITEM)
        {
            dressGirl.Enable();
            vinylsTaken++;
            CheckVinylsTaken();
        }
        else if (component.componentId == SIGNATURE_ITEM)
        {
            dj.Enable();
            EnableHint(dj, false);
        }
        else if (component.componentId == BARMAN_BLOCK)
        {
            // Say runs while the barman is in state 1, then state 0 is restored for the patrol
            // interaction.
            barmanCharacter.SetState(1);
            barmanCharacter.Say();
            barmanCharacter.SetState(0);
        }
        else if (component.componentId == BLUE_PHONE_TABLE)
        {
            DisableBluePhoneInteractable();
        }
        else if (component.componentId == PINK_PHONE_TABLE)
        {
            pinkPhoneTableItemsTaken++;
        }
        else if (component.componentId == BLUE_GLIMPSE)
        {
            pinkPhoneTableItemsTaken++;
        }
        else if (component.componentId == FATMAN)
        {
            EnableHint(views[CUPS]);
        }
        // Checked after every component event. The second of the pink table item and the blue
        // glimpse disables the pink phone interactable, and each later event repeats that call.
        if (pinkPhoneTableItemsTaken >= 2)
        {
            DisablePinkPhoneInteractable();
        }
        if (component.componentId == LEVER_TOUCH)
        {
            ShowCutScene(PLATFORM_CUT_SCENE, 1);
            Invoke("MovePlatform", 1);
        }
        if (component.componentId == DISCO_AREA)
        {
            // Area events are ignored while there is no PlayerMovement instance.
            if (!PlayerMovement.instance)
                return;

            // Once the lever has been used, entering the disco area no longer switches to disco
            // volumes.
            if (isInDisco == false && isBarLevelUsed == false && evt == BaseComponent.ComponentEventType.Enter)
            {
                isInDisco = true;
                UpdateMusics();
            }
        }
        else if (component.componentId == BAR_AREA)
        {
            if (isInDisco == true && evt == BaseComponent.ComponentEventType.Enter)
            {
                isInDisco = false;
                UpdateMusics();
            }
        }
    }

    void CheckKeypadHintAndSkip()
    {
        // Called both by the lever and by solving the phone, so whichever happens second sees both
        // flags. The hint needs the lever; skipping needs the phone.
        if(isBarLevelUsed)
        {
            EnableHint(keypadView);
        }
        if(isBluePhoneSolved)
        {
            keypadView.canSkip = true;
        }
    }

    public void OnMixerScratcherEvent(bool state, bool isScratcherLeft)
    {
        // Both sides behave the same way: placing adds one and checks for 2, and removing
        // subtracts one. For example, left placed gives 1 and right placed gives 2, which sets
        // canSkip; a later removal drops the count to 1, but canSkip stays true.
        if (isScratcherLeft == true)
        {
            if (state == true)
            {
                mixerScratchersPlaced++;
                CheckMixerScratchersPlaced();
            }
            else
            {
                mixerScratchersPlaced--;
            }
        }
        else
        {
            if(state == true)
            {
                mixerScratchersPlaced++;
                CheckMixerScratchersPlaced();
            }
            else
            {
                mixerScratchersPlaced--;
            }
        }
    }

    void CheckMixerScratchersPlaced()
    {
        if(mixerScratchersPlaced >= 2)
        {
            mixerView.canSkip = true;
        }
    }

    void UpdateMusics()
    {
        // Music plays at 0.2 outside the disco or when inLevel is false, and at 0.1 otherwise.
        // Ambience plays at 0.07 only when both flags hold, and 0 otherwise.
        Sounds.instance.SetMusicVolume(isInDisco == false || inLevel == false ? 0.2f : 0.1f);
        Sounds.instance.SetAmbienceMusicVolume(isInDisco == true && inLevel == true ? 0.07f : 0);
    }

    void CheckVinylsTaken()
    {
        if(vinylsTaken >= 2)
        {
            EnableHint(blueVinylTarget);
            EnableHint(greenVinylTarget);
            EnableHint(views[MIXER_VIEW]);
        }
    }

    void DisablePinkPhoneInteractable()
    {
        EnableInteractable(PINK_PHONE_INTERACTABLE, false);
    }

    void DisableBluePhoneInteractable()
    {
        EnableInteractable(BLUE_PHONE_INTERACTABLE, false);
    }

    void RemoveBarman()
    {
        // Opens the BARMAN_AREA walkable area, turns off the nachos, dish and closed-off bar
        // interactables, and enables the bar.
        SetWalkableAreas(BARMAN_AREA);
        EnableInteractable(NACHOS, false);
        EnableInteractable(DISH, false);
        EnableInteractable(BAR, true);
        EnableInteractable(BAR_CLOSED_OFF_INTERACTABLE, false);
        // Cancels the patrol tweens first so they cannot move or turn him while he walks out.
        LeanTween.cancel(barman.gameObject);
        SetBarmanWalkingState();
        // The path is built now, because he can be stopped anywhere along his patrol.
        SetBarmanPath();
        LeanTween.rotateLocal(barman.gameObject, new Vector3(0, 160, 0), 0.5f);
        LeanTween.rotateLocal(barman.gameObject, new Vector3(0, 10, 0), 2.5f).setDelay(1.5f);
        LeanTween.rotateLocal(barman.gameObject, new Vector3(0, 105, 0), 1).setDelay(8);
        // The spline starts after 1 second and lasts 10; the turns at 0, 1.5 and 8 seconds face
        // him along the route, and he is hidden at the end.
        LeanTween.moveSplineLocal(barman.gameObject, barmanPath, 10).setOnComplete(()=> 
        {
            barman.gameObject.SetActive(false);
        }).setDelay(1);  
        isBarmanRemoved = true;
    }

    void SetBarmanPath()
    {
        // The start and end points are duplicated because LeanTween splines treat the first and
        // last entries as control points.
        barmanPath = new Vector3[] { barman.transform.localPosition,
                                     barman.transform.localPosition,
                                     new Vector3(-14.225f, 0.315f, 69.571f),
                                     new Vector3(-15.034f, 0.315f, 70.861f),
                                     new Vector3(-16.267f, 0.315f, 69.174f),
                                     new Vector3(-15.595f, 0.315f, 67.101f),
                                     new Vector3(-15.980f, 0.315f, 64.330f),
                                     new Vector3(-17.300f, 0.315f, 60.750f),
                                     new Vector3(-19.720f, 0.315f, 59.710f),
                                     new Vector3(-22.450f, 0.315f, 60.197f),
                                     new Vector3(-22.450f, 0.315f, 60.197f)};
    }

    void NachoTaken()
    {
        // Taking any bag kills the block and disables every remaining nacho component.
        nachosBlock.Kill();
        foreach (BaseComponent nacho in nachos)
        {
            if (nacho != null)
            {
                nacho.Enable(false);
            }
        }
    }

    void GetReward()
    {
        // The vinyl appears one second after the fat man view opens.
        Invoke("ShowVinyl", 1);
        cupsTouch.Kill();
        OpenView(FATMAN_VIEW);
    }

    void GetSignature()
    {
        // Opens the DJ view and disables the DJ. His line follows one second later, while the
        // signature floats in and becomes takeable right away.
        OpenView(DJ_VIEW);
        dj.Enable(false);
        Invoke("ChangeDjState", 1);
        mixerTouch.Kill();
        signature.Activate(1);
        signature.GetComponent<BaseComponent>().Enable();
    }

    void ChangeDjState()
    {
        // Say runs in state 1, then the DJ is left in state 2.
        dj.SetState(1);
        dj.Say();
        dj.SetState(2);
    }

    void ShowVinyl()
    {
        // Say runs in state 2, then the fat man is left in state 3.
        fatMan.SetState(2);
        fatMan.Say();
        fatMan.SetState(3);
        vynil.Activate(1);
        vynil.GetComponent<BaseComponent>().Enable();
    }

    void MovePlatform()
    {
        // Reparenting before the tween makes the dancers and the DJ ride along with the platform.
        foreach (GameObject DFC in danceFloorCharacters)
        {
            DFC.transform.parent = platform.transform;
        }
        dj.transform.parent = platform.transform;
        // The moves are staged: the platform from 0.5 to 5.5 seconds, the frame from 4 to 8
        // seconds and the bars from 8 to 12 seconds.
        LeanTween.moveLocalZ(platform, -7.31f, 5).setEaseLinear().setDelay(.5f).setOnStart(() =>
        {
            Sounds.instance.Play("MechMovement", 0.5f, false, false);
        });
        LeanTween.moveLocalZ(discoFrame, 0.738f, 4).setEaseOutCubic().setDelay(4).setOnStart(() =>
        {
            Sounds.instance.Play("metalDoorOpen3", 0.5f, true, false);
        }).setOnComplete(() =>
        {
            Sounds.instance.Play("metalImpact2", 0.5f, true, false);
        });
        LeanTween.moveLocalX(bars, 6.88f, 4).setEaseOutCubic().setDelay(8).setOnStart(() =>
        {
            Sounds.instance.Play("concreteMove", 0.5f, false, false);
        });
        EnableInteractable(DJ, false);
        EnableInteractable(KEYPAD, true);
        SetWalkableAreas(BARS_AREA);
        // Setting the flag before the check lets the keypad hint appear; skipping also needs the
        // phone solved.
        isBarLevelUsed = true;
        CheckKeypadHintAndSkip();
    }
    
    void OpenDoor()
    {
        // With the one-second Invoke, the door starts sliding two seconds after the keypad
        // completes, as the exit is enabled.
        LeanTween.moveLocalX(door, -0.285f, 1).setDelay(1).setEaseOutCubic().setOnStart(OnDoorOpenStart);
        EnableInteractable(KEYPAD, false);
        EnableInteractable(EXIT, true);
    }

    void OnDoorOpenStart()
    {
        Sounds.instance.Play("metalClingLong", 0.5f, false, false);
    }

    void Update()
    {
        // Wave 1 uses inverted progress, so its amplitude falls as its slider rises: progress 0.25
        // gives 0.01 + 0.75 * 0.045 = 0.04375.
        waves[0].SetTarget(Mathf.Lerp(MIN_WAVE_AMPLITUDE, MAX_WAVE_AMPLITUDE, speedControllers[0].currentProgress));
        waves[1].SetTarget(Mathf.Lerp(MIN_WAVE_AMPLITUDE, MAX_WAVE_AMPLITUDE, 1.0f - speedControllers[1].currentProgress) );
        // Spin speed is in degrees per second; progress 0.5 gives 100 degrees per second.
        rotators[0].transform.Rotate((Vector3.forward * Mathf.Lerp(MIN_VINYL_SPEED, MAX_VINYL_SPEED, speedControllers[0].currentProgress)) * Time.deltaTime);
        rotators[1].transform.Rotate((Vector3.forward * Mathf.Lerp(MIN_VINYL_SPEED, MAX_VINYL_SPEED, speedControllers[1].currentProgress)) * Time.deltaTime);
    }

    
    internal override void PreExit()
    {
        // The cut scene starts at once, the player walk half a second later and LevelComplete at
        // 2.5 seconds.
        ShowCutScene(END_CUT_SCENE, 0f);
        EndLevelCutScene();
        Invoke("LevelComplete", 2.5f);
    }

    void EndLevelCutScene()
    {
        Invoke("EndLevelSequence", 0.5f);
    }

    void EndLevelSequence()
    {
        NavMeshAgent agent = player.GetComponent<NavMeshAgent>();
        // Passes the agent's current area mask plus 8 (from -1 + 9) before sending it to the end
        // point.
        SetWalkableAreas(agent.areaMask + (-1 + 9));
        agent.SetDestination(endLevelTransform.position);
        agent.isStopped = false;
    }

    public override void Zoom(bool direction = true)
    {
        base.Zoom(direction);
        // The zoom direction becomes the inLevel flag used for the music volumes.
        inLevel = direction;
        UpdateMusics();
    }
}
