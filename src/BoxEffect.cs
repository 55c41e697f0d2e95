/*
 * Animates a framed box opening and closing with LeanTween: two lines grow sideways from zero
 * width at the centre, then slide apart to their rest positions while a mask grows from zero
 * height to full size. Hiding runs the same steps in reverse. Init must run before Show or Hide,
 * because it records the full mask size and the lines' rest positions from the layout and then
 * collapses the mask. An optional pair of outer lines slides in from an offset and fades in. When
 * the open or close finishes, Shown or Hidden updates the flags and tells the parent through
 * IEffectParent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BoxEffect : MonoBehaviour {

	public GameObject bottomLine;
	public GameObject topLine;

	public Image bottomOuterLine;
	public Image topOuterLine;

	public RectTransform mask;
	/// <summary>
	/// Full mask size captured in Init; the mask's own sizeDelta is the value that gets animated.
	/// </summary>
	[HideInInspector] public Vector2 maskSize;

	float linePosition;
	float bottomLinePosition;
	float lineOuterPosition;

	public bool shown;
	/// <summary>
	/// Blocks a second Hide from restarting the close while one is running; Show and Hidden clear
	/// it.
	/// </summary>
	bool hiding;

	public IEffectParent parent;

	/// <summary>
	/// Seconds per phase before speedMultiplier is applied; DELAY is added before every sequence.
	/// </summary>
	static float SPEED = 0.3f;
	static float DELAY = 0.2f;

	static float BASE_LINE_ALPHA = 0.44f;

	/// <summary>
	/// Distance the outer lines start beyond their rest position.
	/// </summary>
	static float LINE_OFFSET = 20;

	public void Init() {
		maskSize.y = mask.sizeDelta.y;
		maskSize.x = mask.sizeDelta.x;
		mask.sizeDelta = new Vector2(maskSize.x, 0);

		linePosition = topLine.transform.localPosition.y;
		bottomLinePosition = bottomLine.transform.localPosition.y;
		if (topOuterLine != null) {
			// Only the top outer line's y is stored; Show places the bottom one at its negation,
			// so the pair sits symmetric about zero.
			lineOuterPosition = topOuterLine.transform.localPosition.y;
		}
	}

	public void Show(float delay = 0, float speedMultiplier = 1) {
		hiding = false;
		// Cancelling first lets a Show that interrupts a Hide restart cleanly.
		LeanTween.cancel(mask);
		LeanTween.cancel(topLine);
		LeanTween.cancel(bottomLine);
		bottomLine.transform.localPosition = new Vector3(bottomLine.transform.localPosition.x, 0, 0);
		topLine.transform.localPosition = new Vector3(topLine.transform.localPosition.x, 0, 0);
		bottomLine.transform.localScale = new Vector3(0,1, 1);
		topLine.transform.localScale = new Vector3(0, 1, 1);

		LeanTween.scaleX(bottomLine, 1, SPEED * speedMultiplier).setEaseOutCubic().setDelay(DELAY + delay);
		LeanTween.scaleX(topLine, 1, SPEED * speedMultiplier).setEaseOutCubic().setDelay(DELAY + delay);

		// With delay 0 and multiplier 1, the lines widen from 0.2 to 0.5 s, then separate while
		// the mask opens from 0.5 to 0.8 s, when Shown fires.
		LeanTween.moveLocalY(topLine, linePosition, SPEED * speedMultiplier).setEaseOutCubic().setDelay(SPEED * speedMultiplier + DELAY + delay);
		LeanTween.moveLocalY(bottomLine, bottomLinePosition, SPEED * speedMultiplier).setEaseOutCubic().setDelay(SPEED * speedMultiplier + DELAY + delay);

		mask.sizeDelta = new Vector2(maskSize.x, 0);
		LeanTween.size(mask, maskSize, speedMultiplier * SPEED).setEaseOutCubic().setDelay(SPEED * speedMultiplier + DELAY + delay).setOnComplete(Shown);

		// bottomOuterLine is used without its own check here, so both outer lines must be assigned
		// together.
		if (topOuterLine != null) {
			SetAlpha(0);
			topOuterLine.transform.localPosition = new Vector3(0, lineOuterPosition + LINE_OFFSET);
			bottomOuterLine.transform.localPosition = new Vector3(0, -lineOuterPosition-LINE_OFFSET);
			LeanTween.moveLocalY(topOuterLine.gameObject, lineOuterPosition, SPEED * 2 * speedMultiplier).setDelay(DELAY + delay + SPEED * 2 * speedMultiplier);
			LeanTween.moveLocalY(bottomOuterLine.gameObject, -lineOuterPosition, SPEED * 2 * speedMultiplier).setDelay(DELAY + delay + SPEED * 2 * speedMultiplier);
			// The second setDelay replaces the first, so the fade starts at DELAY + delay + SPEED
			// × multiplier (0.5 s by default) and lasts twice SPEED.
			LeanTween.value(0, 1, SPEED * 2 * speedMultiplier).setDelay(delay).setOnUpdate(SetAlpha).setDelay(DELAY + delay + SPEED * speedMultiplier);
		}
	}

	/// <summary>
	/// Input runs 0 to 1 and is scaled by BASE_LINE_ALPHA, so fully faded-in lines sit at 0.44
	/// alpha; both take the top line's colour.
	/// </summary>
	void SetAlpha(float value) {
		if (topOuterLine != null && bottomOuterLine != null) {
			Color c = topOuterLine.color;
			c.a = value * BASE_LINE_ALPHA;
			topOuterLine.color = c;
			bottomOuterLine.color = c;
		}
	}

	public void Hide(bool waitForShow = false) {
		// With waitForShow, calls made before the open animation completes are ignored; any call
		// is ignored while already hiding.
		if (waitForShow && !shown || hiding) {
			return;
		}
		hiding = true;
		LeanTween.cancel(gameObject);
		LeanTween.cancel(mask);
		LeanTween.cancel(topLine);
		LeanTween.cancel(bottomLine);

		// Hide ignores speedMultiplier: after DELAY the lines close and the mask shrinks in 0.15
		// s, then the lines narrow to zero, so Hidden fires at 0.5 s.
		LeanTween.moveLocalY(bottomLine, 0, SPEED / 2).setEaseOutCubic().setDelay(DELAY);
		LeanTween.moveLocalY(topLine, 0, SPEED / 2).setEaseOutCubic().setDelay(DELAY);
		LeanTween.size(mask, new Vector2(maskSize.x, 0), SPEED / 2).setEaseOutCubic().setDelay(DELAY);
		LeanTween.scaleX(bottomLine, 0, SPEED / 2).setEaseOutCubic().setDelay(DELAY + SPEED / 2);
		LeanTween.scaleX(topLine, 0, SPEED / 2).setEaseOutCubic().setDelay(DELAY + SPEED / 2).setOnComplete(Hidden);

	}

	public void Shown() {
		shown = true;
		if (parent != null) {
			parent.EffectShown();
		}
	}

	public void Hidden() {
		shown = false;
		hiding = false;
		if (parent != null) {
			parent.EffectHidden();
		}
	}

	/// <summary>
	/// Raises the BoxTapped system event with this box, then plays the "Click" sound.
	/// </summary>
	public void Tapped(BaseEventData data) {
		EventManager.FireSystemEvent(EventManager.SystemEventType.BoxTapped, this);
		Sounds.instance.Play("Click", 0.8f);
	}
}
