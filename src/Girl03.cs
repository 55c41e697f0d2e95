/*
 * Runs a two-step hand-off. In state 0, giving the diary makes the girl speak, moves her to state
 * 2 and makes the hint item the next item to give, with gotItem cleared. In state 2, giving the
 * hint activates the floating hint, enables it, disables the girl and sets state 3. Unlike state
 * 0, this path still falls through to base Interact.
 */
using UnityEngine;

public class Girl03 : Character {
    private static string DIARY_ITEM = "Diary11";
    private static string HINT_ITEM = "Hint11";
    public Floatable hint;

    internal override void Interact() {
        switch (state) {
            case 0:
                if (Give(DIARY_ITEM)) {
                    SetState(1);
                    Say();
                    SetState(2);
                    itemToGive = HINT_ITEM;
                    gotItem = false;
                    return;
                }

                break;
            case 2:
                if (Give(HINT_ITEM)) {
                    hint.Activate(0.5f);
                    hint.GetComponent<BaseComponent>().Enable(true, true);
                    Enable(false, true);
                    SetState(3);
                }

                break;
        }

        base.Interact();
    }
}
