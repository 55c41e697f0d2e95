/*
 * Corner counter for collected memories that slides in from the side with a slight tilt and,
 * depending on state, shows either a glimpse row or a collect-all box. side mirrors the offset and
 * tilt, e.g. side 1 parks the holder at x 230 and tilts it -9 degrees when shown. SetState redraws
 * only on an actual change.
 */
using UnityEngine;
using UnityEngine.UI;

public class MemoryCount : MonoBehaviour {

    public enum MemoryCountState {
        Normal,
        CollectAll,
        AllCollected
    }

    MemoryCountState state;
    bool isAvailable;
    public Text countText, maxText;
    public GameObject holder;
    public LevelGlimpses levelGlimpses;
    public CollectAllBox collectAllBox;

    float offset = 230f;
    float moveTime = 0.6f;
    float targetRotation = -9f;
    public int side = 1;

    public void Init() {
        levelGlimpses.Init();
        collectAllBox.Init();
        UpdateCount(0, 0);
    }

    public void SetState(MemoryCountState s) {
        if (state == s) return;
        state = s;
        ShowLevelGlimpses();
    }

    public void ShowLevelGlimpses(float delay = 0f) {
        // Normal shows the glimpses, CollectAll shows the box, and AllCollected hides both; the
        // element not shown is always hidden instantly.
        if (state == MemoryCountState.Normal) {
            levelGlimpses.Show(false, delay);
            collectAllBox.Hide(true, 0f);
        } else if (state == MemoryCountState.CollectAll) {
            collectAllBox.Show(false, delay);
            levelGlimpses.Hide(true);
        } else {
            levelGlimpses.Hide(true, 0f);
            collectAllBox.Hide(true, 0f);
        }
    }

    public void UpdateCount(int current = 0, int max = 0) {
        countText.text = current.ToString();
        maxText.text = max.ToString();
    }

    public void Show(float delay = 0f) {
        // Snapping to the hidden pose first makes every show start off-screen and untilted; the
        // tilt begins 0.2 s after the slide.
        Hide(true);
        LeanTween.rotateZ(holder, targetRotation * side, moveTime).setDelay(delay + 0.2f).setEaseOutCubic();
        LeanTween.moveLocalX(holder, 0f, moveTime).setDelay(delay).setEaseOutCubic();
    }

    public void Hide(bool instant = false, float delay = 0f) {
        levelGlimpses.Hide(instant);
        collectAllBox.Hide(instant);
        if (instant) {
            // An instant hide also subtracts the right margin, while the tweened hide moves to
            // offset * side alone.
            holder.transform.localPosition = new Vector3(offset * side - ScaleManager.rightMargin, 0f);
            holder.transform.localRotation = Quaternion.Euler(Vector3.zero);
        } else {
            LeanTween.rotateZ(holder, 0f, moveTime).setDelay(delay + 0.2f).setEaseInCubic();
            LeanTween.moveLocalX(holder, offset * side, moveTime).setDelay(delay).setEaseInCubic();
        }
    }
}
