/*
 * Swaps the logo image to germanSprite when the current language is German; other languages keep
 * the assigned sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogoLocalizator : MonoBehaviour
{
    public Image image;
    public Sprite germanSprite;

    public void Init() {
        print("LogoLocalizator " + Language.currentLanguage);
        if (image != null && Language.currentLanguage == Language.GERMAN) {
            image.sprite = germanSprite;
        }
    }
}
