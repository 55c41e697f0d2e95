/*
 * After the base window setup, fills the header with localised, upper-cased text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Credits : BaseWindow {
	public Text header;

	public override void Init() {
		base.Init();

		header.text = Language.GetText("creditsHeader").ToUpper();
	}
}
