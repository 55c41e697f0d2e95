/*
 * Acts as one maze direction button. Pressing it sets dragging and notifies the puzzle, and
 * releasing it clears dragging, which MazeView polls each frame.
 */
using UnityEngine;

/**
 * MazeControl.cs
 *
 */
public class MazeControl : MonoBehaviour, IPuzzlePart
{
    // Static classes

    // Consts

    // Public
    public Puzzle main; // Puzzle reference. Script specific.
    public bool dragging;

    void OnMouseDown()
    {
		if (Level.instance.IsPointerOverUIObject()) return;

        Sounds.instance.Play("ClickDistinct", 0.5f, true, false);
        dragging = true;
        main.OnUpdate(this);
    }

    void OnMouseUp()
    {
        dragging = false;
    }
}
