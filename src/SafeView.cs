/*
 * Turns a rotating wheel into a two-step safe dial. Each wheel update maps the angle to a pin
 * index, pushes the pins between the centre pin 9 and that index, and checks the index against the
 * current combination step. A target above 9 means turning one way and a target below 9 the other.
 * Overshooting a target, or turning back past the previous target, starts ResetPuzzle: the wheel
 * tweens back, then EnableWheel pops the pins and unlocks the wheel. Finishing the last step locks
 * the wheel and calls OnComplete.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class SafeView : Puzzle
{
    public LockPin[] pins;
    public Rotator wheel;

    /// <summary>
    /// Pin index under the wheel; 9 is the resting angle 0.
    /// </summary>
    private int currentPin;
    private int targetDirection;
    /// <summary>
    /// Index into combination of the step being dialed; ResetPuzzle sets it back to 0.
    /// </summary>
    private int currentCombination = 0;
    private readonly int[] combination = {1, 17};
    private float anglePerPin = 20;
    private static string WHEEL = "safePuzzleRotator";

    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
    {
        base.ReceiveComponentEvent(component, evt, value);

        if (component.componentId == WHEEL && evt == BaseComponent.ComponentEventType.Update)
        {
            UpdateRotation(wheel.currentAngle);
        }
    }

    private void UpdateRotation(float value)
    {
        // Adding 180 shifts the angle so it is not negative, and each 20 degrees is one pin: angle
        // 0 gives 9, -160 gives 1 and 160 gives 17.
        currentPin = (int) Math.Round((180 + value) / anglePerPin);

        // The centre pin pushes no pins and is never checked.
        if (currentPin == 9) return;

        var direction = currentPin > 9 ? 1 : -1;
        if (direction == 1)
        {
            for (var i = 10; i <= currentPin; i++) pins[i].Push();
        }
        else
        {
            for (var i = 8; i >= currentPin; i--) pins[i].Push();
        }

        if (!isComplete) CheckCombination();
    }

    private void CheckCombination()
    {
        // check wheel
        if (currentPin == combination[currentCombination])
        {
            CombinationComplete();
        }
        else
        {
            targetDirection = combination[currentCombination] > 9 ? 1 : -1;
            
            // reset puzzle if going right direction but overshooting
            if ((currentPin < combination[currentCombination]) && (targetDirection == -1)) ResetPuzzle();
            else if ((currentPin > combination[currentCombination]) && (targetDirection == 1)) ResetPuzzle();

            // reset if going the wrong way past the last break point
            var breakPoint = 9; if (currentCombination > 0) breakPoint = combination[currentCombination - 1];
            // For step 1 the target is 17 and the break point is 1, so dropping below pin 1 while
            // turning toward 17 resets.
            if ((targetDirection == -1 && currentPin > breakPoint) || (targetDirection == 1 && currentPin < breakPoint)) 
                ResetPuzzle();
        }

    }

    private void CombinationComplete()
    {
        if (currentCombination == combination.Length - 1)
        {
            wheel.Enable(false, true);
            OnComplete();
            return;
        }
        currentCombination++;
    }

    private void ResetPuzzle()
    {
        wheel.Enable(false, false);
        currentCombination = 0;
        // The wheel stays locked until this tween to the rest rotation ends and EnableWheel runs.
        LeanTween.rotateLocal(wheel.gameObject, new Vector3(0, 90, 90), 0.6f)
            .setEase(LeanTweenType.easeInBack)
            .setOnComplete(EnableWheel);
    }

    public void EnableWheel()
    {
        foreach (var pin in pins)
        {
            if (pin != null) pin.Pop();
        }

        wheel.targetAngle = 0;
        wheel.currentAngle = 0;
        wheel.Enable(true, true);
    }

    public override void SkipPuzzle()
    {
        base.SkipPuzzle();

        foreach (var pin in pins)
        {
            if (pin != null) pin.Push();
        }

        // Jumping to the last step makes CombinationComplete lock the wheel and fire OnComplete.
        currentCombination = combination.Length - 1;
        CombinationComplete();
    }
}
