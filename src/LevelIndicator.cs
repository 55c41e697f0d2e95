/*
 * Marker placed at a world position that pops in its back, middle and front parts in sequence, and
 * can spin the front part while loading. Calling ShowAtPosition while the marker is shown only
 * hides it; a second call shows it at the stored position.
 */
using UnityEngine;

public class LevelIndicator : MonoBehaviour {

    public GameObject back, middle, front;
    Vector3 targetPosition;
    bool shown;
    bool loading;

    float showTime = 0.4f;

    public void ShowAtPosition(Vector3 position) {
        this.targetPosition = position;

        if (shown) {
            Hide();
        } else {
            Show();
        }
    }

    private void Update() {
        // Rotates clockwise about Z at 160 degrees per second, independent of frame rate.
        if (loading) front.transform.Rotate(new Vector3(0, 0, -160f) * Time.deltaTime);
    }

    public void SetLoadingMode() {
        loading = true;
    }

    public void Show() {
        loading = false;
        front.transform.rotation = Quaternion.Euler(Vector3.zero);
        transform.position = targetPosition;
        CancelEffect();

        LeanTween.scale(back, Vector3.one, showTime).setDelay(0.3f).setEase(LeanTweenType.easeOutBack);
        LeanTween.scale(middle, Vector3.one, showTime).setDelay(0.5f).setEase(LeanTweenType.easeOutBack);
        // The front part stretches to 5 on Y over 0.2 s starting at 0.5 s, then returns to 1 from
        // 1 s.
        LeanTween.scale(front, new Vector3(1, 5, 1), showTime / 2f).setDelay(0.5f).setEase(LeanTweenType.easeOutBack);
        LeanTween.scale(front, Vector3.one, showTime / 2f).setDelay(1f).setEase(LeanTweenType.easeInCubic);
    }

    public void Hide() {
        CancelEffect();
    }

    private void CancelEffect() {
        // Zero scale hides all parts, and cancelling the tweens stops a pending Show from growing
        // them again.
        back.transform.localScale = middle.transform.localScale = front.transform.localScale = Vector3.zero;
        LeanTween.cancel(back);
        LeanTween.cancel(middle);
        LeanTween.cancel(front);
    }
}
