/*
 * Giving the pink phone in state 0 reveals and enables the vinyl, disables the girl, calls Say
 * while she is in state 1 and leaves her in state 2. A successful give returns without the base
 * interaction.
 */
using UnityEngine;

public class DressGirl : Character
{
    static string PHONE_ITEM = "PhonePink10";
    public Floatable vinyl;

    internal override void Interact()
    {
        switch (state)
        {
            case 0:
                if (Give(PHONE_ITEM))
                {
                    SetState(1);
                    vinyl.Activate(0.5f);
                    vinyl.GetComponent<BaseComponent>().Enable();
                    Enable(false);
                    Say();
                    SetState(2);
                    return;
                }
                break;
        }
        base.Interact();
    }
}
