/*
 * Drives the piano puzzle. Update watches the book slider, and once the book is pushed near either
 * end it locks the slider and enables the puzzle touch. Opening the door fully moves input and
 * hints to the cylinder slot, placing the cylinder points the hint at the handle, and a handle
 * dropped on its slot slides in before its rotator is enabled. Turning the handle plays random
 * piano tunes, at most one per cooldown period, and releasing it past a tenth of its range drives
 * it to its maximum angle.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Контроллер пазла у пианино из сердца
/// </summary>
public class PianoView : View
{
	/// <summary>
	/// Максимальное значение прогресса слайдера
	/// </summary>
	private static float BOOK_MAX_PROGRESS = 0.98f;

	/// <summary>
	/// Минимальное значение прогресса слайдера
	/// </summary>
	private static float BOOK_MIN_PROGRESS = 0.02f;

	/// <summary>
	/// Id слайдера двери
	/// </summary>
	private static string DOOR_SLIDER = "pianoDoor";

	/// <summary>
	/// Id компонента, к которому присоединяется ручка
	/// </summary>
	private static string HANDLE_TARGET = "handleTarget";

	/// <summary>
	/// Id компонента, к которому присоединяется цилиндр
	/// </summary>
	private static string CYLINDER = "cylinderTarget";

	/// <summary>
	/// Id вращателя ручки
	/// </summary>
	private static string HANDLE_ROTATOR_ID = "pianoHandleUsed";

	public Slider book = null;
	public Touchable puzzleTouch = null;
	public Touchable cylinderTarget = null;

	public Rotator handle = null;

	/// <summary>
	/// This value is read once in Init into a cached WaitForSeconds, so changing it later has no
	/// effect.
	/// </summary>
	public float pianoTuneCDTime = 0.4f;
	private WaitForSeconds pianoTuneCD;
	private bool canPlayTune = true;
	private bool isCylinderPlaced;

    internal override void Init()
    {
        base.Init();
        pianoTuneCD = new WaitForSeconds(pianoTuneCDTime);
    }

    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
    {
        base.ReceiveComponentEvent(component, evt, value);
        // Only a snap at full progress counts, so the door must be opened all the way before the
        // cylinder slot is enabled.
        if (component.componentId == DOOR_SLIDER && evt == BaseComponent.ComponentEventType.Snap && component.progress == 1)
        {
            component.Enable(false);
            cylinderTarget.Enable(true);
            Level.instance.EnableHint(component, false);
            Level.instance.EnableHint(cylinderTarget, true);
        }
        else if (component.componentId == HANDLE_TARGET)
        {
            LeanTween.moveLocalX(handle.gameObject, 0.1152887f, 0.5f).setDelay(0.3f).setEaseOutCubic().setOnComplete(HandlePut);
        }
        else if (component.componentId == CYLINDER) {
            CylinderPlaced();
        }
        else if (component.componentId == HANDLE_ROTATOR_ID && evt == BaseComponent.ComponentEventType.Stop) {
            // maxAngle - maxAngle * 0.9 is a tenth of maxAngle. With maxAngle 90, letting go at 9
            // degrees or more sets the target to 90.
            if (handle.currentAngle >= handle.maxAngle - handle.maxAngle * 0.9f)
                handle.targetAngle = handle.maxAngle;
        }
        else if (component.componentId == HANDLE_ROTATOR_ID && evt == BaseComponent.ComponentEventType.Update) {
            TryPlayingPianoTune();
        }
    }

    void TryPlayingPianoTune() {
        if (!canPlayTune)
            return;
        PlayRandomTune();
        StartCoroutine(PianoTuneCD());
    }

    /// <summary>
    /// canPlayTune stays false for pianoTuneCDTime seconds, so rotation updates during that time
    /// play nothing.
    /// </summary>
    IEnumerator PianoTuneCD() {
        canPlayTune = false;
        yield return pianoTuneCD;
        canPlayTune = true;
    }

    void PlayRandomTune() {
        // The integer overload excludes the upper bound, so the tune name ends in 0 to 3.
        int tuneIndex = UnityEngine.Random.Range(0, 4);
        string tuneName = "pianoTune" + tuneIndex;
        Sounds.instance.Play(tuneName, 0.4f, false, false);
    }

    void HandlePut()
    {
        Sounds.instance.Play("stoneImpact", 0.5f, false, false);
        handle.Enable(true);
    }

    void CylinderPlaced() {
        isCylinderPlaced = true;
        Level.instance.EnableHint(handle, true);
    }

    void Update()
    {
        if (!book.isEnabled) return;
        // Either end counts, so moving the book to within 0.02 of 0 or 1 finishes this step.
        if (book.currentProgress <= BOOK_MIN_PROGRESS || book.currentProgress >= BOOK_MAX_PROGRESS)
        {
            book.Enable(false);
            puzzleTouch.Enable();
            Level.instance.EnableHint(book, false);
        }
    }
}
