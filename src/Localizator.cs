/*
 * Fills a UI Text with the localized string for textId on Start or whenever SetText runs,
 * optionally upper- or lower-cased, then swaps in the language's font.
 */
using UnityEngine;
using UnityEngine.UI;

public class Localizator : MonoBehaviour
{
    public Text text;
    public string textId;

    public bool toUpperCase;
    public bool toLowerCase;


    // Start is called before the first frame update
    void Start()
    {
        SetText();
    }

    public void SetText() {
        if (text == null) {
            // Falls back to the first Text on this object or its children.
            text = GetComponentInChildren<Text>();
        }

        if (!string.IsNullOrEmpty(textId) && text != null) {
            text.text = Language.GetText(textId);
            if (toUpperCase) {
                text.text = text.text.ToUpper();
            } else if (toLowerCase) {
                text.text = text.text.ToLower();
            }
        }

        if (text != null) {
            Language.SetFont(text);
        }
    }

}
