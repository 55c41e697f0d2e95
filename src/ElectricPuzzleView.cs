/*
 * Builds a 5 by 6 fuse grid from the flat fuses array and runs a single wire path across it,
 * starting at cell (3,0) once the switch is on. Each click comes in through OnUpdate, which
 * deactivates every fuse before Clicked either extends the path from lastToggled, linking last and
 * next, or unwinds it from the clicked fuse onward with ResetLast. After each change the gauge
 * follows the fuse count, and GetNeighbours reactivates the untoggled neighbours of the path's
 * tail. Reaching (2,5) with 10 to 16 fuses marks the chain complete and calls OnComplete a second
 * later.
 */
using UnityEngine;

public class ElectricPuzzleView : Puzzle
{
    public Fuse[] fuses;
    /// <summary>
    /// Filled x first, then y, so array index equals x*6+y: index 18 is the start cell (3,0) and
    /// index 17 is the end cell (2,5).
    /// </summary>
    Fuse[,] grid = new Fuse[5, 6];
    /// <summary>
    /// initIndex is never reset, so InitliazeBoard relies on it starting at zero and runs once per
    /// instance.
    /// </summary>
    int initIndex = 0, currentFuses = 0;
    Fuse lastToggled;
    public Fuse switchFuse;
    public PressureArrow arrow;

    public Material onFuse, offFuse, completeFuse, inactiveWire;
    public Renderer wire1, wire2, flash, endBox;
    /// <summary>
    /// Each entry is a grid neighbour of the one before, running 18 (3,0) to 24 (4,0) and on to 17
    /// (2,5), which gives 15 fuses, inside the 10 to 16 range.
    /// </summary>
    int[] skipIndexes = { 18, 24, 25, 19, 13, 14, 20, 26, 27, 21, 22, 28, 29, 23, 17 };
    int fusesNeededMin = 10, fusesNeededMax = 16;

    internal override void Init()
    {
        base.Init();
        InitliazeBoard();
        // Going through Clicked lights the feed wires and activates the start cell, the same way a
        // player click on the switch does.
        switchFuse.Activate(true);
        Clicked(switchFuse);
    }

    private void InitliazeBoard()
    {
        for (int x = 0; x < grid.GetLength(0); x++)
        {
            for (int y = 0; y < grid.GetLength(1); y++)
            {
                fuses[initIndex].position = new Vector2(x, y);
                fuses[initIndex].main = this;
                grid[x, y] = fuses[initIndex];
                initIndex++;
            }
        }
        switchFuse.main = this;
    }

    internal override void OnUpdate(IPuzzlePart puzzlePart = null)
    {
        base.OnUpdate(puzzlePart);
        foreach(var item in fuses)
        {
            item.Activate(false);
        }
        // puzzlePart must be a Fuse, and the switch arrives here too.
        Clicked((Fuse)puzzlePart);
    }

    void Clicked(Fuse fuse)
    {
        if (fuse == switchFuse)
        {
            fuse.Toggle();
            wire1.material = fuse.toggled ? onFuse : inactiveWire;
            wire2.material = fuse.toggled ? onFuse : inactiveWire;
            flash.material = fuse.toggled ? onFuse : inactiveWire;
            if (fuse.toggled)
            {
                grid[3, 0].Activate(true);
            }
            else
            {
                // Turning the switch off unwinds the whole chain from the start cell; the early
                // return leaves the gauge and neighbours untouched.
                ResetLast(grid[3, 0]);
            }
            return;
        }
        if (!fuse.toggled)
        {
            if (fuse != grid[3, 0])
            {
                // Hooks the new fuse onto the current tail; the start cell has no predecessor.
                grid[(int)lastToggled.position.x, (int)lastToggled.position.y].next = fuse;
                fuse.last = grid[(int)lastToggled.position.x, (int)lastToggled.position.y];
            }
            ToggleFuse(fuse);
            lastToggled = fuse;
            currentFuses++;

            if (fuse.position == new Vector2(2, 5) && currentFuses >= fusesNeededMin && currentFuses <= fusesNeededMax)
            {
                endBox.material = onFuse;
                Sounds.instance.Play("engineStartLooped", 0.5f, false, false);
                fuse.color.material = completeFuse;
                for(var last = fuse.last; last != null; last = last.last)
                {
                    last.StopBlink();
                    last.color.material = completeFuse;
                }
                Invoke("OnComplete", 1);
            }
        }
        else
        {
            // Clicking a lit fuse unwinds it and everything after it, so the tail falls back to
            // its predecessor, or to null if it was the start cell.
            ResetLast(fuse);
            lastToggled = fuse.last;
        }

        // 18.66 per fuse: 10 fuses give 186.6 and 16 give 298.56.
        arrow.SetValue(currentFuses * 18.66f);
        GetNeighbours();
    }

    /// <summary>
    /// Detaches the fuse from its predecessor, unlights it with one decrement of the count, then
    /// recurses along next to the end of the chain.
    /// </summary>
    void ResetLast(Fuse fuse)
    {
        if (fuse.last)
        {
            fuse.last.next = null;
        }
        if (fuse.toggled)
        {
            fuse.ToggleWires();
            fuse.ActivateWires(false);
            ToggleFuse(fuse, false);
            currentFuses--;
        }
        if (fuse.next)
        {
            ResetLast(fuse.next);
        }
    }

    void ToggleFuse(Fuse fuse, bool toggleWire = true)
    {
        fuse.Toggle();
        if (fuse.last)
        {
            if (toggleWire)
            {
                // Picks the predecessor's wire facing this fuse, so the wire from last into the
                // fuse lights up.
                int index = GetToggledWire(fuse);
                fuse.last.wires[index].Activate(true);
                fuse.last.wires[index].Toggle();
            }
            fuse.last.ActivateWires(false);
        }
        fuse.color.material = fuse.toggled ? onFuse : offFuse;
    }

    int GetToggledWire(Fuse fuse)
    {
        // Slots are 0 for y-1, 1 for y+1, 2 for x-1 and 3 for x+1, so last at (3,0) and fuse at
        // (4,0) gives 3.
        if (fuse.last.position + new Vector2(0, -1) == fuse.position)
        {
            return 0;
        }
        else if (fuse.last.position + new Vector2(0, 1) == fuse.position)
        {
            return 1;
        }
        else if (fuse.last.position + new Vector2(-1, 0) == fuse.position)
        {
            return 2;
        }
        else if (fuse.last.position + new Vector2(1, 0) == fuse.position)
        {
            return 3;
        }
        else
        {
            return -1;
        }
    }

    private void GetNeighbours()
    {
        if (lastToggled == null)
        {
            grid[3, 0].Activate(true);
            return;
        }
        // Grid indexes here are not range-checked, so fuses on an edge need the matching skip flag
        // set.
        if (!lastToggled.skipBottomNeighbour && !grid[(int)lastToggled.position.x + 1, (int)lastToggled.position.y].toggled)
        {
            grid[(int)lastToggled.position.x + 1, (int)lastToggled.position.y].Activate(true);
        }
        if (!lastToggled.skipLeftNeighbour && !grid[(int)lastToggled.position.x, (int)lastToggled.position.y - 1].toggled)
        {
            grid[(int)lastToggled.position.x, (int)lastToggled.position.y - 1].Activate(true);
        }
        if (!lastToggled.skipRightNeighbour && !grid[(int)lastToggled.position.x, (int)lastToggled.position.y + 1].toggled)
        {
            grid[(int)lastToggled.position.x, (int)lastToggled.position.y + 1].Activate(true);
        }
        if (!lastToggled.skipTopNeighbour && !grid[(int)lastToggled.position.x - 1, (int)lastToggled.position.y].toggled)
        {
            grid[(int)lastToggled.position.x - 1, (int)lastToggled.position.y].Activate(true);
        }
    }

    public override void SkipPuzzle()
    {
        base.SkipPuzzle();
        Sounds.instance.Play("Click", 0.6f, true, false);
        currentFuses = 0;
        // Clears every wire and unlights lit fuses before the fixed path is replayed through
        // OnUpdate, just like a run of clicks.
        foreach(var fuse in fuses)
        {
            fuse.ToggleWires();
            fuse.ActivateWires(false);
            if (fuse.toggled)
            {
                ToggleFuse(fuse, false);
            }
        }
        foreach(var index in skipIndexes)
        {
            OnUpdate(fuses[index]);
        }
    }
}
