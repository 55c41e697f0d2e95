/*
 * Runs a sliding-bar puzzle with one empty slot. Up bars may only move toward lower slots and Down
 * bars toward higher slots, either one step or by jumping over one bar. Init records each bar's
 * resting z as its slot coordinate. Clicks from ArrowBar reach OnUpdate, which tweens the bar and
 * swaps its slot index with emptySlot; MoveComplete then checks for a solved or a dead-end layout.
 * The bars' busy flags block clicks while a tween runs, and a dead end that is not the solution
 * resets the bars after one second.
 */
using UnityEngine;

public class ArrowPuzzleView : Puzzle
{
    static string RESET_BUTTON = "resetButton";

    public ArrowBar[] arrowBars;

    /// <summary>
    /// Slot z coordinates by slot index. Slot 3 starts empty, so bars 0-2 fill slots 0-2 and later
    /// bars shift up by one.
    /// </summary>
    float[] slots = new float[7];
    int emptySlot = 3;

    internal override void Init()
    {
        base.Init();

        for (int i = 0; i < arrowBars.Length; i++)
        {
            ArrowBar arrowBar = arrowBars[i];

            arrowBar.main = this;

            if(i < 3)
            {
                slots[i] = arrowBars[i].transform.localPosition.z;
            }

            if (i >= 3)
            {
                slots[i + 1] = arrowBars[i].transform.localPosition.z;
            }
        }

        // The empty middle slot has no bar to read a z from, so its z is fixed at 0.
        slots[3] = 0f;

    }

    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
    {
        base.ReceiveComponentEvent(component, evt, value);

        if (component.componentId == RESET_BUTTON)
        {
            ResetBars();
        }
    }

    internal override void OnUpdate(IPuzzlePart puzzlePart = null)
    {
        base.OnUpdate(puzzlePart);

        ArrowBar bar = (ArrowBar)puzzlePart;
        // Saved before the swap because this slot becomes the new empty slot.
        int nextBarSlot = bar.position;

        if (!MoveIsValid(bar.position, bar.type))
            return;

        // Bars stay busy until the tween's MoveComplete callback, so a second click cannot start
        // while slot indices are being swapped.
        EnableBars(false);
        LeanTween.moveLocalZ(bar.gameObject, slots[emptySlot], 0.1f).setEaseOutCubic().setOnComplete(MoveComplete);
        bar.position = emptySlot;
        emptySlot = nextBarSlot;
    }

    void MoveComplete()
    {
        EnableBars(true);
        if (isComplete)
            return;

        // A dead end means no bar has a legal move. If the layout is also not the solved one, the
        // bars go back to the start after a second.
        if (CheckIfBlocked())
        {
            if (!AreBarsPositionsCorrect())
            {
                Invoke("ResetBars", 1f);
            }
        }

        // check if puzzle is complete
        // first three should be down (4, 5, 6)
        for (int i = 0; i < 3; i++)
        {
            if (arrowBars[i].position < 4 || arrowBars[i].type != ArrowBar.ArrowType.Down)
            {
                return;
            }
        }

        for (int i = 3; i < 6; i++)
        {
            if (arrowBars[i].position > 2 || arrowBars[i].type != ArrowBar.ArrowType.Up)
            {
                return;
            }
        }

        OnComplete();

    }

    bool CheckIfBlocked()
    {
        int blockedBars = 0;

        foreach (ArrowBar bar in arrowBars)
        {
            if (!MoveIsValid(bar.position, bar.type))
            {
                blockedBars++;
            }
        }

        if (blockedBars >= arrowBars.Length)
            return true;

        return false;
    }

    void EnableBars(bool flag)
    {
        foreach (ArrowBar bar in arrowBars)
        {
            bar.busy = !flag;
        }
    }

    bool AreBarsPositionsCorrect()
    {

        int barsInCorrectPosition = 0;

        foreach (ArrowBar bar in arrowBars)
        {
            if (bar.type == ArrowBar.ArrowType.Up && bar.position > 2)
            {
                return false;
            }

            if (bar.type == ArrowBar.ArrowType.Down && bar.position < 4)
            {
                return false;
            }

            barsInCorrectPosition++;
        }

        if (barsInCorrectPosition >= arrowBars.Length)
            return true;

        return false;
    }

    bool MoveIsValid(int barPosition, ArrowBar.ArrowType type)
    {
        // up arrow
        // look for the empty slot at position - 1 and position - 2
        if (type == ArrowBar.ArrowType.Up)
        {
            // Example: an Up bar at slot 5 may move when emptySlot is 4 (a step) or 3 (a jump over
            // one bar).
            return ((barPosition - 1 >= 0) && (barPosition - 1 == emptySlot)) || 
                (barPosition - 2 >= 0 && barPosition - 2 == emptySlot) ;
        }

        // down arrow
        // look for the empty slot at position + 1 and position + 2
        if (type == ArrowBar.ArrowType.Down)
        {
            return (barPosition + 1 < slots.Length && barPosition + 1 == emptySlot) ||
                (barPosition + 2 < slots.Length && barPosition + 2 == emptySlot);
        }

        return false;
    }

    void ResetBars()
    {
        Sounds.instance.Play("blockedRotation", 0.5f, true);
        // Every bar takes bar 0's local x and y, and only its z changes. Down bars go to slot i
        // and Up bars to slot i+1, so slot 3 is left empty when bars 0-2 are Down.
        Vector3 barPos = arrowBars[0].transform.localPosition;

        for (int i = 0; i < arrowBars.Length; i++)
        {
            
            if (arrowBars[i].type == ArrowBar.ArrowType.Down)
            {
                barPos.z = slots[i];
                arrowBars[i].position = i;
            }

            if (arrowBars[i].type == ArrowBar.ArrowType.Up)
            {
                barPos.z = slots[i+1];
                arrowBars[i].position = i+1;
            }

            arrowBars[i].transform.localPosition = barPos;
        }

        emptySlot = 3;
    }

    public override void SkipPuzzle()
    {
        base.SkipPuzzle();

        Vector3 barPos = arrowBars[0].transform.localPosition;

        for (int i = 0; i < arrowBars.Length; i++)
        {
            if (arrowBars[i].type == ArrowBar.ArrowType.Up)
            {
                // With six bars where bars 3-5 are Up, those land on slots 2, 1 and 0, and Down
                // bars 0-2 land on slots 4, 5 and 6: the layout MoveComplete accepts as solved.
                barPos.z = slots[(arrowBars.Length - 1) - i];
                arrowBars[i].position = (arrowBars.Length - 1) - i;
            }

            if (arrowBars[i].type == ArrowBar.ArrowType.Down)
            {
                barPos.z = slots[i+4];
                arrowBars[i].position = i+4;
            }

            arrowBars[i].transform.localPosition = barPos;
        }

        // Runs the usual solved and dead-end check on the placed bars; it returns at once if
        // isComplete is already set.
        MoveComplete();
    }
}
