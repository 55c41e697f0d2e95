/*
 * Checks a row of toggle pins against a fixed combination. Init assigns itself to each pin and
 * builds the combination. Each pin change calls OnUpdate, which completes the puzzle once all pins
 * match.
 */
using System.Linq;
using UnityEngine;

/**
 * PianoLockView.cs
 *
 */
public class PianoLockView : Puzzle
{
    // Static classes

    // Consts

    // Public
    public PianoPin[] pins;

    // Private
    private bool[] combo;

    internal override void Init()
    {
        base.Init();

        foreach(PianoPin p in pins)
        {
            p.main = this;
        }

        // Create combination
        combo = new bool[pins.Length];
        // Sixteen indices are set true, so pins needs at least 29 entries.
        combo[2] = combo[3] = combo[5] = combo[7] = combo[10] = combo[11] = combo[12] = combo[13] = combo[15] = combo[16] = combo[18] = combo[19] = combo[20] = combo[23] = combo[25] = combo[28] = true;
    }

    internal override void OnUpdate(IPuzzlePart p = null)
    {
        base.OnUpdate(p);

        // Where pairs each pin with combo at the same index, so any single mismatch aborts the
        // check.
        if(isComplete || pins.Where((t, i) => t.toggled != combo[i]).Any())
        {
            return;
        }

        Sounds.instance.Play("unlock2", 1f);

        OnComplete();
    }

    public override void SkipPuzzle()
    {
        base.SkipPuzzle();

        // Each UpdateMaterial call reports back to OnUpdate. This plays the unlock and completes
        // the puzzle when the last pin matches, unless it is already complete.
        for (int i = 0; i < pins.Length; i++)
        {
            pins[i].toggled = combo[i];
            pins[i].UpdateMaterial();
        }
    }
}
