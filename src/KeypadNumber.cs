/*
 * A keypad key. When it is clicked and not busy, it reports itself to main, sinks to a fixed local
 * Y and switches to the lit material. Press(false) raises it back to the Y recorded in Start after
 * an optional delay, restores the default material and clears busy. From any press until that
 * release finishes, further clicks on the key are ignored.
 */
using UnityEngine;

public class KeypadNumber : MonoBehaviour, IPuzzlePart
{
    private bool busy;
    private float yPos;
    internal Puzzle main;
    internal int number;
    MeshRenderer meshRenderer;

    private void Start()
    {
        yPos = transform.localPosition.y;
        meshRenderer = GetComponent<MeshRenderer>();
    }

    private void OnMouseDown()
    {
        if (busy)
        {
            return;
        }
        Sounds.instance.Play("Click", 0.5f);
        Press(true);
    }

    public void Press(bool flag, float delay = 0)
    {
        // Busy is set on both the press and the release path; only the release tween's completion
        // clears it.
        busy = true;
        if (flag)
        {
            main.OnUpdate(this);
            LeanTween.moveLocalY(gameObject, -3.7118f, 0.2f).setEaseOutCirc();
            meshRenderer.material = Main.instance.settings.litMaterial;
        }
        else
        {
            LeanTween.moveLocalY(gameObject, yPos, 0.2f).setEaseOutQuad().setDelay(delay).setOnComplete(() =>
            {
                meshRenderer.material = Main.instance.settings.defaultMaterial;
                OnComplete();
            });
        }
    }

    private void OnComplete()
    {
        busy = false;
    }
}
