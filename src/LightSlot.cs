/*
 * Represents one grid cell. A click that is not over UI plays a sound and reports the cell to its
 * puzzle, which decides which cells to Toggle.
 */
using UnityEngine;

public class LightSlot : MonoBehaviour, IPuzzlePart {
    internal Puzzle main;
    internal bool toggled;
    internal Vector2 gridPosition;
    public GameObject toggledLight;

    private void OnMouseDown() {
        if(Level.instance.IsPointerOverUIObject()) return;
        Sounds.instance.Play("ClickDistinct", 0.5f, true);
        main.OnUpdate(this);
    }

    public void Toggle() {
        toggled = !toggled;
        toggledLight.SetActive(toggled);
    }
}
