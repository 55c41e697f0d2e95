/*
 * In state 0, a successful Give of the bunny item disables the girl, makes the floating key
 * touchable and active, has her speak and leaves her in state 2. Every other case falls through to
 * base Interact.
 */
using UnityEngine;

public class Girl01 : Character {
    public Floatable key;

    internal override void Interact() {
        switch (state) {
            case 0:
                if (Give(BUNNY_ITEM)) {
                    SetState(1);
                    Enable(false, true);
                    key.GetComponent<Touchable>().Enable(true, true);
                    key.Activate(0.5f);
                    Say();
                    SetState(2);
                    return;
                }
                break;
        }

        base.Interact();
    }

    private static string BUNNY_ITEM = "Bunny11";
}
