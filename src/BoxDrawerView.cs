/*
 * Runs a combination lock on a drawer: each part reports changes through OnUpdate, which unlocks
 * once every part's state equals the entry at the same index in combo. Unlocking completes the
 * puzzle and frees the drawer, and pulling the drawer fully open then disables it and enables the
 * herb. Init must run before the parts report, since it gives each part its back-reference to this
 * view.
 */
using UnityEngine;
using System.Linq;

public class BoxDrawerView : Puzzle 
{
	private static string LOCK = "lock";
	private static string DRAWER = "drawer";

	public BoxDrawerPart[] parts;
	public int[] combo;
	public Slider drawer;
	public Touchable herb;
	
	internal override void Init ()
	{
		base.Init ();
		
		foreach (BoxDrawerPart i in parts)
			i.main = this;
	}


	public override void ReceiveComponentEvent (BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		base.ReceiveComponentEvent (component, evt, value); 

		if (component.componentId.Contains(LOCK) && evt == BaseComponent.ComponentEventType.Stop)
		{
		}

		// Only a snap at full progress (1) counts; UnlockDrawer leaves the drawer at 0.1, so a
		// snap short of fully open changes nothing.
		if (component.componentId == DRAWER && evt == BaseComponent.ComponentEventType.Snap && drawer.progress == 1)
		{
			drawer.Enable(false, true);
			herb.Enable(true, true);

			Level.instance.EnableHint(drawer, false);
			Level.instance.EnableHint(herb, true);
			Level.instance.EnableHint(this, false);
		}
	}

	internal override void OnUpdate (IPuzzlePart puzzlePart = null)
    {
        base.OnUpdate(puzzlePart);

        // Example: combo {2,0,3} with part states {2,0,1} differs at index 2, so this returns;
        // combo needs at least as many entries as parts.
        if (isComplete || parts.Where((t, i) => t.state != combo[i]).Any())
            return;
	   
        UnlockDrawer ();
	}

    void UnlockDrawer ()
    {
        foreach (var i in parts)
            i.isEnabled = false;

        OnComplete ();

        Sounds.instance.Play("unlock2", 0.7f, false, false);

        drawer.Enable(true, true);
        
        // Progress 0.1 plus the repositioning shows the drawer slightly open once unlocked.
        drawer.progress = 0.1f;

        drawer.SetPositionFromProgress(false);

        Level.instance.EnableHint(drawer, true);

    }

    public override void SkipPuzzle ()
    {
        base.SkipPuzzle ();

        if (!canSkip)
            return;

        // Each part gets exactly the value the check in OnUpdate compares against.
        for (int i = 0; i < parts.Length; i++)
        {
            parts[i].state = combo[i];
            parts[i].Rotate();
        }
    }
}
