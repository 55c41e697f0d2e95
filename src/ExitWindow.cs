/*
 * After the base window setup, makes the yes button quit the app and fills the header, button
 * labels and prompt with upper-cased localised text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ExitWindow : BaseWindow {
	public Button yesButton;
	public Text yesText;
	public Text noText;
	public Text promptText;
	public Text exit;

	public override void Init() {
		base.Init();

		yesButton.onClick.AddListener(() => {
			Main.instance.ExitApp();
		});

		exit.text = Language.GetText("exitHeader").ToUpper();
		yesText.text = Language.GetText("yesButton").ToUpper();
		noText.text = Language.GetText("noButton").ToUpper();
		promptText.text = Language.GetText("exitGame").ToUpper();
	}
}
