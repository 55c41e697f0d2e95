/*
 * Completes when the pressed buttons are exactly the indices in combination. Any pressed button
 * outside it, or any unpressed button inside it, blocks completion. Skipping presses each button
 * according to membership and reruns the check.
 */
using System.Linq;
using UnityEngine;

public class OctagonView : Puzzle {
    private int[] combination = {
        1, 3, 4, 7, 8, 9, 10, 11, 13, 14, 16, 18, 19, 20, 21, 23
    };
    public OctagonButton[] buttons;

    internal override void Init() {
        base.Init();
        foreach (var b in buttons) {
            b.main = this;
        }
    }

    internal override void OnUpdate(IPuzzlePart puzzlePart = null) {
        base.OnUpdate(puzzlePart);
        if (isComplete || buttons.Where((t, i) => !combination.Contains(i) && t.pressed).Any() ||
            buttons.Where((t, i) => combination.Contains(i) && !t.pressed).Any()) return;
            OnComplete();
    }

    public override void SkipPuzzle() {
        base.SkipPuzzle();
        for(var i = 0; i < buttons.Length; i++) {
            buttons[i].Press(combination.Contains(i));
        }
        OnUpdate();
    }
}
