/*
 * Enables the curtain interactable and then activates it when called.
 */
using UnityEngine;

/**
 * DoorsView.cs
 *
 */
public class DoorsView : View
{
    // Static classes

    // Consts

    // Public
    public Interactable curtainInteractable;

    // Private

    public void ActivateCurtainInteractable()
    {
        curtainInteractable.Enable();
        curtainInteractable.Activate(true);
    }
}
