/*
 * Runs the machine puzzle. Fuses dropped on their targets slide into place and are counted, and
 * once eight are in, the lit objects blink and the start button becomes usable after a short
 * delay. Pressing the button plays the stored light sequence on the machine lights, and touched
 * lights are checked against it only after the sequence has finished. A wrong light or a completed
 * sequence clears the lights and raises the button, so the player must press it again. Finishing
 * every sequence lights the four green lights and reports completion.
 */
using UnityEngine;

/// <summary>
/// Контроллер пазла для машины из печени
/// </summary>
public class MachineView : Puzzle
{
    /// <summary>
    /// id компонентов, к которым присоединяются предохранители
    /// </summary>
    private static string FUSE_TARGET = "fuseTarget";

    /// <summary>
    /// id кнопки включения
    /// </summary>
    private static string BUTTON = "goButton";

    /// <summary>
    /// Количество вставленных деталей на данный момент
    /// </summary>
    private int count = 0;

    /// <summary>
    /// Объекты зелённых лампочек, вставляемых в механизм
    /// </summary>
    public GameObject[] greenLightsLit = null;

    /// <summary>
    /// Paired by index with greenLightsLit: ToggleGreenLight shows one object of each pair and
    /// hides the other, and both arrays need at least four entries.
    /// </summary>
    public GameObject[] greenLightsUnlit = null;

    /// <summary>
    /// Варианты комбинаций
    /// </summary>
    private int[][] combos = new int[1][];

    /// <summary>
    /// Текущий вариант комбинации
    /// </summary>
    private int currentCombo = 0;

    /// <summary>
    /// Текущий индекс комбинации
    /// </summary>
    private int currentIndex = 0;

    /// <summary>
    /// Объекты, зажигающиеся после вставки деталей в механизм
    /// </summary>
    public Blinkable[] litLights = null;

    /// <summary>
    /// Лампочки на теле машины
    /// </summary>
    public MachineLight[] machineLights = null;

    /// <summary>
    /// Кнопка включения
    /// </summary>
    public Touchable buttonTouch = null;

    /// <summary>
    /// Триггер для молний
    /// </summary>
    public UnityEngine.Animator lightningAnim = null;

    /// <summary>
    /// Показывается ли перебор комбинации
    /// </summary>
    private bool showingCombo = false;

    /// <summary>
    /// В процессе ли включения комбинации
    /// </summary>
    private bool enablingPuzzle = false;

    /// <summary>
    /// Нажата ли кнопка
    /// </summary>
    private bool buttonPressed = false;

    void FusePut()
    {
        Sounds.instance.Play("stoneImpact", 1.0f, true, false);
        count++;  
        // Only the eighth fuse starts the machine, since any later fuse makes count 9 or more and
        // fails this check. enablingPuzzle blocks re-entry while the start-up is running.
        if (count != 8 || enablingPuzzle) return;
        //Machine turned on
        enablingPuzzle = true;
        hintEnabled = true;
        canSkip = true;
        foreach (var light in litLights)
        {
            light.Activate(0.5f, false, 0.3f, 7);
        }
        // For three seconds after start-up, PushButton still treats the machine as off.
        Invoke("PuzzleEnabled", 3.0f);
    }

    void PuzzleEnabled()
    {
        enablingPuzzle = false;
    }

    void PushButton()
    {
        buttonPressed = true;
        // Before eight fuses are in, or during start-up, the button only dips and springs back
        // without showing the sequence.
        if (count < 8 || enablingPuzzle)
        {
            LeanTween.moveLocalY(buttonTouch.gameObject, -0.11f, 0.3f).setEaseOutCubic();
            ResetButton();
            return;
        }
        
        showingCombo = true;
        // showingCombo is set before the press animation, so touches on lights are ignored until
        // ComboShowed clears it.
        LeanTween.moveLocalY(buttonTouch.gameObject, -0.11f, 0.3f).setEaseOutCubic().setOnComplete(ShowCombo);
    }

    void ResetButton()
    {
        buttonPressed = false;

        // The button rises 0.6 s after this call, and its touch is re-enabled only once it is back
        // up.
        LeanTween.moveLocalY(buttonTouch.gameObject, -0.002101898f, 0.3f).setDelay(0.6f).setEaseOutCubic().setOnComplete(() =>
        {
            buttonTouch.Enable();
        });
    }

    void ShowCombo()
    {
        for (int i = 0; i < combos[currentCombo].Length; i++)
        {
            // Light i blinks i seconds after the start, so for the combo {4, 3, 6, 2} light 4
            // blinks at 0 s, light 3 at 1 s, light 6 at 2 s and light 2 at 3 s.
            machineLights[combos[currentCombo][i]].Blink(i * 1.0f);
        }
        // Input opens one second per entry later, which is 4 s for a four-light combo, right when
        // the last blink begins.
        Invoke("ComboShowed", combos[currentCombo].Length);
    }

    void ComboShowed()
    {
        showingCombo = false;
    }

    internal override void Init()
    {
        base.Init();
        // Each light learns this view and its array index, and OnUpdate compares that index
        // against the combo entries.
        for (int i = 0; i < machineLights.Length; i++)
        {
            var machineLight = machineLights[i];
            machineLight.main = this;
            machineLight.position = i;
        }

        combos[0] = new int[] { 4, 3, 6, 2 };
        count = 7;
    }

    internal override void Open()
    {
        base.Open();
        // While the view is open, the lightning animation stops and its Light stays at a fixed
        // intensity; Close restarts the animator.
        if (lightningAnim != null)
        {
            lightningAnim.enabled = false;
            lightningAnim.GetComponent<Light>().intensity = 1.2f;
        }
    }

    internal override void Close()
    {
        base.Close();
        if (lightningAnim != null)
        {
            lightningAnim.enabled = true;
        }
    }

    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
    {
        base.ReceiveComponentEvent(component, evt, value);
        // Contains is used rather than equality, so every component whose id includes the
        // fuse-target id counts as a fuse slot.
        if (component.componentId.Contains(FUSE_TARGET))
        {
            // A fuse is counted only when its slide-in ends, 0.9 s after the event.
            LeanTween.moveLocalZ(((Touchable)component).targetObject, -0.022f, 0.6f).setEaseOutCubic().setOnComplete(FusePut).setDelay(0.3f);
        }
        if (component.componentId == BUTTON)
        {
            PushButton();
        }
    }

    internal override void OnUpdate(IPuzzlePart puzzlePart = null)
    {
        base.OnUpdate(puzzlePart);
        // Light touches are ignored while the sequence plays and until the button has been
        // pressed; ResetButton clears buttonPressed after every miss or completed sequence.
        if (showingCombo || !buttonPressed) return;
        MachineLight machineLight = (MachineLight)puzzlePart;
        machineLight.Toggle();
        // The touched light's position must match the next combo entry. For {4, 3, 6, 2}, touching
        // light 3 first fails at index 0 and restarts from the first entry.
        if (machineLight.position != combos[currentCombo][currentIndex])
        {
            Sounds.instance.Play("wrong", 0.5f, true, false);
            ResetPuzzle();
            return;
        }
        currentIndex++;
        Sounds.instance.Play("ElectricPulse", 0.7f, true, false);
        if (currentIndex >= combos[currentCombo].Length)
        {
            ResetPuzzle();
            for (int i = 0; i < 4; i++) {
                ToggleGreenLight(i, true);
            }
            // Moves to the next combo. With the single combo set in Init, currentCombo becomes 1,
            // which equals combos.Length, and the puzzle completes.
            currentCombo++;
            if (currentCombo == combos.Length)
            {
                Invoke("TurnOnMachine", 0.3f);
                OnComplete();
            }
        }
    }

    void TurnOnMachine()
    {
        Sounds.instance.Play("MachineTurnOn", 0.8f, true, false);
    }

    void ResetPuzzle()
    {
        // The delay leaves the last touched light visible for half a second before all lit lights
        // are switched off.
        Invoke("ResetLights", 0.5f);
        ResetButton();
        currentIndex = 0;
    }

    void ToggleGreenLight(int index, bool lit)
    {
        greenLightsLit[index].SetActive(lit);
        greenLightsUnlit[index].SetActive(!lit);
        Sounds.instance.Play("chargeUpSemi", 0.5f, false, false);
    }

    void ResetLights()
    {
        foreach (var machineLight in machineLights)
        {
            // Toggle is called only on active lights, so lights that are already off stay off.
            if (machineLight.active)
            {
                machineLight.Toggle();
            }
        }
    }

    public override void SkipPuzzle()
    {
        base.SkipPuzzle();
        // base.SkipPuzzle runs even when skipping is not yet allowed; the green lights and
        // completion follow only once canSkip has been set by the eighth fuse.
        if (!canSkip) return;
        for (int i = 0; i < 4; i++) {
            ToggleGreenLight(i, true);
        }
        if (count >= 8)
        {
            Sounds.instance.Play("MachineTurnOn", 0.8f, true, false);
            OnComplete();
        }
    }
}
