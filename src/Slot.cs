/*
 * Displays an inventory slot: a background panel that slides out a name label, a count text and a
 * background color that depends on state. SetState picks the target background x and text alpha,
 * Update eases both towards those targets each frame, and the color is tweened. Init must run
 * first, because Update does nothing until it has. The Empty state clears the item and count, and
 * Open, which needs an item, can schedule its own Close.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Slot : MonoBehaviour {

  private static Color normalColor = new Color(0, 0, 0, 0.605f);
  private static Color selectedColor = new Color(1, 1, 1, 0.75f);
  const float backgroundColorChangeSpeed = 0.5f;
  /// <summary>
  /// Open slides the background to backgroundEndPosition; every other state returns it here.
  /// </summary>
  const float backgroundStartPosition = 130;
  const float backgroundEndPosition = -135;
  float targetTextAlpha;
  Color textColor;
  float backgroundTargetPosition;
  float backgroundCurrentPosition;
  Vector3 backgroundPosition;
  /// <summary>
  /// Per-frame divisors: the background moves 1/8 of the remaining gap and the text alpha 1/6.
  /// </summary>
  float backgroundEase = 8;
  float textEase = 6;

  public SlotState state;
  public Text text;
  public Text quantity;
  public GameObject background;
  public InventoryItem item;
  RectTransform colorTransform;
  public int id, position;

  bool isSelected;
  bool isOpen;
  bool inited;

  public void Init() {
    inited = true;
    backgroundPosition = background.transform.localPosition;
    backgroundTargetPosition = backgroundStartPosition;
    backgroundPosition.x = backgroundTargetPosition;
    colorTransform = background.GetComponent<RectTransform>();
    textColor = text.color;
    targetTextAlpha = 0;
    UpdateBackgroundPosition();
    UpdateState();
  }

  internal void SetPosition(int p) {
    position = p;
  }

  public void SetItem(InventoryItem i) {
    item = i;
    text.text = Language.GetText(i.type);
  }

  void Update() {
    if (!inited) {
      return;
    }
    if (backgroundPosition.x != backgroundTargetPosition) {
      // Example: opening from 130 towards -135, the first frame moves by -265 / 8 = -33.125 to
      // 96.875; once within 1 unit it snaps to the target.
      backgroundPosition.x += (backgroundTargetPosition - backgroundPosition.x) / backgroundEase;
      backgroundPosition.x = Math.Abs(backgroundTargetPosition - backgroundPosition.x) < 1 ? backgroundTargetPosition : backgroundPosition.x;
      UpdateBackgroundPosition();
    }
    if (textColor.a != targetTextAlpha) {
      textColor.a += (targetTextAlpha - textColor.a) / textEase;
      // Snapping within 0.05 lets alpha settle at exactly 0 or 1.
      textColor.a = Math.Abs(targetTextAlpha - textColor.a) < 0.05f ? targetTextAlpha : textColor.a;
      text.color = textColor;
    }
  }

  void UpdateBackgroundPosition() {
    background.transform.localPosition = backgroundPosition;
  }

  void UpdateColor() {
    if (colorTransform == null) {
      return;
    }
    // Active, Open and Selected use the light color and the other states the dark one; Empty slots
    // or slots with no item become fully transparent.
    Color color = state == SlotState.Active || state == SlotState.Open || state == SlotState.Selected ? selectedColor : normalColor;
    color.a = state == SlotState.Empty || item == null ? 0 : color.a;
    // Cancels any running color tween so a quick state change doesn't blend with the previous one.
    LeanTween.cancel(colorTransform);
    LeanTween.color(colorTransform, color, backgroundColorChangeSpeed).setEaseOutCubic();
  }

  internal void SetState(SlotState s) {
    state = s;
    if (state == SlotState.Open) {
      text.gameObject.SetActive(true);
    } else if (state == SlotState.Empty) {
      item = null;
      SetQuantity(0);
    }
    targetTextAlpha = (state == SlotState.Open ? 1 : 0);
    UpdateState();
  }

  void UpdateState() {
    backgroundTargetPosition = state == SlotState.Open ? backgroundEndPosition : backgroundStartPosition;
    UpdateColor();
  }

  internal void SetQuantity(int q = 0) {
    // Counts of one or less show nothing; 3 shows "3x".
    quantity.text = q <= 1 ? string.Empty : q + "x";
  }

  internal void Open(bool autoClose = false) {
    if (item == null) {
      return;
    }
    SetState(SlotState.Open);
    // Each new Open cancels a pending auto-close, so an older timer can't close it early.
    CancelInvoke("Close");
    if (autoClose) {
      Invoke("Close", Config.TOOLTIP_STAY);
    }
  }

  internal void Close() {
    SetState(item == null ? SlotState.Empty : SlotState.Full);
  }

  internal void SlideToPosition(Vector3 position) {
    // The item follows the slot each frame through UpdateSlide.
    LeanTween.moveLocal(gameObject, position, 0.3f).setEaseOutCubic().setOnComplete(SlideComplete).setOnUpdate(UpdateSlide);
    if (item == null) {
      SetState(SlotState.Empty);
    }
  }

  void SlideComplete() {
    if (item == null) {
      SetState(SlotState.Empty);
    }
  }

  void UpdateSlide(float tweenValue) {
    if (item != null) {
      item.SetPostion(transform.localPosition);
    }
  }

  public enum SlotState { Empty, Full, Active, Open, Selected }
}
