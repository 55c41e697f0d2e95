/*
 * Sequences two paper sliders. A Snap event with progress exactly 1 on the first paper disables it
 * and enables the second, moving the hint over. The same event on the second paper disables it and
 * clears its hint.
 */
using UnityEngine;

public class PapersView : View {
    
    public Slider paper1, paper2;
    private static string PAPER1 = "paper001", PAPER2 = "paper002";

    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
    {
        base.ReceiveComponentEvent(component, evt, value);
        if(component.componentId == PAPER1)
        {
            // Other event types, and snaps short of full progress, leave both papers as they are.
            if(evt != BaseComponent.ComponentEventType.Snap)
            {
                return;
            }

            if(paper1.progress != 1)
            {
                return;
            }

            paper1.Enable(false, true);
            paper2.Enable(true, true);
            Level.instance.EnableHint(paper1, false);
            Level.instance.EnableHint(paper2, true);
        }

        if(component.componentId == PAPER2)
        {
            if(evt != BaseComponent.ComponentEventType.Snap)
            {
                return;
            }

            if(paper2.progress != 1)
            {
                return;
            }

            paper2.Enable(false, true);
            Level.instance.EnableHint(paper2, false);
        }
    }
}
