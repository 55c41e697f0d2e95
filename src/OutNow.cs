/*
 * Rotating promo banner: every SCROLL_INTERVAL seconds it puts the next promo game's picture in
 * image2, slides the container sideways with LeanTween, then snaps it back and copies that picture
 * into image1, so the visible image changes without a jump. Tapping the banner opens the
 * more-games window.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutNow : MonoBehaviour
{
    public Button promoButton;
    public GameObject container;
    public RawImage image1;
    public RawImage image2;
    public Text outNow1;
    public Text outNow2;
    public static OutNow instance;
    int currentIndex;

    private void Start()
    {
        instance = this;
        promoButton.onClick.AddListener(OpenMoreGames);
        outNow1.text = Language.GetText("ads").ToUpper();
        outNow2.text = Language.GetText("ads").ToUpper();
        if (Promo.imagesLoaded && !IsInvoking("ShowNext"))
        {
            StartSlideShow();
        }

        // The ads label is set again after 0.4 seconds, so localized text that becomes available
        // after Start is picked up.
        Invoke("SetAdsText", 0.4f);
    }

    void SetAdsText()
    {
        outNow1.text = Language.GetText("ads").ToUpper();
        outNow2.text = Language.GetText("ads").ToUpper();
    }

    public static float END_POSITION = 322f; 
    void ScrollFinished()
    {
        container.transform.localPosition = new Vector3(0, 0, 0);
        image1.texture = image2.texture;
    }

    /// <summary>
    /// SCROLL_SPEED is passed to LeanTween as the slide duration in seconds, not as a speed.
    /// </summary>
    public static float SCROLL_SPEED = 1f, SCROLL_INTERVAL = 5f;

    void ShowNext()
    {
        if (Main.instance.promo.games == null)
        {
            return;
        }

        // The index wraps: with three games it goes 1, 2, 0, 1, and StartSlideShow has already
        // shown index 0 first.
        currentIndex++;

        if (currentIndex >= Main.instance.promo.games.Count)
        {
            currentIndex = 0;
        }

        image2.texture = Main.instance.promo.games[currentIndex].sprite;
        LeanTween.moveLocalX(container, END_POSITION, SCROLL_SPEED).setEaseInOutCubic().setOnComplete(ScrollFinished);
    }

    void OpenMoreGames()
    {
        Main.instance.OpenWindow(WindowManager.WindowType.MORE, false);
    }

    public void StartSlideShow()
    {
        image1.texture = Main.instance.promo.games[0].sprite;
        InvokeRepeating("ShowNext", SCROLL_INTERVAL, SCROLL_INTERVAL);
    }
}
