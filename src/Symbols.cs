/*
 * Each click raises this dial's state by one and tweens the symbol strip up by 0.04 per state.
 * While the tween runs, busy blocks further clicks. When the tween ends, the owning puzzle is told
 * to re-check.
 */
using UnityEngine;

public class Symbols : MonoBehaviour, IPuzzlePart
{
    public GameObject symbols;
    private bool busy;
    internal int state;
    internal Puzzle main;
    private Vector3 startPosition;

    private void Start()
    {
        startPosition = symbols.transform.localPosition;
    }

    private void OnMouseDown()
    {
        if (busy || Level.instance.IsPointerOverUIObject()) return;
        Sounds.instance.Play("ClickDistinct", 0.5f);
        state++;
        Move();
    }

    public void Move()
    {
        busy = true;
        LeanTween.moveLocalY(symbols.gameObject, startPosition.y + state * 0.04f, 0.4f)
            .setEase(LeanTweenType.easeOutBack).setOnComplete(OnComplete);
    }

    private void OnComplete()
    {
        busy = false;
        // State 9 wraps to 0, and the strip snaps back without a tween.
        if (state == 9)
        {
            state = 0;
            symbols.transform.localPosition = startPosition;
        }
        if (main != null) main.OnUpdate();
    }
}
