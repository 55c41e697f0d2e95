/*
 * Runs a desk puzzle of four symbol dials and a chain of sliding doors. Every dial update compares
 * each dial's state with the combination at the same index, and completes the puzzle once all of
 * them match. Snapping the top and bottom doors fully open enables the inner left and right doors.
 * Snapping both of those open enables the light bulb.
 */
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class SymbolsView : Puzzle
{
    public Symbols[] symbols;
    private int[] combination = {0, 3, 6, 7};
    private static string TOP_DOOR = "deskDoor002Up";
    private static string BOTTOM_DOOR = "deskDoor002Down";
    
    public Slider topDoor;
    public Slider bottomDoor;
    
    private static string LEFT_DOOR = "deskDoor003Left";
    private static string RIGHT_DOOR = "deskDoor003Right";
    
    public Slider insideLeftDoor;
    public Slider insideRightDoor;
    
    public Touchable lightBulb;

    internal override void Init()
    {
        base.Init();

        foreach (var symbol in symbols)
        {
            symbol.main = this;
        }
    }

    internal override void OnUpdate(IPuzzlePart puzzlePart = null)
    {
        base.OnUpdate(puzzlePart);
        
        if (isComplete) return;
        // Returns while any dial's state differs from the entry at its index; for example, states
        // 0, 3, 6, 8 stop here.
        if (symbols.Where((t, i) => t.state != combination[i]).Any()) return;

        OnComplete();
    }

    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
    {
        base.ReceiveComponentEvent(component, evt, value);
        
        if (component.componentId == TOP_DOOR || component.componentId == BOTTOM_DOOR)
        {
            // Each door locks once it is fully open, and the next layer opens only when both doors
            // of the pair are at progress 1.
            if (evt == BaseComponent.ComponentEventType.Snap && component.progress == 1)
            {
                component.Enable(false, true);

                if (topDoor.progress == 1 && bottomDoor.progress == 1)
                {
                    insideLeftDoor.Enable(true, true);
                    insideLeftDoor.hintEnabled = true;
                    insideRightDoor.Enable(true, true);
                    insideRightDoor.hintEnabled = true;
                }
            }
        }
        
        if (component.componentId == LEFT_DOOR || component.componentId == RIGHT_DOOR)
        {
            if (evt == BaseComponent.ComponentEventType.Snap && component.progress == 1)
            {
                component.Enable(false, true);

                if (insideLeftDoor.progress == 1 && insideRightDoor.progress == 1)
                {
                    lightBulb.Enable(true, true);
                    lightBulb.hintEnabled = true;
                }
            }
        }
    }

    public override void SkipPuzzle()
    {
        base.SkipPuzzle();
        // Dials are set directly and then tweened. Each tween end calls OnUpdate, which then finds
        // the combination matched.
        if (isComplete) return;
        for (var i = 0; i < symbols.Length; i++)
        {
            symbols[i].state = combination[i];
            symbols[i].Move();
        }
    }
}
