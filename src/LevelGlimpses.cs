/*
 * Row of glimpse icons revealed by widening a mask: width 0 hides the row and 300 shows it, both
 * at height 115. SetValue clamps the count to between 0 and the number of images and fades
 * uncollected icons to 35% alpha. CollectGlimpse pulses the next icon and raises the count by one.
 * Without a mask, Hide and Show do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelGlimpses : MonoBehaviour {

    const float speed = 0.4f;

    public int value = 0;
    int maxValue;
    public bool shown;
    public Image[] images;
    public RectTransform mask;

    public void Init() {
        maxValue = images.Length;

        if (mask != null) Hide(true, 0f);
    }

    public void Hide(bool instant = false, float delay = 0f) {
        if (mask == null) return;
        shown = false;
        Vector2 targetSize = new Vector2(0f, 115f);
        if (instant) {
            mask.sizeDelta = targetSize;
        } else {
            LeanTween.size(mask, targetSize, speed).setEaseInCubic().setDelay(delay);
        }
    }

    public void SetValue(int n = 0) {
        // Clamped to the number of images, e.g. with 5 images, 7 becomes 5 and -2 becomes 0.
        value = Mathf.Max(Mathf.Min(n, maxValue), 0);

        Color c = Color.white;
        for (int i = 0; i < images.Length; i++) {
            c.a = i <= n - 1 ? 1f : 0.35f;
            images[i].color = c;
        }
    }

    public void Show(bool instant = false, float delay = 0f) {
        if (mask == null) return;
        // Collapses instantly first so that the reveal always starts from zero width.
        Hide(true, 0f);
        shown = true;
        Vector2 targetSize = new Vector2(300f, 115f);
        if (instant) {
            mask.sizeDelta = targetSize;
        } else {
            LeanTween.size(mask, targetSize, speed).setEaseOutCubic().setDelay(delay);
        }
    }

    internal GameObject GetNextGlimpse() {
        // Capped at the last icon, e.g. with value 5 and 5 images it still returns images[4].
        int real = Mathf.Min(value + 1, maxValue);
        return images[real - 1].gameObject;
    }

    /// <summary>
    /// Called when new glimpse was found or image was collected
    /// </summary>
    public void CollectGlimpse() {
        GameObject image = GetNextGlimpse();
        LeanTween.scale(image, new Vector3(0.3f, 0.3f, 0.3f), 0.6f).setEasePunch();
        SetValue(value + 1);
    }

    public void ShowGlimpses() {
        WindowManager.instance.ShowWindow(WindowManager.WindowType.GLIMPSES);
    }
}
