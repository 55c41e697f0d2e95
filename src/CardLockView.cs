/*
 * Runs a timed card-lock minigame. Once a card is in, each press of the button raises an arrow by
 * a fixed step, while Update sinks it continuously. When the arrow enters the green band, a
 * countdown starts, and the puzzle completes when it reaches zero. Rising above the band after the
 * countdown has started plays an error sound, turns the timer red, snaps the arrow back and
 * briefly disables the button. Falling below the band stops the countdown and restores it to 6.
 * The open and cardIn flags decide how the canvas is shown or blinked when the view opens or
 * closes, or when the card arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardLockView : Puzzle {
    /// <summary>
    /// Bounds of the arrow's local y. Presses clamp at ARROW_MAX, and Update stops sinking once y
    /// is no longer above ARROW_MIN, so y can end up one frame's decrement below ARROW_MIN.
    /// </summary>
    private static float ARROW_MIN = -0.33f, ARROW_MAX = 0.33f;
    private bool cardIn;
    public float greenZoneMax = 0.1f, greenZoneMin = 0.1f;
    /// <summary>
    /// increment is added per press; decrement is subtracted per second. For example, with 0.03 and
    /// 0.15 the player must press about five times a second to hold the arrow level.
    /// </summary>
    public float increment = 0.03f, decrement = 0.15f;
    /// <summary>
    /// Captured in Init; its x and z are reused on every reposition, so only y ever changes.
    /// </summary>
    private Vector3 arrowStart;
    private Vector3 target;

    public Touchable button;
    public GameObject arrow;
    public Blinkable canvas;
    public Text timer;

    private static string BUTTON_TOUCH = "button";
    private static string CARD_TARGET = "cardTarget";
    /// <summary>
    /// Seconds shown on the timer; it is restored to 6 when the arrow falls out of the band.
    /// </summary>
    private int time = 6;
    private bool timerStarted, open;

    internal override void Init() {
        base.Init();
        arrowStart = arrow.transform.localPosition;
        UpdateText();
    }

    public override void ReceiveComponentEvent(BaseComponent component,
        BaseComponent.ComponentEventType evt, object value) {
        base.ReceiveComponentEvent(component, evt, value);
        if (component.componentId == BUTTON_TOUCH) {
            if (cardIn) {
                // Raising works only after the card target has fired. For example, y 0.32 plus
                // 0.03 would give 0.35, which is above 0.33, so y is set to exactly 0.33.
                if (arrow.transform.localPosition.y < ARROW_MAX) {
                    arrow.transform.localPosition = arrow.transform.localPosition.y + increment > ARROW_MAX
                        ? new Vector3(arrowStart.x, ARROW_MAX, arrowStart.z)
                        : new Vector3(arrowStart.x, arrow.transform.localPosition.y + increment, arrowStart.z);
                }
            }

            // The button dips 0.136 along local z for 0.05 s and then returns. When the return
            // finishes, Pressed re-enables the button unless the puzzle is already complete.
            LeanTween.moveLocalZ(button.gameObject, component.transform.localPosition.z - 0.136f, 0.05f);
            LeanTween.moveLocalZ(button.gameObject, component.transform.localPosition.z, 0.05f)
                .setDelay(0.05f).setOnComplete(Pressed);
        }

        if (component.componentId == CARD_TARGET) {
            cardIn = true;
            timer.color = Color.green;
            // If the view is already open when the card arrives, the canvas effect started by Open
            // is stopped and the canvas stays visible.
            if (open) {
                canvas.Stop();
                canvas.gameObject.SetActive(true);
            }
        }
    }

    private void Pressed() {
        if (!isComplete)
            button.Enable(true, true);
    }

    private void Update() {
        if (isComplete) return;
        // Scaling by Time.deltaTime makes the sink rate independent of frame rate.
        if (arrow.transform.localPosition.y > ARROW_MIN) {
            arrow.transform.localPosition = new Vector3(arrowStart.x,
                arrow.transform.localPosition.y - decrement * Time.deltaTime, arrowStart.z);
        }

        if (arrow.transform.localPosition.y >= greenZoneMin && arrow.transform.localPosition.y <= greenZoneMax) {
            if (!timerStarted) {
                timerStarted = true;
                // The zero delay makes the first tick run at once, so the timer drops from 6 to 5
                // as soon as the band is entered.
                InvokeRepeating(nameof(CountDown), 0f, 1f);
            }
        }
        else {
            if (timerStarted) {
                // Overshoot: the button is disabled after 0.1 s and re-enabled by TimerReset at 1
                // s, and the arrow returns to its start position.
                if (arrow.transform.localPosition.y > greenZoneMax) {
                    Sounds.instance.Play("wrong", 0.5f, true);
                    timer.color = Color.red;
                    Invoke(nameof(DisabeButton), 0.1f);
                    Invoke(nameof(TimerReset), 1f);
                    arrow.transform.localPosition = arrowStart;
                }
                else {
                    // Undershoot: the repeating tick is cancelled and the display shows 0:06
                    // again.
                    CancelInvoke(nameof(CountDown));
                    time = 6;
                    timerStarted = false;
                    UpdateText();
                }
            }
        }
    }

    private void DisabeButton() {
        button.Enable(false, true);
    }

    private void TimerReset() {
        timer.color = Color.green;
        button.Enable(true, true);
    }

    public void CountDown() {
        time--;
        UpdateText();
        // With ticks at 0, 1, 2, 3, 4 and 5 s after entering the band, time goes 5, 4, 3, 2, 1, 0,
        // so completion comes about 5 s in.
        if (time == 0) {
            CancelInvoke(nameof(CountDown));
            Sounds.instance.Play("ElectricPulse", 0.5f, true, false);
            Sounds.instance.Play("unlock2", 0.7f, true);
            OnComplete();
        }
    }

    private void UpdateText() {
        // The "00" format pads to two digits; for example, 6 becomes "0:06".
        timer.text = "0:" + time.ToString("00");
    }

    internal override void Open() {
        base.Open();
        open = true;
        // The canvas is activated with different arguments depending on whether the card is
        // already in.
        if (!cardIn) {
            canvas.Activate(1, true, 0.6f, 6);
        }else {
            canvas.Activate(0.5f, false, 0.3f, 0);
        }
    }

    internal override void Close() {
        base.Close();
        open = false;
        // The canvas is stopped only when no card is in, and it is hidden in both cases.
        if (!cardIn) {
            canvas.Stop();
        }
        canvas.gameObject.SetActive(false);
    }

    public override void SkipPuzzle() {
        base.SkipPuzzle();
        // Setting time to 1 makes the single CountDown call reach 0 and run the full completion
        // path, sounds included.
        time = 1;
        CountDown();
    }
}
