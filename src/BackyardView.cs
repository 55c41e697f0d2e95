/*
 * Runs a metal-detector puzzle in which the distance from a draggable detector to a fixed point
 * sets the colour and blink rate of its lights. Update calls UpdateDetectorState each frame while
 * doUpdate is set. Within DETECTION_THRESHHOLD the mark is revealed, the detector is disabled and
 * the puzzle completes. Close later takes the detector item out of the inventory once the mark is
 * showing.
 */
using UnityEngine;

/**
 * BackyardView.cs
 *
 */
public class BackyardView : Puzzle
{
    // Static classes

    // Consts
    private static string METAL_DETECTOR_ITEM = "MetalDetector06";
    private static string METAL_DETECTOR = "metalDetectorUsed";
    private static float DETECTION_THRESHHOLD = 0.2f;
    private static float GREEN_LIGHT_THRESHHOLD = 1.0f;
    private static float BLINK_SPEED_THRESHHOLD = 0.04f;
    private static float BLINK_SPEED_MIN = 0.5f;
    /// <summary>
    /// Values are tween durations in seconds, so this smaller "max" is the fastest blink.
    /// </summary>
    private static float BLINK_SPEED_MAX = 0.1f;

    // Public
    public GameObject mark;
    public GameObject redLight;
    public GameObject greenLight;
    public Draggable metalDetector;
    public bool doUpdate;

    // Private
    private float blinkSpeed = 0.4f;
    private float currentBlinkSpeed = 0.5f;
    /// <summary>
    /// Compared against the detector's local x and y only.
    /// </summary>
    private Vector2 markPosition = new Vector3(-6.48506f, 2.03f);
    private float markDistance;

    // Update is called once per frame
    void Update()
    {
        if (!doUpdate) return;

        UpdateDetectorState();
    }

    public void UpdateDetectorState()
    {
        // Set blink speed
        markDistance = Vector2.Distance((Vector2)metalDetector.transform.localPosition, markPosition);
        // InverseLerp runs from 1.0 down to 0.2 and is clamped, so a distance of 0.6 gives 0.5,
        // 1.0 or more gives 0, and 0.2 or less gives 1.
        float lerp = Mathf.InverseLerp(GREEN_LIGHT_THRESHHOLD, DETECTION_THRESHHOLD, markDistance);
        // Maps that 0.5 to a duration halfway between 0.5 and 0.1, which is 0.3 seconds. The
        // branches below may overwrite it.
        currentBlinkSpeed = Mathf.Lerp(BLINK_SPEED_MIN, BLINK_SPEED_MAX, lerp);

        // The isComplete check, together with clearing doUpdate, makes the win run once.
        if (markDistance <= DETECTION_THRESHHOLD && !isComplete)
        {
            // Winner!
            currentBlinkSpeed = 0.1f;
            mark.SetActive(true);
            metalDetector.Enable(false);
            OnComplete();
            doUpdate = false;
        }
        else if (markDistance <= GREEN_LIGHT_THRESHHOLD && !greenLight.activeSelf)
        {
            // The activeSelf checks mean each light branch fires only when the colour switches, so
            // each switch starts a single Blink chain.
            currentBlinkSpeed = 0.3f;
            greenLight.SetActive(true);
            redLight.SetActive(false);
            Blink(greenLight);
        }
        else if (markDistance > GREEN_LIGHT_THRESHHOLD && !redLight.activeSelf)
        {
            currentBlinkSpeed = BLINK_SPEED_MIN;
            greenLight.SetActive(false);
            redLight.SetActive(true);
            Blink(redLight);
        }
    }

    /// <summary>
    /// Each call tweens the light's alpha toward the given value. On completion it calls itself
    /// with the opposite value, which gives a fade loop.
    /// </summary>
    void Blink(GameObject detectorLight, float alpha = 0.0f)
    {
        // The chain stops at a fade-out step if the light has been turned off or the speed drops
        // below the threshold.
        if (alpha == 0.0f && (!detectorLight.activeSelf || currentBlinkSpeed < BLINK_SPEED_THRESHHOLD) ) return;

        // currentBlinkSpeed is read at the start of every half-cycle, so distance changes take
        // effect on the next fade.
        LeanTween.alpha(detectorLight, alpha, currentBlinkSpeed).setOnComplete(() =>
        {
            // Play beep sound at end of sound cycle
            if (alpha == 1.0f) Sounds.instance.Play("uiBeep2", 0.4f);

            Blink(detectorLight, alpha == 0.0f ? 1 : 0);
        });
    }

    internal override void Close()
    {
        base.Close();

        if (Inventory.instance == null) return;

        // Removes the detector item only after the mark has been found.
        if(mark.activeSelf) Inventory.instance.RemoveItemOfType(METAL_DETECTOR_ITEM);
        if(Inventory.instance.GetSelectedItemType() == METAL_DETECTOR_ITEM) Inventory.instance.DeselectItem();
    }
}
