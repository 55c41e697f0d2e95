/*
 * Exit confirmation popup: Init makes yes quit the app and no hide the popup. Show slides the box
 * down from above while the dimmed background fades in, and busy stays true until that fade
 * finishes. Hide is instant, with no animation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ExitPopup : MonoBehaviour {

	public Image background;

	public Button yesButton;
	public Button noButton;

	public GameObject box;

	public Text textBox;

	public bool shown;
	public bool busy;

	/// <summary>
	/// Id of the background fade tween, kept so that a later Show can cancel it.
	/// </summary>
	int valueId;

    public void Init() {
		yesButton.onClick.AddListener(() => {
			Exit();
		});

		noButton.onClick.AddListener(() => {
			Hide();
		});

		textBox.text = Language.GetText("exitGame");
	}

	public void Exit() {
		Main.instance.ExitApp();
	}

	public void Show() {
		// Repeated calls are ignored while the popup is shown.
		if (shown) {
			return;
		}
		shown = true;
		busy = true;

		gameObject.SetActive(true);

		SetBackgroundAlpha(0);
		box.transform.localPosition = new Vector3(0,760,0);		// start position

		LeanTween.cancel(box.gameObject);
		LeanTween.cancel(valueId);

		LeanTween.moveLocalY(box.gameObject, 17, 0.6f).setEase(LeanTweenType.easeOutBack);
		// Background alpha goes from 0 to 0.8 over 0.4 s, while the box lands at y 17 after 0.6 s
		// with an overshoot.
		valueId = LeanTween.value(0,0.8f, 0.4f).setEase(LeanTweenType.easeInCubic).setOnUpdate(SetBackgroundAlpha).setOnComplete(ShowComplete).id;
	}

	public void ShowComplete() {
		busy = false;
	}

	public void Hide() {
		SetBackgroundAlpha(0);
		gameObject.SetActive(false);
		shown = false;
		busy = false;
	}

	public void SetBackgroundAlpha(float alpha) {
		Color c = background.color;
		c.a = alpha;
		background.color = c;
	}
}
