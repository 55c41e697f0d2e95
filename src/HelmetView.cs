/*
 * Unlocks parts in a chain as plates report events: plate three enables plate two, plate two
 * enables plate one, and plate one enables the helmet. Any event type from a plate triggers its
 * step. Only an Action event from the helmet destroys the oxygen tank object.
 */
using UnityEngine;

public class HelmetView: View
{
    private static string PLATE01 = "plate001";
    private static string PLATE02 = "plate002";
    private static string PLATE03 = "plate003";

    public Touchable plate01;
    public Touchable plate02;
    public Touchable plate03;
    public Touchable helmet;
    public GameObject oxygenTank;

    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
    {
        if (component.componentId == PLATE01)
        {
            helmet.Enable(true, true);
        }
        else if (component.componentId == PLATE02)
        {
            plate01.Enable(true, true);
        }
        else if (component.componentId == PLATE03)
        {
            plate02.Enable(true, true);
        }

        if (component.componentId == "helmet" && evt == BaseComponent.ComponentEventType.Action)
        {
            Destroy(oxygenTank);
        }
    }
}
