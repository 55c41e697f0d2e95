/*
 * A clickable cup for the puzzle in main. While enabled and not under a UI element, a click plays
 * a sound, reports the cup to main and lifts it. A delayed tween drops the cup back after one
 * second unless PutDown cancels both tweens first.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cup : MonoBehaviour, IPuzzlePart
{
    internal Puzzle main;

    private bool isEnabled;
    int liftUpId, putDownId;

    private void OnMouseDown()
    {
        if (isEnabled == false || Level.instance.IsPointerOverUIObject())
        {
            return;
        }
        Sounds.instance.Play("Click", 0.5f);
        main.OnUpdate(this);
        Lift();
    }

    public void Lift()
    {
        liftUpId = LeanTween.moveLocalZ(gameObject, 3.3f, 0.5f).setEaseOutCubic().uniqueId;
        // The drop waits one second and is timed to start just after the 0.5-second rise ends.
        putDownId = LeanTween.moveLocalZ(gameObject, 3.188425f, 0.5f).setEaseOutCubic().setDelay(1).setOnComplete(() =>
        {
            Sounds.instance.Play("stoneImpact", 0.2f);
        }).uniqueId;
    }
    
    public void PutDown()
    {
        // Both stored ids are cancelled so the delayed drop and its impact sound cannot fire after
        // a forced put-down.
        LeanTween.cancel(liftUpId);
        LeanTween.cancel(putDownId);
        LeanTween.moveLocalZ(gameObject, 3.188425f, 0.5f).setEaseOutCubic();
    }

    public void Enable(bool flag = true)
    {
        isEnabled = flag;
    }
}
