using UnityEngine;

/**
 * Dog.cs
 *
 */
public class Dog : Character
{
    // Static classes

    // Consts

    // Public

    // Private

    /// <summary>
    /// Interact event.
    /// </summary>
    internal override void Interact()
    {
        switch (state)
        {
            case 0:
                //if state is 0, give the steak
                if (Give())
                {
                    SetState(1);
                    Sounds.instance.Play("dogbark", 0.3f);
                    Enable(false);
                    return;
                }
                break;
        }

        base.Interact();
    }
}
