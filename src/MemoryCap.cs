/*
 * A cap that, when clicked, plays a sound, locks itself with busy and reports itself to its owning
 * Puzzle through OnUpdate. The puzzle then raises or lowers it with Open. Only the lowering tween
 * clears busy, so a raised cap ignores clicks until it is closed again.
 */
using UnityEngine;
public class MemoryCap : MonoBehaviour, IPuzzlePart
{
    internal int gridPosition;
    public int type;
    internal Puzzle main;
    internal bool busy;

    /// <summary>
    /// Rest height recorded in Start; both Open targets are relative to it, so Open should not run
    /// before Start.
    /// </summary>
    float startPos;
	void Start () {
        startPos = transform.localPosition.y;
	}

    void OnMouseDown()
    {
        if (busy || Level.instance.IsPointerOverUIObject())
        {
            return;
        }

        Sounds.instance.Play("ClickDistinct");
        busy = true;
        main.OnUpdate(this);
    }

    public void Open(bool openCap = true, float delay = 0)
    {
        if (openCap)
        {
            LeanTween.moveLocalY(gameObject, startPos + 0.05f, 0.2f).setEaseOutQuad().setDelay(delay);
        }
        else
        {
            LeanTween.moveLocalY(gameObject, startPos, 0.2f).setEaseOutQuad().setDelay(delay).setOnComplete(OnComplete);
        }
    }

    void OnComplete()
    {
        busy = false;
    }
}
