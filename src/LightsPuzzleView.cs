/*
 * Runs a 5×5 light grid. Clicking a cell toggles it and each of its orthogonal neighbours, a gauge
 * scales with the fraction of lights on, and the puzzle completes once every light is on. A reset
 * button turns everything off and ignores repeat presses until its spin ends. Skipping turns all
 * lights on and reruns the same check.
 */
using System.Linq;
using UnityEngine;

public class LightsPuzzleView : Puzzle {
    private static string RESET_TOUCH = "puzzleCirclesButtonReset";
    private static float MAX_GAGUE_SCALE = 0.6878088f, MIN_GAGUE_SCALE = 0.06982901f;

    /// <summary>
    /// Filled in Init from lights in row-major order, so lights needs at least 25 entries, with
    /// index i*5+j at row i, column j.
    /// </summary>
    private LightSlot[,] grid = new LightSlot[5, 5];

    public LightSlot[] lights;
    public GameObject gague;
    public GameObject resetButton;
    private int initIndex;
    private bool busyReset;

    internal override void Init() {
        base.Init();
        for (var i = 0; i < 5; i++)
        for (var j = 0; j < 5; j++) {
            grid[i, j] = lights[initIndex];
            grid[i, j].main = this;
            grid[i, j].gridPosition = new Vector2(i, j);
            initIndex++;
        }
    }

    internal override void OnUpdate(IPuzzlePart puzzlePart = null) {
        base.OnUpdate(puzzlePart);
        if (puzzlePart != null) {
            ToggleLights(((LightSlot) puzzlePart).gridPosition);
        }

        UpdateGague();
        // When called with no part, as from SkipPuzzle, only the gauge update and this completion
        // check run.
        if (isComplete || lights.Any(l => !l.toggled)) return;
        Sounds.instance.Play("unlock2", 0.5f, false, false);
        OnComplete();
    }

    private void UpdateGague() {
        // For example, 10 of 25 lights on gives 0.4, and the scale is 0.0698 + 0.4 × 0.6180 ≈
        // 0.317; z keeps its current value.
        float percent = (float) lights.Count(l => l.toggled) / lights.Length;
        var scale = Mathf.Lerp(MIN_GAGUE_SCALE, MAX_GAGUE_SCALE, percent);
        LeanTween.scale(gague, new Vector3(scale, scale, gague.transform.localScale.z), 0.2f)
            .setEaseOutBack();
    }

    private void ToggleLights(Vector2 gridPosition) {
        grid[(int) gridPosition.x, (int) gridPosition.y].Toggle();
        // Each neighbour is bounds-checked, so a corner such as (0,0) toggles 3 cells, while an
        // interior cell toggles 5.
        if (gridPosition.x - 1 >= 0) {
            grid[(int) gridPosition.x - 1, (int) gridPosition.y].Toggle();
        }

        if (gridPosition.x + 1 < 5) {
            grid[(int) gridPosition.x + 1, (int) gridPosition.y].Toggle();
        }

        if (gridPosition.y - 1 >= 0) {
            grid[(int) gridPosition.x, (int) gridPosition.y - 1].Toggle();
        }

        if (gridPosition.y + 1 < 5) {
            grid[(int) gridPosition.x, (int) gridPosition.y + 1].Toggle();
        }
    }

    private void ToggleAll(bool flag = true) {
        foreach (var light in lights) {
            // Only lights that differ from flag are flipped, so every light ends equal to flag.
            if (light.toggled != flag)
                light.Toggle();
        }
    }

    public override void ReceiveComponentEvent(BaseComponent component,
        BaseComponent.ComponentEventType evt, object value) {
        base.ReceiveComponentEvent(component, evt, value);
        if (component.componentId == RESET_TOUCH) {
            // busyReset stays true until the 0.3 s spin completes.
            if (busyReset) return;
            ResetPuzzle();
        }
    }

    private void ResetPuzzle() {
        busyReset = true;
        ToggleAll(false);
        UpdateGague();
        LeanTween.rotateAroundLocal(resetButton, new Vector3(0, 0, 1), 360, 0.3f).setEaseOutCubic().setOnComplete(() => {
            busyReset = false;
        });
    }

    public override void SkipPuzzle() {
        base.SkipPuzzle();
        ToggleAll();
        OnUpdate();
    }
}
