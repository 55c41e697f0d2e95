/*
 * Runs the level intro as a chain of scenes. Each scene ends with an Intro flash, started by its
 * SceneComplete timer or by SkipIntro, and the FlashIn system event for that flash calls
 * StartNextScene to advance currentScene. Reaching 5 reports the intro complete. The StartFlash
 * event that ends scene 2 swaps the cameras and scenery before scene 3 starts.
 */
using System;
using UnityEngine;

public class Level14 : Level
{
    public static Level14 introInstance;

    public GameObject[] objectToHideIntro;

    public GameObject introCamera;

    public GameObject introCamera2;

    public GameObject top;

    public GameObject helicopter;

    public GameObject frontSnow;

    public GameObject backSnow;

    public GameObject sweeper;

    public GameObject girl;


    public Animator hazard1;

    public Animator hazard2;

    public GameObject hazard3;

    public GameObject hazard4;

    public GameObject sweeperParticles;

    private int currentScene;

    public override void Init()
    {
        introInstance = this;
        base.Init();
        EventManager.OnSystemEvent += HandleSystemEvent;
        // currentScene goes from 0 to 1 here, so the helicopter scene runs first. The loop below
        // then hides objectToHideIntro, which is shown again at the flash that ends scene 2.
        StartNextScene();
        foreach (GameObject obj in objectToHideIntro)
        {
            obj.SetActive(false);
        }
    }

    public void SkipIntro()
    {
        // Cancels pending timers, jumps to scene 4 and starts an Intro flash. Its FlashIn event
        // moves currentScene to 5, which completes the intro.
        CancelInvoke();
        currentScene = 4;
        Sounds.instance.Stop();
        Flash.instance.StartFlash(Flash.FlashType.Intro, 1f);
    }

    private void StartNextScene()
    {
        // Clears the previous scene's timers, so a skipped scene's SceneComplete or EnableSkip
        // cannot fire during the next one.
        CancelInvoke();
        LevelUI.instance.HideIntro();
        currentScene++;
        if (currentScene == 5)
        {
            Main.instance.IntroComplete();
            return;
        }
        switch (currentScene)
        {
            case 0:
                LevelUI.instance.ShowIntro(Language.GetText("intro1"), false, 10f);
                break;
            case 1:
                LevelUI.instance.Hide(false);
                mainCamera.gameObject.SetActive(false);
                introCamera.SetActive(true);
                introCamera2.SetActive(false);
                helicopter.SetActive(true);
                Invoke("PlayHelicopterSound", 3f);
                Invoke("SceneComplete", 11f);
                EnableSkip();
                break;
            case 2:
                string _break = "\n\n";
                string text = Language.GetText("intro1") + _break + Language.GetText("intro2") + _break + Language.GetText("intro3");
                LevelUI.instance.ShowIntro(text, false, 10f);
                LevelUI.instance.ShowSkipButton(false);
                break;
            case 3:
                StartSuitsAnimation();
                Invoke("SceneComplete", 7f);
                Invoke("EnableSkip", 2f);
                break;
            case 4:

                Sounds.instance.StopAmbience();
                LevelUI.instance.ShowIntro(string.Empty, false, 10f);
                break;
        }
        // Every scene from 1 onward calls FlashOut after being set up.
        if (currentScene > 0)
        {
            Flash.instance.FlashOut();
        }
    }

    private void EnableSkip()
    {
        LevelUI.instance.EnableIntroSkipArea(true);
    }

    private void StartSuitsAnimation()
    {
        Sounds.instance.PlayAmbienceMusic("IntroAlarmSlow", 0.09f);
        hazard1.gameObject.SetActive(true);
        hazard1.SetBool("walk", true);
        LeanTween.moveLocal(hazard1.gameObject, new Vector3(-1.56f, 2.441f, -2.19f), 6f).setOnComplete(() => { hazard1.SetBool("walk", false); });
        hazard2.gameObject.SetActive(true);
        hazard2.SetBool("walk", true);
        LeanTween.rotateLocal(hazard2.gameObject, new Vector3(0, -11.72f, 0f), 0.5f);
        LeanTween.moveLocal(hazard2.gameObject, new Vector3(4.647f, 2.441f, -2.614f), 6f).setOnComplete(() => { hazard2.SetBool("walk", false); }).setDelay(0.5f);
        hazard3.SetActive(true);
        hazard4.SetActive(true);
    }

    private void PlayHelicopterSound()
    {
        Sounds.instance.Play("helicopter6", 0.3f, false, false);
    }

    /// <summary>
    /// Timed end of scenes 1 and 3: starts the Intro flash, whose FlashIn event advances the scene,
    /// and turns off the skip area.
    /// </summary>
    private void SceneComplete()
    {
        Flash.instance.StartFlash(Flash.FlashType.Intro, 1f);
        LevelUI.instance.EnableIntroSkipArea(false);
    }

    private void HandleSystemEvent(EventManager.SystemEventType type, System.Object data)
    {
        if (type == EventManager.SystemEventType.FlashIn && (Flash.FlashType)data == Flash.FlashType.Intro)
        {
            StartNextScene();
            return;
        }
        // At the start of the flash that ends scene 2, switches to the second intro camera. It
        // hides the helicopter, snow, top and girl, shows the sweeper and its particles, and
        // restores the objects hidden in Init, so scene 3 opens on this setup.
        if (type == EventManager.SystemEventType.StartFlash && (Flash.FlashType)data == Flash.FlashType.Intro && currentScene == 2)
        {
            introCamera.SetActive(false);
            introCamera2.SetActive(true);
            top.SetActive(false);
            helicopter.SetActive(false);
            frontSnow.SetActive(false);
            backSnow.SetActive(false);
            sweeper.SetActive(true);
            girl.SetActive(false);
            sweeperParticles.SetActive(true);
            foreach (GameObject obj in objectToHideIntro)
            {
                obj.SetActive(true);
            }
        }
    }
}
