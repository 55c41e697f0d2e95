/*
 * Full-screen intro or outro card that fades in a story text, or the animated logo when the text
 * is empty, and advances on a tap or after a timeout. state tracks the stage: -1 before showing, 0
 * while the text fades in, 1 once the text or logo is fully shown, and 2 after completing. Taps
 * act only in state 1. Completing the intro fades the music if the logo was up and starts the
 * intro flash. Closing the outro fades the text and button, hides the level outro and deactivates
 * the screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntroScreen : MonoBehaviour, IEffectParent {
    public Text textBox;
    public Button button;
    public BoxEffect logo;
    public LogoLocalizator logoLocalizator;

    public bool isOutro;

    int state = -1;
    string story = string.Empty;

    internal void Init() {
        button.onClick.AddListener(() => { ButtonClick(); } );
        logo.Init();
        logoLocalizator.Init();
        logo.parent = this;
        logo.gameObject.SetActive(false);
        textBox.gameObject.SetActive(false);
        button.gameObject.SetActive(false);
    }

    void ButtonClick() {
        if (isOutro && state == 1) {
            print("ButtonClick");
            CloseOutro();
        } else if (state == 1 && !isOutro) {
            CompleteStep();
        }
    }

    void CompleteStep() {
        state = 2;
        if (logo.gameObject.activeSelf) Sounds.instance.StopMusicFade(3f);
        LeanTween.cancel(textBox.rectTransform);
        // Stops the scheduled timeout call so that a tap followed by the timer does not complete
        // twice.
        CancelInvoke("CompleteStep");
        Flash.instance.StartFlash(Flash.FlashType.Intro, 1f);
    }

    void CloseOutro() {
        CancelInvoke("CloseOutro");
        state = 2;

        RectTransform buttonT = button.GetComponent<RectTransform>();
        LeanTween.alphaText(textBox.rectTransform, 0f, 1f);
        // The level outro is hidden when the button fade starts, 0.3 s in; the screen is
        // deactivated at 1.5 s, after both 1 s fades have ended.
        LeanTween.alpha(buttonT, 0f, 1f).setDelay(0.3f).setOnStart(OnOutroCloseStarted);
        Invoke("DisableScreen", 1.5f);
    }

    void OnOutroCloseStarted() {
        LevelUI.instance.HideOutro();
    }

    void DisableScreen() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows text and triggers button press after duration ends
    /// </summary>
    public void ShowText(string text, bool outro = false, float duration = 10f) {
        state = -1;
        isOutro = outro;

        button.image.color = Color.black;

        button.gameObject.SetActive(true);
        textBox.color = new Color(1, 1, 1, 0);
        textBox.gameObject.SetActive(true);

        // Empty text means the logo is shown instead, and its timeout is fixed at 5 s.
        if (text == string.Empty) {
            textBox.gameObject.SetActive(false);
            logo.gameObject.SetActive(true);
            logo.Show(1f, 2f);

            duration = 5f;
            Invoke("PlayLogoSound", 1.7f);
            LeanTween.scale(logo.gameObject, new Vector3(1.7f, 1.7f, 1.7f), 10f).setEaseOutCubic();
        } else {
            logo.gameObject.SetActive(false);
            PlayText(text);
        }

        // The intro waits duration plus 5 s, e.g. 10 s for the logo or 15 s by default; the outro
        // closes after duration alone.
        if (!isOutro) {
            Invoke("CompleteStep", duration + 5f);
        } else {
            Invoke("CloseOutro", duration);
        }

        // Taps are ignored for the first 2.4 s.
        button.enabled = false;
        Invoke("ReenableButton", 2.4f);
    }

    void PlayLogoSound() {
        Sounds.instance.Play("teleportWoosh", 0.2f);
    }

    void ReenableButton() {
        button.enabled = true;
    }

    /// <summary>
    /// The logo has reached its shown state, so taps may now advance.
    /// </summary>
    public void EffectShown() {
        state = 1;
    }

    public void EffectHidden() {
    }

    void PlayText(string text) {
        textBox.text = text;
        story = text;
        state = 0;

        // Outro text fades in after a 0.5 s delay; state becomes 1 in TextShown at the end of the
        // fade.
        float delay = isOutro ? 0.5f : 0f;
        LeanTween.alphaText(textBox.rectTransform, 1f, 1f).setDelay(delay).setOnComplete(TextShown);
    }

    void TextShown() {
        state = 1;
    }
}
