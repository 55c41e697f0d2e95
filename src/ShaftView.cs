/*
 * The hatch cap event enables the hatch and disables the close-up target. An Update event from the
 * hatch with a value of exactly -900 completes the puzzle and disables the hatch; the cast needs
 * value to be a boxed float.
 */
using UnityEngine;

public class ShaftView: Puzzle
{
    private static string HATCH = "hatch (1)";
    private static string HATCH_CAP = "hatchCap";

    public Rotator hatch;
    public Touchable openCloseUpViewTarget;

    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
    {
        base.ReceiveComponentEvent(component, evt, value);

        if (component.componentId == HATCH_CAP)
        {
            hatch.Enable(true, true);

            openCloseUpViewTarget.Enable(false, true);
        }

        if (component.componentId == HATCH && evt == BaseComponent.ComponentEventType.Update)
        {
            if (isComplete)
                return;

            if ((float)value == -900f)
            {
                component.Enable(false, true);
                OnComplete();
            }
        }
    }
}
