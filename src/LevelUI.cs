/*
 * The in-level HUD over the game: back, help and options buttons, the hint arrow, the message box,
 * the intro/outro card with its skip controls, and the memory card with the row of collected
 * memories. Game.Init calls Init once; levels and chapters then drive it through instance. Hide
 * only takes away the buttons (content); the message, intro and memory cards live outside it, so
 * they still show while the HUD is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUI : MonoBehaviour {

	public static LevelUI instance;

	/// <summary>
	/// The part Show and Hide move: the buttons and what belongs to them.
	/// </summary>
	public GameObject content;
	public GameObject backButton;
	public Button helpButton, optionsButton;
	/// <summary>
	/// During the intro a tap on the skip area brings up the skip button; a tap on that skips.
	/// </summary>
	public Button skipButton, introSkipArea;

	public IntroScreen introScreen;
	public HintArrow hintArrow;
	public TextBox textBox;
	public TextBox tutorialBox;
	public GlimpseBox glimpseBox;
	public LevelGlimpses levelGlimpses;
	/// <summary>
	/// SetOverlay switches on the one with the given index and the others off.
	/// </summary>
	public GameObject[] overlays = new GameObject[0];

	static float SLIDE_SPEED = 0.3f;
	static float SLIDE_OFFSET = 300f;
	static float GLIMPSE_SHOW_TIME = 5f;
	static float GLIMPSE_FLY_TIME = 0.6f;
	static float GLIMPSES_HIDE_DELAY = 1.5f;

	Vector3 contentPosition;
	ButtonAttractAttention helpAttention;
	/// <summary>
	/// The memory on the card now; its Collect event fires when the card's picture reaches the row.
	/// </summary>
	int memoryId = -1;

	public void Init() {
		instance = this;
		contentPosition = content.transform.localPosition;
		helpAttention = helpButton.GetComponent<ButtonAttractAttention>();

		helpButton.onClick.AddListener(() => { HelpClicked(); });
		optionsButton.onClick.AddListener(() => { OptionsClicked(); });
		backButton.GetComponent<Button>().onClick.AddListener(() => { BackClicked(); });
		skipButton.onClick.AddListener(() => { SkipClicked(); });
		introSkipArea.onClick.AddListener(() => { ShowSkipButton(true); });

		introScreen.Init();
		introScreen.gameObject.SetActive(false);
		textBox.Init();
		textBox.gameObject.SetActive(false);
		tutorialBox.Init();
		tutorialBox.gameObject.SetActive(false);
		glimpseBox.Init();
		glimpseBox.gameObject.SetActive(false);
		levelGlimpses.Init();
		hintArrow.Activate(false);

		HideBackButton();
		ShowSkipButton(false);
		EnableIntroSkipArea(false);
		Hide(true);

		EventManager.OnSystemEvent -= HandleSystemEvent;
		EventManager.OnSystemEvent += HandleSystemEvent;
	}

	void OnDestroy() {
		EventManager.OnSystemEvent -= HandleSystemEvent;
	}

	/// <summary>
	/// A tap on the message box closes it, and a tap on the memory card puts the memory away.
	/// </summary>
	void HandleSystemEvent(EventManager.SystemEventType type, object data) {
		if (type != EventManager.SystemEventType.BoxTapped) {
			return;
		}

		BoxEffect effect = data as BoxEffect;
		if (effect == null) {
			return;
		}

		if (effect == textBox.effect) {
			HideMessage();
		} else if (effect == glimpseBox.effect) {
			glimpseBox.Hide();
		}
	}

	/// <summary>
	/// Slides the buttons in. The help button shows only when asked and the level allows it.
	/// </summary>
	public void Show(bool showHelp = true) {
		LeanTween.cancel(content);
		if (!content.activeSelf) {
			content.transform.localPosition = new Vector3(contentPosition.x, contentPosition.y + SLIDE_OFFSET, contentPosition.z);
			content.SetActive(true);
		}
		LeanTween.moveLocalY(content, contentPosition.y, SLIDE_SPEED).setEaseOutCubic();

		if (showHelp && Level.instance.CanShowHelpButton()) {
			ShowHelpButton();
		} else {
			HideHelpButton();
		}
	}

	public void Hide(bool instant = false) {
		LeanTween.cancel(content);
		if (instant || !content.activeSelf) {
			HideContent();
			return;
		}
		LeanTween.moveLocalY(content, contentPosition.y + SLIDE_OFFSET, SLIDE_SPEED).setEaseInCubic().setOnComplete(HideContent);
	}

	void HideContent() {
		content.SetActive(false);
		content.transform.localPosition = contentPosition;
	}

	public void ShowBackButton() {
		backButton.SetActive(true);
	}

	public void HideBackButton() {
		backButton.SetActive(false);
	}

	void BackClicked() {
		Level.instance.GoBack();
	}

	public void ShowHelpButton() {
		helpButton.gameObject.SetActive(true);
	}

	public void HideHelpButton() {
		helpButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Stops (true) or restarts (false) the help button's pulsing.
	/// </summary>
	public void PauseHelpButton(bool flag) {
		if (helpAttention != null) {
			helpAttention.Pause(flag);
		}
	}

	/// <summary>
	/// The player just did something, so the help button waits its full time again before pulsing.
	/// </summary>
	public void ResetHelpButton() {
		if (helpAttention != null) {
			helpAttention.ResetMe();
		}
	}

	void HelpClicked() {
		if (!Level.instance.CanShowHint() || WindowManager.instance.busy) {
			return;
		}

		Hints.UpdateHintsList();
		// WindowManager.GoBack activates the level again when the window closes.
		Level.instance.Activate(false);
		WindowManager.instance.ShowWindow(WindowManager.WindowType.HINTS, true);
	}

	public void OptionsClicked() {
		if (!Level.instance.CanShowOptions() || WindowManager.instance.busy) {
			return;
		}

		Level.instance.Activate(false);
		WindowManager.instance.ShowWindow(WindowManager.WindowType.OPTIONS, true);
	}

	/// <summary>
	/// Debug: activates the best hint at once, without the window and without spending points.
	/// </summary>
	public void ShowTestHint() {
		if (Main.instance.location != Main.Location.GAME) {
			return;
		}

		Hints.UpdateHintsList();
		if (Hints.availableHints.Count > 0) {
			Level.instance.ActivateHint(Hints.availableHints[0]);
		}
	}

	/// <summary>
	/// A null target hides the arrow.
	/// </summary>
	public void ShowHintArrow(Transform target) {
		if (target == null) {
			HideHintArrow();
			return;
		}

		hintArrow.Show(target);
	}

	public void HideHintArrow() {
		hintArrow.Hide();
		hintArrow.Activate(false);
	}

	public void DisplayMessage(string text, float delay = 0) {
		textBox.Show(text, delay);
	}

	public void HideMessage() {
		textBox.Hide();
	}

	public void ShowIntro(string text, bool outro, float duration) {
		introScreen.gameObject.SetActive(true);
		introScreen.ShowText(text, outro, duration);
	}

	public void HideIntro() {
		introScreen.gameObject.SetActive(false);
	}

	/// <summary>
	/// Called by the intro screen as the outro card starts to close; the level then plays its
	/// finale.
	/// </summary>
	public void HideOutro() {
		Level.instance.OutroHideClicked();
	}

	public void ShowSkipButton(bool flag) {
		skipButton.gameObject.SetActive(flag);
	}

	public void EnableIntroSkipArea(bool flag) {
		introSkipArea.gameObject.SetActive(flag);
	}

	void SkipClicked() {
		ShowSkipButton(false);
		EnableIntroSkipArea(false);
		Level14.introInstance.SkipIntro();
	}

	public void SetOverlay(int id) {
		for (int i = 0; i < overlays.Length; i++) {
			overlays[i].SetActive(i == id);
		}
	}

	/// <summary>
	/// Resets the HUD for a level that just started (after its Init, so the intro's skip area stays):
	/// no message, arrow or back button, and the memory row counts what this level already has
	/// (levels from 13 on have none).
	/// </summary>
	public void Clear() {
		CancelInvoke();
		HideMessage();
		HideHintArrow();
		HideBackButton();

		int levelId = Level.instance.id;
		levelGlimpses.SetValue(levelId > 0 && levelId < Model.NUMBER_OF_LEVELS ? Model.GetLevelMemoryCount(levelId) : 0);
		levelGlimpses.Hide(true);
	}

	/// <summary>
	/// Shows the card of memory itemId (its number); a tap or the timeout puts it away, and the
	/// memory counts once its picture has flown to the memory row.
	/// </summary>
	public void CollectMemory(string itemId, Vector2 canvasPos) {
		memoryId = int.Parse(itemId);
		GlimpseData data = Model.GetGlimpseData(memoryId);

		CancelInvoke("HideGlimpse");
		glimpseBox.Show(data.background, data.item, data.text);
		Invoke("HideGlimpse", GLIMPSE_SHOW_TIME);
	}

	void HideGlimpse() {
		glimpseBox.Hide();
	}

	/// <summary>
	/// GlimpseBox.Hide hands over its picture: it leaves the closing card and flies into the next
	/// place of the memory row.
	/// </summary>
	public void CompleteCollection(GameObject glimpse) {
		CancelInvoke("HideGlimpse");
		levelGlimpses.Show();

		glimpse.transform.parent = transform;
		Vector3 target = levelGlimpses.GetNextGlimpse().transform.position;
		LeanTween.scale(glimpse, new Vector3(0.2f, 0.2f, 0.2f), GLIMPSE_FLY_TIME).setEaseInCubic();
		LeanTween.move(glimpse, target, GLIMPSE_FLY_TIME).setEaseInCubic().setOnComplete(() => { GlimpseArrived(glimpse); });
	}

	void GlimpseArrived(GameObject glimpse) {
		glimpse.SetActive(false);
		levelGlimpses.CollectGlimpse();
		levelGlimpses.Hide(false, GLIMPSES_HIDE_DELAY);

		EventManager.FireMemoryEvent(EventManager.MemoryEventType.Collect, memoryId);
	}
}
