/*
 * Rate prompt window whose single button calls Main.instance.RateUs; Init sets the header, button
 * and prompt labels to uppercased localized text.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUsWindow : BaseWindow
{
    public Button rateButton;

    public Text rateText;

    public Text promptText;
    public Text header;

    public override void Init()
    {
        base.Init();

        rateButton.onClick.AddListener(() => { Main.instance.RateUs(); });

        header.text = Language.GetText("rateHeader").ToUpper();
        rateText.text = Language.GetText("rateButton").ToUpper();
        promptText.text = Language.GetText("rateUsText").ToUpper();
    }
}
