/*
 * Clickable bar in the arrow puzzle: unless it is busy or the pointer is over UI, a click plays a
 * sound and passes the bar to its Puzzle's OnUpdate.
 */
using UnityEngine;

public class ArrowBar : MonoBehaviour, IPuzzlePart
{
    public enum ArrowType
    {
        Up,
        Down
    }

    public ArrowType type;
    public int position;
    internal Puzzle main;

    public bool busy;

    private void OnMouseDown()
    {
        if (busy || Level.instance.IsPointerOverUIObject())
            return;

        Sounds.instance.Play("ClickDistinct", 1f, true);

        main.OnUpdate(this);
    }
}
