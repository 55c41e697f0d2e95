/*
 * Turns the piece a quarter turn about its local Y axis on each accepted click, ignores clicks
 * until the tween ends, then notifies its puzzle.
 */
using UnityEngine;

public class BoxDrawerPart : MonoBehaviour, IPuzzlePart
{
    internal Puzzle main;

    bool busy;
    internal int state;
    public bool isEnabled = true;

    private void OnMouseDown() {
        if (busy || !isEnabled || Level.instance.IsPointerOverUIObject()) {
            return;
        }
        Sounds.instance.Play("Click", 0.6f);
        state++;
        Rotate();
    }

    public void Rotate() {
        busy = true;
        LeanTween.rotateLocal(gameObject, new Vector3(0f, state * 90, 0f), 0.4f).setEase(LeanTweenType.easeOutBack).setOnComplete(OnComplete);
    }

    void OnComplete() {
        busy = false;
        
        // The fourth turn reaches 360 degrees, so state wraps to 0 and rotation snaps to zero,
        // keeping state within 0 to 3.
        if (state == 4) {
            state = 0;
            gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        }
        if (main != null)
            main.OnUpdate(null);
    }
}
