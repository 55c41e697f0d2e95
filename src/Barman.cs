/*
 * Lets the barman accept the autograph item in state 0 or state 3. A successful give moves him to
 * state 2, calls Say and plays a click. The base interaction runs after every switch outcome.
 */
using UnityEngine;
using UnityEngine.UI;

public class Barman : Character
{
    static string SIGNATURE_ITEM = "Autograph10";

    internal override void Interact()
    {
        switch (state)
        {
            case 0:
                if (Give(SIGNATURE_ITEM))
                {
                    // Level10 waits for state 2 and, once the next dialog closes, starts removing
                    // the barman.
                    SetState(2);
                    Say();
                    Sounds.instance.Play("Click", 1);
                }
                break;
            case 3:
                if (Give(SIGNATURE_ITEM))
                {
                    SetState(2);
                    Say();
					Sounds.instance.Play("Click", 1);
				}
                break;
        }
        base.Interact();
    }
}
