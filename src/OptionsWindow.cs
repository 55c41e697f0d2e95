/*
 * Settings menu window: Init hooks each button to a handler and fills every label with uppercased
 * localized text, then shows the current sound and music state. Navigation buttons hand off to the
 * inherited manager, passing WindowManager's fromGame flag again so a window opened from here
 * keeps the same in-game context. The two audio buttons flip a mute flag in Sounds and then redraw
 * both labels from those flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsWindow : BaseWindow
{
    public Button moreGamesButton;
    public Button selectLevelButton;
    public Button mainMenuButton; 
    public Button shopButton;
    public Button howToPlayButton;
    public Button rateButton;

    public Button soundButton;
    public Button musicButton;

    public Text soundText;
    public Text musicText;
    public Text moreGamesText;
    public Text selectLevelText;
    public Text mainMenuText;
    public Text shopText;
    public Text howToPlayText;
    public Text rateText;

    public Text header;

    public override void Init()
    {
        base.Init();

        // Listeners are added on every call, so a second Init would make each tap run its handler
        // twice.
        moreGamesButton.onClick.AddListener(() => { OpenMoreGames(); });
        selectLevelButton.onClick.AddListener(() => { SelectLevel(); });
        mainMenuButton.onClick.AddListener(() => { ToMainMenu(); });

        soundButton.onClick.AddListener(() => { ToggleSound(); });
        musicButton.onClick.AddListener(() => { ToggleMusic(); });

        howToPlayButton.onClick.AddListener(() => { HowToPlay(); });
        shopButton.onClick.AddListener(() => { Shop(); });
        rateButton.onClick.AddListener(() => { Main.instance.RateUs(); });

        header.text = Language.GetText("settingsButton").ToUpper();
        mainMenuText.text = Language.GetText("mainMenuButton").ToUpper();
        selectLevelText.text = Language.GetText("selectLevelButton").ToUpper();
        howToPlayText.text = Language.GetText("howToPlayHeader").ToUpper();
        shopText.text = Language.GetText("shopButton").ToUpper();
        moreGamesText.text = Language.GetText("moreGamesButton").ToUpper();
        rateText.text = Language.GetText("rateNow").ToUpper();

        UpdateSoundButtons(); 
    }

    void Shop()
    {
        // Passing fromGame through keeps the flag this window was opened with, because ShowWindow
        // overwrites WindowManager.fromGame with this argument.
        manager.ShowWindow(WindowManager.WindowType.SHOP, WindowManager.instance.fromGame);
    }

    void HowToPlay()
    {
        manager.ShowWindow(WindowManager.WindowType.HELP, WindowManager.instance.fromGame);
    }

    void ToggleMusic()
    {
        Sounds.ToggleMusicMute();
        UpdateSoundButtons();
    }

    void ToggleSound()
    {
        Sounds.ToggleSfxMute();
        UpdateSoundButtons();
    }

    void UpdateSoundButtons()
    {
        // Both labels are rebuilt together, so either toggle leaves both texts matching the Sounds
        // flags; for example, with muteSfx true and muteMusic false the labels show the soundOff
        // and musicOn entries.
        var txt = Sounds.muteSfx ? "soundOff" : "soundOn";
        soundText.text = Language.GetText(txt).ToUpper();
        txt = Sounds.muteMusic ? "musicOff" : "musicOn";
        musicText.text = Language.GetText(txt).ToUpper();
    }

    private void ToMainMenu()
    {
        manager.ToMainMenu();
    }

    private void SelectLevel()
    {
        manager.SelectLevel();
    }

    private void OpenMoreGames()
    {
        manager.ShowWindow(WindowManager.WindowType.MORE, WindowManager.instance.fromGame);
    }
}
