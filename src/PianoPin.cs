/*
 * Acts as one lock pin. A click flips toggled, swaps the material to match it and then tells the
 * owning puzzle to re-check the combination.
 */
using UnityEngine;

/**
 * PianoPin.cs
 *
 */
public class PianoPin : MonoBehaviour, IPuzzlePart
{
    // Static classes

    // Consts

    // Public
    internal Puzzle main; // Puzzle reference. Script specific.
    public bool toggled;
    public Material on;
    public Material off;

    // Private
    private Renderer color;

    void Start()
    {
        color = GetComponent<Renderer>();
    }

    void OnMouseDown()
    {
        if (Level.instance.IsPointerOverUIObject()) return;

        Sounds.instance.Play("ClickDistinct", 0.7f, true, false);
        // Toggle comes first so the material shows the new state.
        Toggle();
        UpdateMaterial();
    }

    public void UpdateMaterial()
    {
        color.material = toggled ? on : off;
        // main is set by PianoLockView.Init and must exist before any material update.
        main.OnUpdate();
    }

    void Toggle()
    {
        toggled = !toggled;
    }
}
