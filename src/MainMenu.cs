/*
 * Main menu that scales itself by the UI scale and shifts by the screen margins. It wires its
 * buttons to open the level select, options, shop or credits windows, and it reappears when an
 * OpenMainMenu system event fires. Init subscribes to events and ends with the menu hidden. Show
 * staggers the button effects, slides the out-now box up and pops in the VIP banner, which stays
 * hidden once Model.haveAllIn is set. The button handlers ignore clicks while busy.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour {

    public Button playButton, settingsButton, shopButton, promoButton, creditsButton;
    public GameObject logo, promo, outNowBox, vipBanner, creditsButtonParent, vipParent;
    public Text playButtonText, settingsButtonText, shopButtonText;
    public float speed = 0.4f;

    Vector3 outNowStart;
    public float creditsStart;
    
    bool busy;
    public bool shown;

    public LogoLocalizator logoLocalizator;
    public BoxEffect logoEffect;
    public GameButton playButtonEffect, settingsButtonEffect, shopButtonEffect, creditsButtonEffect;

    public void Init() {
        
        float scale = ScaleManager.uiScale;
        Vector3 scaleV = new Vector3(scale, scale, scale);

        transform.localScale = scaleV;
        creditsButtonParent.transform.localScale = scaleV;
        vipParent.transform.localScale = scaleV;

        playButton.onClick.AddListener(() => { Play(); } );
        settingsButton.onClick.AddListener(() => { OpenSettings(); });
        shopButton.onClick.AddListener(() => { OpenShop(); });
        promoButton.onClick.AddListener(() => { BuyPromo(); });
        creditsButton.onClick.AddListener(() => { OpenCredits(); });

        logoEffect.Init();
        logoLocalizator.Init();

        // The resting position is saved before any slide so that Show can tween back to it.
        outNowStart = outNowBox.transform.localPosition;

        playButtonText.text = Language.GetText("playButton").ToUpper();
        settingsButtonText.text = Language.GetText("settingsButton").ToUpper();
        shopButtonText.text = Language.GetText("shopButton").ToUpper();

        // The menu moves by the left margin, and the credits button and VIP banner by the right
        // margin, keeping them clear of the screen edges.
        gameObject.transform.Translate(new Vector3(ScaleManager.leftMargin, 0));
        creditsButton.transform.Translate(new Vector3(ScaleManager.rightMargin, 0));
        vipBanner.transform.Translate(new Vector3(ScaleManager.rightMargin, 0));

        // Subscribed once in Init; Show runs on every OpenMainMenu event but returns early if the
        // menu is already shown.
        EventManager.OnSystemEvent += HandleSystemEvent;
        Hide(true);
    }

    void HandleSystemEvent(EventManager.SystemEventType type, object data) {
        if (type == EventManager.SystemEventType.OpenMainMenu) {
            Show();
        }
    }

    /// <summary>
    /// The promo button opens the shop window.
    /// </summary>
    void BuyPromo() {
        if (busy) return;
        Main.instance.OpenWindow(WindowManager.WindowType.SHOP);
    }

    void OpenCredits() {
        if (busy) return;
        Main.instance.OpenWindow(WindowManager.WindowType.CREDITS);
    }

    void OpenShop() {
        if (busy) return;
        Main.instance.OpenWindow(WindowManager.WindowType.SHOP);
    }

    void OpenSettings() {
        if (busy) return;
        Main.instance.OpenWindow(WindowManager.WindowType.OPTIONS);
    }

    void Play() {
        if (busy) return;
        Main.instance.GotoLevelSelect(false, true);
    }

    /// <summary>
    /// Deactivates the menu, credits button and VIP banner at once and clears shown, so the next
    /// Show plays again.
    /// </summary>
    public void Hide(bool instant = false) {
        gameObject.SetActive(false);
        creditsButtonEffect.gameObject.SetActive(false);
        vipBanner.gameObject.SetActive(false);
        shown = false;
    }

    public void Show(float delay = 0.0f) {
        if (shown) return;
        shown = true;

        gameObject.SetActive(true);
        creditsButtonEffect.gameObject.SetActive(true);
        vipBanner.gameObject.SetActive(!Model.haveAllIn);

        logoEffect.Show(0f, 1f);
        // Buttons appear 0.2 s apart after delay, e.g. with delay 0 at 0.5, 0.7, 0.9 and 1.1 s;
        // the logo ignores delay.
        playButtonEffect.Show(delay + 0.5f);
        settingsButtonEffect.Show(delay + 0.7f);
        shopButtonEffect.Show(delay + 0.9f);
        creditsButtonEffect.Show(delay + 1.1f);

        // The out-now box starts 600 below its resting position on Ipad or AndroidTablet
        // and 500 below otherwise, then slides up over 0.6 s.
        float startY = ScaleManager.screenRatio == ScaleManager.RatioType.Ipad || ScaleManager.screenRatio == ScaleManager.RatioType.AndroidTablet ? 600 : 500;
        outNowBox.transform.localPosition = new Vector3(outNowBox.transform.localPosition.x, outNowStart.y - startY);
        LeanTween.moveLocal(outNowBox, outNowStart, 0.6f).setEaseOutCirc().setDelay(delay + 0.5f);

        // The banner pops in from zero scale 2 s after delay.
        vipBanner.transform.localScale = Vector3.zero;
        LeanTween.scale(vipBanner, Vector3.one, 0.4f).setEaseOutBack().setDelay(delay + 2f);
    }
}
