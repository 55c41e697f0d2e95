/*
 * Level ending logic. When the central machine puzzle (id 5) reports an event, the main camera
 * closes and the level ends 1.6 s later. OutroFadeInComplete either restores the main camera
 * (outroId 0) or stages the second scene. Outro hide clicks are counted in outroShowed: the first
 * starts the suits walking and a heartbeat wave that flat-lines and then brings up the next outro
 * text, and the second completes the level.
 */
using System;
using UnityEngine;

public class Level13 : Level
{
    /// <summary>
    /// Number of outro hides handled so far: 0 starts the monitor sequence, 1 completes the level,
    /// and higher values do nothing.
    /// </summary>
    private int outroShowed;

    private int centralMachineId = 5;

    private int outroViewId = 6;

    private int outroView2Id = 7;

    public GameObject playerObj;

    public GameObject playerShadow;

    public GameObject sweeperObj;

    public GameObject introCamera2;

    public GameObject monitorGraph;

    public GameObject sweeperParticles;

    public RadioFrequency rfWave;

    public Color sineWaveColor = new Color(0.6f, 0.81f, 0.18f);
    public Color flatWaveColor = Color.red;

    public Animator hazard1;

    public Animator hazard2;

    public GameObject hazard3;

    public GameObject hazard4;

    internal override void HandlePuzzleEvent(EventManager.PuzzleEventType type, Puzzle puzzle, System.Object data)
    {
        base.HandlePuzzleEvent(type, puzzle, data);
        if (puzzle.id == centralMachineId)
        {
            OpenMainCamera(false);
            Invoke("StartEndLevel", 1.6f);
            isExitClicked = true;
        }
    }

    public override void Init()
    {
        base.Init();
    }

    private void StartEndLevel()
    {
        EndLevel(1);
    }

    public override void OutroFadeInComplete()
    {
        base.OutroFadeInComplete();
        if (outroId == 0)
        {
            ChangeCameraBack();
        }
        else
        {
            SetSecondScene();
        }
    }

    private void SetSecondScene()
    {
        // Freezes and hides the player, shows the sweeper and hazard suits, then switches to the
        // second intro camera. Its animator stays off until the first outro hide turns it on.
        player.GetComponent<PlayerMovement>().enabled = false;
        playerObj.SetActive(false);
        playerShadow.SetActive(false);
        sweeperObj.SetActive(true);
        hazard1.gameObject.SetActive(true);
        hazard2.gameObject.SetActive(true);
        hazard3.SetActive(true);
        hazard4.SetActive(true);

        introCamera2.SetActive(true);
        introCamera2.GetComponent<Animator>().enabled = false;
        mainCamera.gameObject.SetActive(false);
    }

    private void ChangeCameraBack()
    {
        mainCamera.gameObject.SetActive(true);
        introCamera2.SetActive(false);
    }

    internal override void OutroHideClicked()
    {
        base.OutroHideClicked();
        if (outroShowed == 0)
        {
            outroShowed++;
            introCamera2.GetComponent<Animator>().enabled = true;
            monitorGraph.SetActive(true);
            Invoke("ShowSecondOutroText", 8.8f);
            Invoke("FlatLine", 5.5f);
            // Both ends of the wave turn green, and the 0.9 smoothing time makes the later drop to
            // zero amplitude ease out over roughly a second.
            rfWave.SetColor(sineWaveColor);
            rfWave.SetLineStartColor(sineWaveColor);
            rfWave.SetDampening(0.9f);
            StartSuitsAnimation();
            Sounds.instance.Play("regularHeartShort", 0.1f);
        }
        else if (outroShowed == 1)
        {
            EndLevelSequence();
        }
    }

    private void FlatLine()
    {
        Sounds.instance.Play("flatHeartShort", 0.1f);
        // Amplitude eases to 0 in RadioFrequency.Update. The stored red end color shows only once
        // SetLineColorKeyPosition builds the gradient, 1.5 s later.
        rfWave.targetAmplitude = 0f;
        rfWave.SetLineEndColor(flatWaveColor);
        Invoke("SetLineColorRed", 1.5f);
    }

    private void SetLineColorRed()
    {
        // The key position goes from 0 to 1 over 1.6 s. With the fixed gradient, the line is red
        // up to the key and green beyond it, so red sweeps across the whole line.
        LeanTween.value(rfWave.gameObject, 0f, 1f, 1.6f).setOnUpdate(rfWave.SetLineColorKeyPosition);
    }

    private void ShowSecondOutroText()
    {
        StartOutro(0);
    }
    private void EndLevelSequence()
    {
        LevelComplete();
    }
    private void StartSuitsAnimation()
    {
        Sounds.instance.PlayAmbienceMusic("IntroAlarmSlow", 0.1f);
        sweeperParticles.SetActive(true);
        hazard1.SetBool("walk", true);
        // Each suit walks to a fixed local position over 6 s and clears its walk flag on arrival.
        // The second suit turns for 0.5 s first and starts moving after a matching 0.5 s delay.
        LeanTween.moveLocal(hazard1.gameObject, new Vector3(-1.56f, 2.441f, -2.19f), 6f).setOnComplete(() => { hazard1.SetBool("walk", false); });
        hazard2.SetBool("walk", true);
        LeanTween.rotateLocal(hazard2.gameObject, new Vector3(0, -11.72f, 0f), 0.5f);
        LeanTween.moveLocal(hazard2.gameObject, new Vector3(4.647f, 2.441f, -2.614f), 6f).setOnComplete(() => { hazard2.SetBool("walk", false); }).setDelay(0.5f);
    }
}
