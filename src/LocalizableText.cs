/*
 * On Start, replaces the sibling Text's content with the localized string for id, upper-cased if
 * allCaps; nothing happens without a Text or an id.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizableText : MonoBehaviour {
    public string id;
    public bool allCaps;

	// Use this for initialization
	void Start () {
        Text t = gameObject.GetComponent<Text>();
        if (t != null && !string.IsNullOrEmpty(id)) {
            string text = Language.GetText(id);
            if (allCaps) text = text.ToUpper();
            t.text = text;
        }
	}
}
