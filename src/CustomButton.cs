/*
 * On Start, fills the button's child label with localised text and applies the enabled state,
 * which toggles the Button component and greys out its image.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CustomButton : MonoBehaviour {
	public int font = 1;
	public string textId;
	public bool allCaps = true;
	public bool isEnabled = true;
	public bool allLowerCase;
	public bool reduceNonDefault;

	public bool active = true;

	public Button button;
	Image image;
	Text textBox;

	Color textStartColor;

	public static Color disabledColor = new Color(0.4f, 0.4f, 0.4f, 0.6f);

	void Start () {
		button = gameObject.GetComponent<Button>();
		image = gameObject.GetComponent<Image>();

		// When the button is inactive or has an empty id, both the label and the initial Enable
		// call are skipped, so isEnabled is not applied.
		if (active == false || textId == string.Empty) {
			return;
		}
		textBox = gameObject.GetComponentInChildren<Text>();

		if (textId == null || textBox == null) {
			return;
		}

		string s = Language.GetText(textId);
		textStartColor = textBox.color;
		if (allCaps) {
			s = s.ToUpper();
		}
		// This runs after allCaps, so when both flags are set the text ends up lower case.
		if (allLowerCase) {
			s = s.ToLower();
		}
		textBox.text = s;

		Enable(isEnabled);
	}


	/// <summary>
	/// Changes only the Button component and the image tint; the label colour is left as it is.
	/// </summary>
	internal void Enable(bool flag) {
		isEnabled = flag;

		// HAS BUTTON
		if (button != null) {
			button.enabled = flag;
		}

		// HAS IMAGES
		if (image != null) {
			image.color = flag == true ? Color.white : disabledColor;
		}
    }
}
