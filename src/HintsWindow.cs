/*
 * Hint window that lets the player spend hint points to reveal a hint or skip a puzzle. When the
 * balance is too low, it slides up a lower panel that offers a rewarded video or a trip to the
 * shop. Init fills the localized labels and the costs from Config once. Open and HintRewarded both
 * rerun UpdateControls, so the buttons follow the current Hints state. OpenMoreHintsPopup and
 * HideMoreHintsPopup tween lowerHolder and set a target alpha that Update eases the disabler
 * overlay toward each frame. busy blocks a second hide until the tween's completion callback
 * clears it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HintsWindow : BaseWindow {

    /// <summary>
    /// Set in Init so other code can reach the window; it holds the most recently initialized
    /// instance.
    /// </summary>
    public static HintsWindow instance;
    public Text hintCountText, stuckText, wisdomText, getMoreHintsText, hintPointsText, skipPointsText, adPointsText, noAds, watchAdText;
    public Text showHintText, skipPuzzleText, endlessHintsText, header;
    public GameButton hintButton, skipButton, videoButton, buyButton;

    public GameObject upperHolder, lowerHolder, noAdsPopup;
    public Image disabler;

    /// <summary>
    /// blockerAlpha is the disabler's current alpha, and targetBlockerAlpha is the value Update
    /// eases it toward.
    /// </summary>
    float blockerAlpha;
    float targetBlockerAlpha;
    /// <summary>
    /// True while the lower panel slides back down; only RemoveDisabler clears it, when that tween
    /// completes.
    /// </summary>
    public bool busy;

    /// <summary>
    /// The hint button sits centred when the skip button is hidden, and shifts left to make room
    /// when skipping is allowed.
    /// </summary>
    Vector3 hintButtonSinglePos = new Vector3(0, -38, 0);
    Vector3 hintButtonDoublePos = new Vector3(-290, -38, 0);

	public override void Init () {
        base.Init();

        instance = this;

        header.text = Language.GetText("hints").ToUpper();
        stuckText.text = Language.GetText("stuck");
        wisdomText.text = Language.GetText("getHelp");
        getMoreHintsText.text = Language.GetText("getMoreHints").ToUpper();
        noAds.text = Language.GetText("noAvailableAds");
        watchAdText.text = Language.GetText("watchAd").ToUpper();
        showHintText.text = Language.GetText("showHint").ToUpper();
        skipPuzzleText.text = Language.GetText("skipPuzzle").ToUpper();
        endlessHintsText.text = Language.GetText("endlessHints").ToUpper();
        // Costs are shown as signed deltas, e.g. a hint cost of 10 reads "-10" and a video reward
        // of 5 reads "+5".
        hintPointsText.text = "-" + Config.hintPointsForShowHint;
        skipPointsText.text = "-" + Config.hintPointsForPuzzleSkip;
        adPointsText.text = "+" + Config.hintPointsPerRewardedVideo;

        disabler.gameObject.SetActive(false);
        noAdsPopup.SetActive(false);

        UpdateControls();
    }

    public void ShowNoAds() {
        noAdsPopup.SetActive(true);
    }

    public void HideNoAds() {
        noAdsPopup.SetActive(false);
    }

    public override void Open() {
        base.Open();
        UpdateControls();

        disabler.gameObject.SetActive(false);
        // Puts the lower panel back at its resting position in case the window was left with the
        // popup raised.
        lowerHolder.transform.localPosition = new Vector3();
        busy = false;
    }

    public void UpdateControls() {
        // Balances of 5000 or more are displayed as ∞, e.g. 4999 shows "4999" and 5000 shows "∞".
        string hints = Hints.hintsPoints < 5000 ? Hints.hintsPoints.ToString() : "∞";
        string currentHintsTitle = Language.GetText("hintsLeft");
        hintCountText.text = (currentHintsTitle + " " + hints).ToUpper();

        // With such a balance, buying and watching videos are disabled and the lower panel is
        // hidden entirely; the video button also needs an ad to be ready.
        bool isPremium = Hints.hintsPoints >= 5000;
        hintButton.Enable(CanShowHint());
        buyButton.Enable(!isPremium);
        videoButton.Enable(!isPremium && Ads.AdAvailable());

        skipButton.gameObject.SetActive(Hints.canSkipPuzzle);
        skipButton.Enable(Hints.canSkipPuzzle);
        hintButton.GetComponent<RectTransform>().localPosition = Hints.canSkipPuzzle ? hintButtonDoublePos : hintButtonSinglePos;

        lowerHolder.SetActive(Hints.hintsPoints < 5000);
    }

    /// <summary>
    /// Enabled while any hint or skippable puzzle remains, whether or not the player can afford it;
    /// ShowHint checks the cost.
    /// </summary>
    bool CanShowHint() {
        return Hints.availableHints.Count > 0 || Hints.skippablePuzzles.Count > 0;
    }

    public void ShowHint() {
        // With too few points, the lower panel opens instead of points being spent.
        if (Hints.hintsPoints >= Config.hintPointsForShowHint) {
            Hints.ShowHint();
            GoBack();
        }
        else {
            OpenMoreHintsPopup();
        }
    }

    private void Update() {
        // Each frame closes one eighth of the remaining gap, e.g. the first frame from 0 toward
        // 0.7 gives 0.0875. Within 0.02 it snaps to the target so the easing ends.
        blockerAlpha += (targetBlockerAlpha - blockerAlpha) / 8.0f;
        blockerAlpha = System.Math.Abs(targetBlockerAlpha - blockerAlpha) < 0.02f ? targetBlockerAlpha : blockerAlpha;
        Utils.SetGameObjectAlpha(disabler.gameObject, blockerAlpha);
    }

    void OpenMoreHintsPopup() {
        disabler.gameObject.SetActive(true);
        targetBlockerAlpha = 0.7f;
        // Starts from fully transparent so that Update fades the overlay in from 0 to 0.7.
        blockerAlpha = 0f;
        Utils.SetGameObjectAlpha(disabler.gameObject, blockerAlpha);
        // 185 is the raised local Y; HideMoreHintsPopup returns the panel to 0.
        LeanTween.moveLocalY(lowerHolder, 185f, 0.4f).setEase(LeanTweenType.easeOutCubic);
    }

    public void HideMoreHintsPopup() {
        if (busy) return;

        // The disabler is deactivated only after the slide finishes, so the fade to 0 plays out
        // while the panel moves.
        LeanTween.moveLocalY(lowerHolder, 0, 0.4f).setOnComplete(RemoveDisabler).setEase(LeanTweenType.easeOutCubic);
        targetBlockerAlpha = 0.0f;
        busy = true;
    }

    private void RemoveDisabler() {
        disabler.gameObject.SetActive(false);
        busy = false;
    }

    public void SkipPuzzle() {
        print("SkipPuzzle");
        if (Hints.hintsPoints >= Config.hintPointsForPuzzleSkip) {
            print("SkipPuzzle 2");
            Hints.SkipPuzzle();
            GoBack();
        }
        else {
            OpenMoreHintsPopup();
        }
    }

    public void WatchVideo() {
        // Clicks are ignored while the underlying Button component is disabled.
        if (!videoButton.GetComponent<Button>().enabled) return;

        if (Ads.AdAvailable()) {
            Ads.ShowRewardedVideoAd();
        }
        else {
            ShowNoAds();
        }

        // The panel is lowered whether or not an ad was shown; the no-ads popup opens on its own.
        HideMoreHintsPopup();       
    }

    /// <summary>
    /// Refreshes the counts and button states after a reward has changed the point balance.
    /// </summary>
    public void HintRewarded() {
        UpdateControls();
    }

    public void BuyHints() {
        Main.instance.OpenWindow(WindowManager.WindowType.SHOP);
        HideMoreHintsPopup();
    }
}
