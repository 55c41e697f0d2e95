/*
 * Fills a help screen's texts from localised strings once in Init, then switches between three
 * pages by closing and reopening an animated inner panel. OpenWindow marks the window busy, asks
 * the inner panel to close and records the wanted page. The panel then calls InnerWindowClosed,
 * which shows only that page, sets the header and rewires both buttons to the other two pages
 * before reopening the panel. InnerWindowOpened clears busy, so clicks made during the animation
 * are ignored.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HelpWindow : BaseWindow {
    // Window type to help window
    public HelpWindowType currentWindow;

    // References to buttons and text that needs to be switched.
    public Button button1;
    public Text button1Text;
    public Text button2Text;
    public Button button2;

    // References to the content of the different windows
    public GameObject controlsContent;
    public GameObject storyContent;
    public GameObject howToPlayContent;

    // Reference to the inner window close/open system
    public InnerWindow innerWindow;

    private string controlsHeader;
    private string storyHeader;
    private string howToPlayHeader;

    // Reference to the various texts
    public Text header;

    public Text storyText1;
    public Text storyText2;
    public Text storyText3;

    public Text slideText;
    public Text zoomText;
    public Text touchText;
    public Text glimpseText;
    public Text collectText;
    public Text tapText;

    /// <summary>
    /// True from a switch request until InnerWindowOpened; while it is set, OpenWindow ignores
    /// every request.
    /// </summary>
    private bool busy;

    public enum HelpWindowType
    {
        STORY,
        HOWTOPLAY,
        CONTROLS
    }

    public override void Init()
    {
        base.Init();
        innerWindow.Init();

        // These bindings match the controls page layout; InnerWindowClosed replaces them on every
        // switch.
        button1.onClick.AddListener(() => OpenWindow(HelpWindowType.HOWTOPLAY));
        button2.onClick.AddListener(() => OpenWindow(HelpWindowType.STORY));

        // Headers are upper-cased once here and reused for both the page title and the button
        // labels.
        controlsHeader = Language.GetText("controlsHeader").ToUpper();
        storyHeader = Language.GetText("storyHeader").ToUpper();
        howToPlayHeader = Language.GetText("howToPlayHeader").ToUpper();

        // Two line breaks leave a blank line between the four intro paragraphs, and one more pair
        // follows the last.
        string newline = "\n\n";
        string text = Language.GetText("intro0") + newline +
            Language.GetText("intro1") + newline +
            Language.GetText("intro2") + newline +
            Language.GetText("intro3") + newline;

        storyText1.text = text;

        slideText.text = Language.GetText("slideText");
        zoomText.text = Language.GetText("zoomText");
        touchText.text = Language.GetText("touchText");
        glimpseText.text = string.Empty;
        collectText.text = Language.GetText("collectText");
        tapText.text = Language.GetText("tapText");
    }

    private void OpenWindow(HelpWindowType window)
    {
        // Asking for the page already shown does nothing, as does any request made while an
        // animation is running.
        if (busy || currentWindow == window)
            return;

        busy = true;
        innerWindow.Close();

        currentWindow = window;
    }

    public override void Open()
    {
        base.Open();
        // Each opening goes to the controls page, unless that is already the current page, in
        // which case no close and reopen happens.
        OpenWindow(HelpWindowType.CONTROLS);
    }

    ///<summary> Called by the inner window when it's done animating </summary>
    public void InnerWindowOpened()
    {
        busy = false;
    }

    ///<summary> Called by the inner window when it's closed </summary>
    public void InnerWindowClosed()
    {
        controlsContent.SetActive(false);
        storyContent.SetActive(false);
        howToPlayContent.SetActive(false);

        // Clearing the listeners first keeps each button bound to a single target, so a click
        // never also fires the previous page's handler.
        button1.onClick.RemoveAllListeners();
        button2.onClick.RemoveAllListeners();

        // Each page's buttons lead to the other two pages; for example, on STORY button1 opens how
        // to play and button2 opens controls.
        switch (currentWindow)
        {
            case HelpWindowType.CONTROLS:
                controlsContent.SetActive(true);

                header.text = controlsHeader;

                button1.onClick.AddListener(() => OpenWindow(HelpWindowType.HOWTOPLAY));
                button2.onClick.AddListener(() => OpenWindow(HelpWindowType.STORY));

                button1Text.text = howToPlayHeader;
                button2Text.text = storyHeader;

                break;

            case HelpWindowType.STORY:
                storyContent.SetActive(true);

                header.text = storyHeader;

                button1.onClick.AddListener(() => OpenWindow(HelpWindowType.HOWTOPLAY));
                button2.onClick.AddListener(() => OpenWindow(HelpWindowType.CONTROLS));

                button1Text.text = howToPlayHeader;
                button2Text.text = controlsHeader;

                break;

            case HelpWindowType.HOWTOPLAY:
                howToPlayContent.SetActive(true);

                header.text = howToPlayHeader;

                button1.onClick.AddListener(() => OpenWindow(HelpWindowType.STORY));
                button2.onClick.AddListener(() => OpenWindow(HelpWindowType.CONTROLS));

                button1Text.text = storyHeader;
                button2Text.text = controlsHeader;

                break;
        }

        innerWindow.Open();
    }
}
