/*
 * Animates a UI button. Show fades the text, background and icon in while sliding the button down
 * from Y_OFFSET above its place, and Hide only fades it out. Pointer down and up scale it to 0.9
 * and back, and a single stored tween id lets each press cancel the previous scale. Enable
 * recolours the labels but keeps their current alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameButton : MonoBehaviour {
	[Header("Effect Settings")]
	[Space(10)]
	public Text text;
	public Text text2;
	public Image background;
	public Image icon;

	public bool isColorOpaque;
	public Color buttonImageColor;

	static float FADE_SPEED = 0.4f;
	static float MOVE_SPEED = 0.4f;
    static float Y_OFFSET = 30;

	Vector3 position;

	/// <summary>
	/// Only blocks the press-down scale and sound; OnPointerUp still runs.
	/// </summary>
	bool isEnabled = true;

	bool inited = true;

	static float IMAGE_TARGET_ALPHA = 0.45f;
	static float DISABLE_ALPHA = 0.55f;
	public Color enabledColor;
	public Color disabledColor;

	static Vector3 DOWN_SCALE = new Vector3(0.9f, 0.9f, 0.9f);
	static Vector3 UP_SCALE = new Vector3(1,1,1);
	static float ANIMATION_SPEED = 0.1f;

	/// <summary>
	/// A value of -1 means no scale tween is running.
	/// </summary>
	int animateId = -1;

	void Start() {
		if (isColorOpaque && background != null) {
			background.color = buttonImageColor;
		}
	}

	public void Show(float delay = 0) {
		// The rest position is read fresh on every call, so Show must start while the button sits
		// in place.
		position = transform.localPosition;

		SetAlpha(0);
		LeanTween.value(0, 1, FADE_SPEED).setDelay(delay).setOnUpdate(SetAlpha);

		gameObject.transform.localPosition = new Vector3(position.x, position.y + Y_OFFSET);
		LeanTween.moveLocalY(gameObject, position.y, MOVE_SPEED).setDelay(delay);
	}

	public void OnDisable() {
		CancelAnimation();
		// Resets the scale so a button disabled mid-press doesn't stay shrunk.
		gameObject.transform.localScale = Vector3.one;
	}

	public void Enable(bool flag = true) {
		isEnabled = flag;
		if (text != null) {
			Color c = isEnabled == true ? enabledColor : disabledColor;
			// Keeps the current alpha so recolouring during a fade doesn't make the text pop.
			c.a = text.color.a;
			text.color = c;
		}

		if (text2 != null) {
			Color c = isEnabled == true ? enabledColor : disabledColor;
			c.a = text2.color.a;
			text2.color = c;
		}
	}

	public void OnPointerDown() {
		if (isEnabled == false) {
			return;
		}
		Sounds.instance.Play("UIClick", 1, false);
		CancelAnimation();
		// The unique id lets a later cancel stop only this tween.
		animateId = LeanTween.scale(gameObject, DOWN_SCALE, ANIMATION_SPEED).setEaseOutCubic().uniqueId;
	}

	public void OnPointerUp() {
		CancelAnimation();
		animateId = LeanTween.scale(gameObject, UP_SCALE, ANIMATION_SPEED).setEaseInCubic().setOnComplete(AnimationComplete).uniqueId;
	}

	void CancelAnimation() {
		if (animateId != -1) {
			LeanTween.cancel(animateId);
			animateId = -1;
		}
	}

	void AnimationComplete() {
		animateId = -1;
	}

	public void Hide(float delay = 0) {
		SetAlpha(1);
		LeanTween.value(1, 0, FADE_SPEED).setDelay(delay).setOnUpdate(SetAlpha);
	}

	void SetAlpha(float value) {

		Color c;

		if (text != null) {
			c = text.color;
			c.a = value;
			text.color = c;
		}

		if (background != null) {
			c = background.color;
			if (isColorOpaque) {
				c = buttonImageColor;
				print("Setting image color to opaque gray");
			} else {
				// The background reaches at most 0.45 alpha; an opaque background ignores the fade
				// and keeps buttonImageColor.
				c.a = value * IMAGE_TARGET_ALPHA;
			}
			background.color = c;
		}

		if (icon != null) {
			c = icon.color;
			c.a = value;
			icon.color = c;
		}
	}
}
