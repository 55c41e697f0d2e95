/*
 * Modal window controller: it keeps one window open at a time over a fading background, records
 * where the game was before a window opened, and returns there on GoBack. Opening while another
 * window is up closes the current one first and opens the target once WindowClosed is called. The
 * busy flag blocks ShowWindow, GoBack and non-instant closes during each open or close animation
 * until WindowOpened or WindowClosed clears it. Gestures are switched off while a window is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowManager : MonoBehaviour
{
    public enum WindowType { OPTIONS, SHOP, MORE, HELP, NONE, CREDITS, HINTS, GLIMPSES, PROMOPOPUP, RATEUS, EXIT }

    public static WindowManager instance;

    /// <summary>
    /// Location before any window opened; switching between windows does not overwrite it, so
    /// GoBack returns to the original place.
    /// </summary>
    Main.Location oldLocation;
    public WindowType oldWindowType;
    public WindowType currentWindowType;
    /// <summary>
    /// Window to open after the current one closes; NONE means the manager itself closes.
    /// </summary>
    public WindowType targetWindowType;

    public BaseWindow currentWindow;
    public Image background;

    public OptionsWindow options;
    public Shop shopWindow;
    public MoreGamesWindow moreGames;
    public HelpWindow helpWindow;
    public Credits creditsWindow;
    public HintsWindow hintsWindow;
    public GlimpsesWindow glimpseWindow;
    public PromoPopup promoPopupWindow;
    public RateUsWindow rateUsWindow;
    public ExitWindow exitWindow;

    public bool isOpen;
    public bool busy;

    /// <summary>
    /// Set by every ShowWindow call, so windows that open others pass it along to keep it.
    /// </summary>
    public bool fromGame;

    public void Init()
    {
        instance = this;
        currentWindowType = WindowType.NONE;
        oldWindowType = WindowType.NONE;

        options.Init();
        shopWindow.Init();
        moreGames.Init();
        helpWindow.Init();
        creditsWindow.Init();
        glimpseWindow.Init();
        hintsWindow.Init();
        promoPopupWindow.Init();
        rateUsWindow.Init();
        exitWindow.Init();
    }

    public void GoBack()
    {
        if (busy)
        {
            return;
        }

        targetWindowType = WindowType.NONE;
        oldWindowType = WindowType.NONE;
        HideBackground();
        Main.instance.location = oldLocation;

        if (oldLocation == Main.Location.GAME)
        {
            if (Level.instance != null)
            {
                Level.instance.Activate(true); 
            }
        }

        CloseWindow();
    }

    BaseWindow GetWindow(WindowType type)
    {
        if (type == WindowType.OPTIONS)
        {
            return options;
        }

        if (type == WindowType.MORE)
        {
            return moreGames;
        }

        if (type == WindowType.SHOP)
        {
            return shopWindow;
        }

        if (type == WindowType.HELP)
        {
            return helpWindow;
        }

        if (type == WindowType.CREDITS)
        {
            return creditsWindow;
        }

        if (type == WindowType.GLIMPSES)
        {
            return glimpseWindow;
        }

        if (type == WindowType.HINTS)
        {
            return hintsWindow;
        }

        if (type == WindowType.PROMOPOPUP)
        {
            return promoPopupWindow;
        }

        if (type == WindowType.RATEUS)
        {
            return rateUsWindow;
        }

        if (type == WindowType.EXIT)
        {
            return exitWindow;
        }
                
        // NONE and any unlisted type map to null, so OpenWindow shows nothing for them.
        return null;
    }

    internal void ToMainMenu()
    {
        if (Main.instance.location != Main.Location.NONE)
        {
            Main.instance.GotoStartscreen();
        }

        targetWindowType = WindowType.NONE;
        CloseWindow();
    }

    internal void SelectLevel()
    {
        Main.instance.GotoLevelSelect(fromGame);
        targetWindowType = WindowType.NONE;
        CloseWindow();
    }

    public void ShowWindow(WindowType type, bool inGame = false)
    {
        if (busy)
        {
            return;
        }

        fromGame = inGame;

        if (!isOpen)
        {
            oldWindowType = WindowType.NONE;
            currentWindowType = type;
            SetBackgroundAlpha(0);
            ShowBackground();
            OpenWindow();
        }
        else
        {
            // Example: with OPTIONS open, ShowWindow(SHOP) records OPTIONS as old, targets SHOP
            // and starts closing OPTIONS; WindowClosed later sets currentWindowType to SHOP and
            // opens it.
            oldWindowType = currentWindowType;
            targetWindowType = type;

            CloseWindow();
        }

        if (Main.instance.location != Main.Location.WINDOW)
        {
            oldLocation = Main.instance.location;
        }

        Main.instance.location = Main.Location.WINDOW;

        isOpen = true;
        // busy stays set until the opened window reports back through WindowOpened, or through
        // WindowClosed on a switch.
        busy = true;

        gameObject.SetActive(true);
    }

    public void CloseWindow(bool instant = false)
    {
        // Gestures are turned back on at every call, even when the close then returns early.
        Gestures.Enable(true);

        // The instant path skips the busy check and the close animation and calls WindowClosed
        // directly.
        if (instant)
        {
            SetBackgroundAlpha(0);
            targetWindowType = WindowType.NONE;
            WindowClosed();
            return;
        }

        if (busy || currentWindow == null)
        {
            return;
        }

        busy = true;

        currentWindow.Close();
    }

    public void WindowClosed()
    {
        busy = false;

        if (currentWindow != null)
        {
            currentWindow.gameObject.SetActive(false);
        }

        if (targetWindowType == WindowType.NONE)
        {
            isOpen = false;
            gameObject.SetActive(false);
        }
        else
        {
            currentWindowType = targetWindowType;
            OpenWindow();
        }
    }

    public void WindowOpened()
    {
        busy = false;
    }

    void OpenWindow()
    {
        currentWindow = GetWindow(currentWindowType);

        if (currentWindow != null)
        {
            currentWindow.Open();
            // Gestures are switched off only when a real window was found and opened.
            Gestures.Enable(false);
        }
    }

    void ShowBackground()
    {
        // Fades the dim background from 0 to 0.3 alpha over 0.2 seconds; iTween calls
        // SetBackgroundAlpha by name on each update, so that method name must not change.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0,
            "to", 0.3f,
            "time", 0.2f,
            "easetype", iTween.EaseType.easeInCubic,
            "onupdate", "SetBackgroundAlpha",
            "onupdatetarget", gameObject
            ));
    }

    void HideBackground()
    {
        oldWindowType = WindowType.NONE;
        // Fades out faster, from 0.3 to 0 over 0.1 seconds.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0.3f,
            "to", 0,
            "time", 0.1f,
            "easetype", iTween.EaseType.easeOutCubic,
            "onupdate", "SetBackgroundAlpha",
            "onupdatetarget", gameObject
        ));
    }

    public void SetBackgroundAlpha(float alpha)
    {
        Color c = background.color;
        c.a = alpha;
        background.color = c;
    }
}
