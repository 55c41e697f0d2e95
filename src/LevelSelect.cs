/*
 * Drives the level-select screen: stepping through levels, showing chapter and level names, the
 * description, memory counts and a marker over the level, and starting a level, opening the shop
 * or leaving. Init runs first; it scales and shifts the UI by the screen margins, reads the
 * current level from Model and subscribes to system events. Stepping into another chapter sets
 * busy while ChapterManager loads it, and the ChapterSwitched event later refreshes the view and
 * unlocks input. Show and Hide animate the panel with timed Invokes, and Show can auto-advance
 * past a newly completed level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class LevelSelect : MonoBehaviour
{
    public static LevelSelect instance;

    public static bool fromGame;

    public enum ScreenMode
    {
        MENU,
        LEVELS
    }

    public ScreenMode mode = ScreenMode.MENU;
    public Text chapterNameText;
    public Text levelNameText;
    public Text levelDescriptionText;
    public Text playButtonText;
    public Button playButton;
    public Button previousLevelButton;
    public Button nextLevelButton;
    public Button backButton;
    public GameButton playButtonEffect;
    public GameButton nextButtonEffect;
    public GameButton previousButtonEffect;
    public GameButton closeButtonEffect;
    public MemoryCount memoryCount;
    public GameObject line;
    public GameObject buttons;
    public GameObject levelBox;

    /// <summary>
    /// Holds 0 for playable, 1 for locked and 2 when a level pack must be bought.
    /// </summary>
    int levelState;
    int currentLevel = 1;
    internal int currentChapter = 1;
    int maxLevels = 13;
    /// <summary>
    /// The level last started from here, or -1 when there is none; Show returns to it, and the play
    /// button offers restart for it.
    /// </summary>
    int playLevel = -1;
    /// <summary>
    /// Holds the numeral for each chapter, indexed by currentChapter-1, covering chapters 1 to 5.
    /// </summary>
    string[] chapterSuffix = { "I", "II", "III", "IV", "V" };

    public LevelIndicator levelIndicator;

    public Vector2[] cameraLevelPositions;
    public Canvas canvas;
    public BoxEffect chapterBox;

    public GameButton[] buttonEffects;

    public Localizator playButtonLocalizator;

    string story = string.Empty;
    float textSpeed = 0.02f;

    /// <summary>
    /// While set, navigation, Play and GoBack are ignored, which covers chapter loads, level starts
    /// and leaving the screen.
    /// </summary>
    public bool busy;
    bool showRateUs;

    Coroutine typewriter;
    bool autoPlay;

    public void Init() {
		instance = this;

        float s = ScaleManager.uiScale;
        Vector3 scale = new Vector3 (s,s,s);
        transform.localScale = scale;

        chapterBox.Init();
        memoryCount.Init();
        memoryCount.gameObject.SetActive(false);

        chapterBox.transform.Translate(new Vector3(ScaleManager.leftMargin, 0f));
        buttons.transform.Translate(new Vector3(ScaleManager.leftMargin, 0f));
        levelBox.transform.Translate(new Vector3(ScaleManager.leftMargin, 0f));

        closeButtonEffect.transform.Translate(new Vector3(ScaleManager.rightMargin, 0f));
        memoryCount.transform.Translate(new Vector3(ScaleManager.rightMargin, 0f));


        currentLevel = Model.currentLevel;
        currentChapter = ChapterManager.GetChapterFromLevel(currentLevel);

        EventManager.OnSystemEvent += HandleSystemEvent;
        // Starts deactivated; Show makes it visible.
        Hide(true);
    }

    void HandleSystemEvent(EventManager.SystemEventType type, object data) {
        if (type == EventManager.SystemEventType.ChapterSwitched) {
            // After a chapter switch, input reopens after 1 second and the close button after 2.
            Invoke("Unlock", 1f);
            Invoke("UnlockCloseButton", 2f);
            EnableButtons(true);
            closeButtonEffect.Enable(false);
            UpdateLevelInfo();
        } else if (type == EventManager.SystemEventType.BackToGame) {
            Hide(false);
        } else if (type == EventManager.SystemEventType.ChapterInited) {
            // The rate prompt appears only after an auto-advance, which sets showRateUs in Show,
            // that reaches level 4.
            if (showRateUs && currentLevel == 4) {
                Invoke("OpenRate", 1f);
            }
            showRateUs = false;
            UpdateLevelInfo();
        } else if (type == EventManager.SystemEventType.OpenMainMenu) {
            playLevel = -1;
            Hide(false);
        }
    }

    void OpenRate() {
        Main.instance.OpenWindow(WindowManager.WindowType.RATEUS);
    }

    void EnableButtons(bool flag = true) {
        foreach (GameButton button in buttonEffects) {
            if (button != null) {
                button.Enable(flag);
            }
        }
    }

    void Unlock() {
        busy = false;
    }

    void UnlockCloseButton() {
        closeButtonEffect.Enable(true);
    }

    /// <summary>
    /// Returns true when the level stays in the same chapter, so the caller can refresh at once.
    /// Otherwise it locks input, shows loading, loads the new chapter after 0.6 s, and leaves the
    /// refresh to ChapterSwitched.
    /// </summary>
    public bool UpdateChapter() {
        int oldChapter = currentChapter;
        currentChapter = ChapterManager.GetChapterFromLevel (currentLevel);
        if (currentChapter == oldChapter) {
            return true;
        }else {
            busy = true;
            levelIndicator.SetLoadingMode();
            EnableButtons(false);

            Invoke("LoadChapter", 0.6f);
            return false;
        }
    }

    void LoadChapter() {
        ChapterManager.instance.LoadChapter(currentChapter, false);
    }

    int GetLevelState() {
        // A level is unlocked up to one past the last completed level; for example,
        // lastCompleteLevel 3 unlocks levels 1 to 4.
        bool unlocked = (currentLevel <= Model.lastCompleteLevel + 1);
        bool haveChapterPack = true;
        bool haveAllIn = true;
        int state = 0; //ok

        // Levels 7 to 9 need pack 1 and levels 10 to 13 need pack 2; a missing pack outranks the
        // locked state.
        if (currentLevel == 7 || currentLevel == 8 || currentLevel == 9) {
            if (!Model.haveLevelPack1) {
                haveChapterPack = false;
            }
        }

        if (currentLevel == 10 || currentLevel == 11 || currentLevel == 12 || currentLevel == 13) {
            if (!Model.haveLevelPack2) {
                haveChapterPack = false;
            }
        }

        if (!haveChapterPack) {
            state = 2; //store
        } else if (!unlocked || !haveAllIn) {
            state = 1; //locked
        }

        return state;
    }

    public void PreviousLevel () {
        if(busy){
			return;
		}
		CancelInvoke ("NextLevel");
		// Steps back with wraparound, so level 1 goes to maxLevels (13).
		currentLevel = (currentLevel > 1) ? --currentLevel : maxLevels;
        if (UpdateChapter()) {
            UpdateLevelInfo();
        }
	}

	public void NextLevel () {
        if (busy) {
            return;
        }
        CancelInvoke ("NextLevel");
        autoPlay = false;
        // Steps forward with wraparound, so 13 goes to 1; stepping also clears autoPlay.
        currentLevel = (currentLevel < maxLevels) ? ++currentLevel : 1;
        if (UpdateChapter()) {
            UpdateLevelInfo();
        }
    }

    void UpdateLevelInfo() {

        // The chapters list is 0-based, while currentChapter starts at 1.
        Chapter chapter = ChapterManager.chapters[currentChapter-1];
        if (chapter == null) {
            return;
        }

        chapterNameText.text = Language.GetText("chapter").ToUpper() + " " + chapterSuffix[currentChapter-1];

        string levelName = currentLevel+ ". " + Language.GetText("levelName" + (currentLevel));
        levelNameText.text = levelName.ToUpper();
        Utils.SetTextAlpha(levelNameText, 1f);

        // StartCoroutine cannot run on an inactive object, so the typewriter starts only while the
        // panel is shown; any earlier run is stopped first.
        if (gameObject.activeSelf) {
            StopAllCoroutines();
            typewriter = StartCoroutine(PlayText(currentLevel + "." + Language.GetText("levelName" + (currentLevel)), levelNameText));
        }

        LeanTween.cancel(levelDescriptionText.gameObject);
        // The description fades out over 0.2 s, SetLevelDescription swaps its text on completion,
        // and it fades back in from 0.6 s; the cancel first drops any unfinished fade.
        LeanTween.alphaText(levelDescriptionText.rectTransform, 0f, 0.2f).setOnComplete(SetLevelDescription).setEase(LeanTweenType.easeOutQuad);
        LeanTween.alphaText(levelDescriptionText.rectTransform, 1f, 0.6f).setDelay(0.6f).setEase(LeanTweenType.easeInQuad);

        UpdateLevelIndicator();
        UpdateLevelAvailability();
        Chapter.instance.FocusOnLevel(currentLevel);

        UpdateMemoryCountState();
    }

    void UpdateMemoryCountState() {
        //glypmse count
        MemoryCount.MemoryCountState newState = MemoryCount.MemoryCountState.Normal;
        // The last level shows the all-collected state instead of a per-level count.
        if (currentLevel == maxLevels) {
            newState = MemoryCount.MemoryCountState.AllCollected;
        } else {
            memoryCount.levelGlimpses.SetValue(Model.GetLevelMemoryCount(currentLevel));
        }
        memoryCount.SetState(newState);
    }

    public void UpdateLevelAvailability() {
        levelState = GetLevelState();
        string buttonText = (levelState < 2) ? "playButton" : "shopButton";
        // The level just played shows a restart label, unless an auto-advance is running.
        if (currentLevel == playLevel && !autoPlay) {
            buttonText = "restartButton";
        }
        playButtonLocalizator.textId = buttonText;
        playButtonLocalizator.SetText();

        // Play stays enabled for the playable and store states, and is disabled when locked or
        // during auto-advance.
        playButtonEffect.Enable(levelState != 1 && !autoPlay);
    }

    void UpdateLevelIndicator() {
        Transform levelPosition = null;
        // A failed lookup is only logged and leaves the marker unchanged.
        try {
            levelPosition = ChapterManager.chapters[currentChapter - 1].GetLevelPosition(currentLevel);
        } catch (System.Exception e) {
            Debug.Log(e.ToString());
        }
        if (levelPosition == null || Camera.main == null) {
            return;
        }

        Vector2 pos = Utils.WorldToCanvasPosition(levelPosition.position, canvas);
        levelIndicator.ShowAtPosition(new Vector3(pos.x, pos.y, 0f));
    }

    public void SetLevelDescription() {
        levelDescriptionText.text = Language.GetText("levelDescription" + (currentLevel));
    }

    IEnumerator PlayText(string text, Text textBox) {
        story = text;
        string s = story;
        string t = string.Empty;

        textBox.text = string.Empty;

        // Reveals one character every textSpeed seconds, so 12 characters take about 0.24 s.
        foreach (char c in s) {
            t += c;
            textBox.text = t.ToUpper();
            yield return new WaitForSeconds(textSpeed);
        }
    }

    public void JumpToLevel(int level = 1) {
        currentLevel = level;
        currentChapter = ChapterManager.GetChapterFromLevel(currentLevel);
        UpdateLevelInfo();
    }

    public void GoBack() {
        if (busy) {
            return;
        }
        busy = true;
        // Coming from a game, the view is reset to the played level before returning; otherwise it
        // goes to the start screen.
        if (fromGame) {
            print("playLevel " + playLevel);
            JumpToLevel(playLevel);
            Main.instance.BackToGame();
        }else {
            Main.instance.GotoStartscreen();
        }
    }

    public void Play() {
        // Locked levels and auto-advance ignore presses; the store state opens the shop instead of
        // starting a level.
        if (busy || autoPlay || levelState == 1) {
            return;
        }

        if (levelState == 2) {
            Main.instance.OpenWindow(WindowManager.WindowType.SHOP);
        } else {
            busy = true;
            playLevel = currentLevel;
            Main.instance.StartLevel(currentLevel);
        }
    }

    public void Show(float delay = 0f, bool autoNext = false) {
        CancelInvoke("Hidden");
        // Reopening after a game starts on the level that was played.
        if (playLevel != -1) {
            currentLevel = playLevel;
        }

        gameObject.SetActive(true);
        memoryCount.gameObject.SetActive(true);
        closeButtonEffect.gameObject.SetActive(true);

        chapterBox.Show(0f, 1f);
        levelNameText.text = levelDescriptionText.text = string.Empty;

        // Level info fills in 0.3 s later, after the texts have been cleared; buttons and counters
        // follow with staggered delays.
        Invoke("UpdateLevelInfo", 0.3f);
        playButtonEffect.Show(delay + 0.5f);
        nextButtonEffect.Show(delay + 0.7f);
        previousButtonEffect.Show(delay + 0.7f);
        closeButtonEffect.Show(delay + 0.7f);

        memoryCount.Show(delay + 1f);

        memoryCount.UpdateCount(Model.totalMemoriesCollected, Model.maxMemories);
        memoryCount.ShowLevelGlimpses(delay + 1.5f);
        levelIndicator.Hide();

        line.transform.localScale = new Vector3(0f, 1, 1);
        LeanTween.scaleX(line, 1f, 0.4f).setEaseOutCubic().setDelay(delay + 0.3f);

        // Auto-advance happens only right after finishing the newest level that is not the last.
        // For example, playLevel 3 with lastCompleteLevel 3 steps to level 4 after 2.5 s with
        // buttons disabled, and arms the rate prompt.
        if (autoNext && playLevel < maxLevels && playLevel == Model.lastCompleteLevel) {
            EnableButtons(false);
            CancelInvoke("NextLevel");
            Invoke("NextLevel", 2.5f);
            showRateUs = true;
            autoPlay = true;
        } else {
            autoPlay = false;
        }

        busy = false;
    }

    public void Hide (bool instant = false) {
        if (instant) {
            gameObject.SetActive(false);
            return;
        }

        chapterBox.Hide();
        LeanTween.alphaText(levelNameText.rectTransform, 0f, .2f).setEase(LeanTweenType.easeOutQuad);
        LeanTween.alphaText(levelDescriptionText.rectTransform, 0f, .2f).setEase(LeanTweenType.easeOutQuad);

        float delay = .5f;
        playButtonEffect.Hide(delay);
        nextButtonEffect.Hide(delay + .2f);
        previousButtonEffect.Hide(delay + .2f);
        closeButtonEffect.Hide();

        levelIndicator.Hide();

        memoryCount.Hide();

        LeanTween.scaleX(line, 0f, .4f).setEaseInCubic().setDelay(delay + .2f);

        // Deactivation waits for the line's 0.4 s shrink, which starts at 0.7 s and ends at 1.1 s;
        // Show cancels it if the panel reopens meanwhile.
        Invoke("Hidden", delay + .6f);
    }

    void Hidden() {
        memoryCount.gameObject.SetActive(false);
        closeButtonEffect.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

}
