/*
 * Drives one inventory item through selection, dragging, dropping and collection. A tap either
 * toggles selection, for items marked selectable, or starts a drag. During a drag a copy image
 * follows the pointer and hovering over other items opens their slot labels. On release the item
 * first tries the inventory's combine, then a physics raycast for a matching character or
 * use-target touchable, and otherwise tweens the copy back to its slot. A use plays a short
 * scale-and-fade before the target is told and a unit may be consumed, and Activate/Deactivate run
 * a repeating zoom pulse on the slot image.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventoryItem : MonoBehaviour {

  /// <summary>
  /// Both the dragged image and the point tested for hover and drop sit 60 units above the pointer.
  /// </summary>
  private static Vector3 dragOffset = new Vector3(0, 60, 0);
  private const float dragImageAlpha = 0.7f;
  /// <summary>
  /// Distance at which the return tween lasts exactly Config.inventoryItemReturnTime; shorter
  /// distances scale the time down proportionally.
  /// </summary>
  private const float distanceNorm = 1000;
  /// <summary>
  /// Cleared during a drag and during collection, so a new drag can't start until the running
  /// animation finishes.
  /// </summary>
  private bool canDrag = true;
  public float scale = 1.2f;
  public float scaleSpeed = 0.4f;

  public Image image;
  public Image dragImage;
  public Button button;

  public string type;
  public int quantity;
  public Slot slot;

  public bool active;
  internal bool selectable;
  public bool selected;
  bool isDragging;
  InventoryItem itemUnderDragImage;
  Inventory inventory;
  Vector3 indicatorTargetPosition;
  Vector2 dragStartPosition;
  /// <summary>
  /// Character or Touchable held from the start of the use animation until its completion.
  /// </summary>
  object useTarget;

  public void SetData(Inventory i, string t, Slot s, bool select = false) {
    inventory = i;
    type = t;
    slot = s;
    selectable = select;
    // Sprites are loaded per chapter and two-digit level: chapter 2, level 5, type "key" gives
    // "Chapter2/05/key", and level 12 gives "Chapter2/12/key".
    string itemPath = "Chapter" + Chapter.instance.id + "/" + (Level.instance.id <= 9 ? "0" : string.Empty) + Level.instance.id + "/" + type;
    Sprite itemSprite = Resources.Load<Sprite>(itemPath);
    image.sprite = itemSprite;
    image.SetNativeSize();
    // The slot image stays hidden until CollectionComplete shows it.
    image.gameObject.SetActive(false);
    dragImage.sprite = itemSprite;
    dragImage.SetNativeSize();
    transform.localScale = new Vector3(Config.baseUIScale, Config.baseUIScale, Config.baseUIScale);
  }

  /// <summary>
  /// Hint animation: the semi-transparent drag image slides from the item towards a target over and
  /// over until StopUseIndicator cancels it.
  /// </summary>
  public void StartUseIndicator(Vector3 targetPosition) {
    indicatorTargetPosition = targetPosition;
    SetImageAlpha(dragImage, dragImageAlpha);
    SlideToTarget();
  }

  public void StopUseIndicator() {
    LeanTween.cancel(dragImage.gameObject);
    dragImage.gameObject.SetActive(false);
  }

  void SlideToTarget() {
    dragImage.transform.position = image.transform.position;
    dragImage.gameObject.SetActive(true);
    // Each completion calls SlideToTarget again, which snaps the image back to the start, so the
    // loop ends only when the tween is cancelled.
    LeanTween.move(dragImage.gameObject, indicatorTargetPosition, 1f).setEase(LeanTweenType.easeOutCubic).setOnComplete(IndicatorSlideComplete);
  }

  void IndicatorSlideComplete() {
    SlideToTarget();
  }

  /// <summary>
  /// Selectable items toggle selection instead of dragging; other items start a drag only when none
  /// is running and no animation holds canDrag false.
  /// </summary>
  public void OnPointerDown() {
    if (canDrag && !isDragging && !selectable) {
      StartDrag();
    } else if (selectable) {
      if (!selected) {
        Select();
      } else {
        DeSelect();
      }
      Sounds.instance.Play("Click");
    }
  }

  void Select() {
    Deactivate();
    selected = true;
    slot.SetState(Slot.SlotState.Selected);
    EventManager.FireInventoryEvent(EventManager.InventoryEventType.Select, this);
  }

  public void DeSelect(bool fireEvent = true) {
    selected = false;
    slot.SetState(Slot.SlotState.Full);
    if (fireEvent) {
      EventManager.FireInventoryEvent(EventManager.InventoryEventType.Deselect, this);
    }
  }

  void StartDrag() {
    StopUseIndicator();
    SetImageAlpha(dragImage, 1);
    isDragging = true;
    canDrag = false;
    // Marks this as the inventory's current item while dragging; Drop clears it, or
    // UseAnimationComplete does when the item is used.
    inventory.selectedItem = this;
    dragStartPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y) + dragOffset;
    dragImage.gameObject.SetActive(true);
    dragImage.transform.position = dragStartPosition;
    // The original image dims while its copy is dragged; DropComplete restores it.
    SetImageAlpha(image, dragImageAlpha);
    Deactivate();
    slot.Open(false);
    transform.SetAsLastSibling();
    Sounds.instance.Play("Click");
    EventManager.FireInventoryEvent(EventManager.InventoryEventType.Select, this);
  }

  public void OnPointerUp() {
    if (isDragging) {
      Drop();
      isDragging = false;
    }
  }

  void Update() {
    if (isDragging) {
      DoDrag();
    }
  }

  void DoDrag() {
    Vector2 mousePosition = Input.mousePosition + dragOffset;
    dragImage.transform.position = mousePosition;
    InventoryItem item = inventory.GetItemUnderPosition(mousePosition);
    //Don't count item as droppable when it's the one being dragged
    item = item == this ? null : item;
    // Leaves the previous hover target when the pointer moves off all items or onto a different
    // one, then enters the new one, so only one item shows the hover state at a time.
    if ((item == null && itemUnderDragImage != null) || (item != null && itemUnderDragImage != null && itemUnderDragImage != item)) {
      itemUnderDragImage.DragOver(false);
    }
    if (item != null && itemUnderDragImage != item ) {
      item.DragOver(true);
    }
    itemUnderDragImage = item;
  }

  /// <summary>
  /// A hovered item stops pulsing and opens its label without auto-close; leaving restores Selected
  /// or Full.
  /// </summary>
  void DragOver(bool flag) {
    if (flag) {
      Deactivate();
      slot.Open(false);
    } else {
      slot.SetState(selected ? Slot.SlotState.Selected : Slot.SlotState.Full);
    }
  }

  public void Drop() {
    // Combining is tried first; with no item under the drop point, the second argument is null.
    bool combinedItems = inventory.CombineItems(this, itemUnderDragImage);
    if (!combinedItems && itemUnderDragImage != null) {
      //Deactivate the previously dragOver item
      itemUnderDragImage.DragOver(false);
    }
    itemUnderDragImage = null;
    //Check if item is dropped on any character or touchable
    if (!combinedItems) {
      // The ray reaches 100 units. A touchable must be of UseTarget type, enabled, and have an
      // itemId equal to this type; a character must be enabled and want this type.
      Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition + dragOffset);
      RaycastHit hitInfo;
      bool didHit = Physics.Raycast(ray, out hitInfo, 100);
      if (didHit) {
        Touchable touchable = hitInfo.transform.GetComponent<Touchable>();
        Character character = hitInfo.transform.GetComponent<Character>();
        if (touchable != null && touchable.touchableType == Touchable.TouchableType.UseTarget && touchable.isEnabled && touchable.itemId == type) {
          UseOnTarget(touchable);
          // Returns without clearing selectedItem or tweening back; the use animation finishes the
          // drop.
          return;
        } else if (character != null && character.isEnabled && type == character.itemToGive) {
          UseOnTarget(character);
          return;
        }
      } 
    }
    inventory.selectedItem = null;
    //LeanTween movement:
    float dist = Vector3.Distance(dragImage.gameObject.transform.position, slot.transform.position);
    // Example: a drop 500 units from the slot with a return time of 0.6 takes 500 / 1000 * 0.6 =
    // 0.3 seconds.
    float tTime = (dist / distanceNorm) * Config.inventoryItemReturnTime;
    LeanTween.moveLocal(dragImage.gameObject, Vector3.zero, tTime).setOnComplete(DropComplete).setEaseOutCubic();
  }

  void UseOnTarget(object target) {
    useTarget = target;
    float scale = 1.7f;
    LeanTween.scale(dragImage.gameObject, new Vector3(scale, scale, scale), 0.2f)
      .setEaseOutBack()
      .setOnComplete(UseAnimationComplete);
    // Fades the copy out from 0.2 to 0.4 seconds, after the pop-out scale ends.
    LeanTween.value(1, 0, 0.2f)
      .setDelay(0.2f)
      .setOnUpdate(UpdateImageAlpha);
    AnalyticsManager.TrackCustomEvent(AnalyticsManager.USE_ITEM + type);
  }

  void UpdateImageAlpha(float value) {
    // The fade keeps running after UseAnimationComplete, so a missing dragImage is skipped.
    if (dragImage == null) {
      return;
    }
    SetImageAlpha(dragImage, value);
  }

  void UseAnimationComplete() {
    // selectedItem is set only for the duration of Interact or UseDroppedItem, so the target can
    // read which item is being used.
    inventory.selectedItem = this;
    if (useTarget is Character) {
      ((Character)useTarget).Interact();
    } else if (useTarget is Touchable) {
      ((Touchable)useTarget).itemUsed = type;
      ((Touchable)useTarget).UseDroppedItem();
    }
    inventory.selectedItem = null;
    DropComplete();
    // Characters always consume one unit; touchables consume one only when removeUsedItem is set.
    if ((useTarget is Character || (useTarget is Touchable && ((Touchable)useTarget).removeUsedItem))) {
      ReduceAmount();
    }
  }

  /// <summary>
  /// Ends every drag and use: re-enables dragging, hides and rescales the copy, restores the image
  /// alpha and closes the slot label.
  /// </summary>
  void DropComplete() {
    canDrag = true;
    dragImage.gameObject.SetActive(false);
    dragImage.transform.localScale = Vector3.one;
    SetImageAlpha(image, 1);
    slot.Close();
    EventManager.FireInventoryEvent(EventManager.InventoryEventType.Drop, this);
  }

  void SetImageAlpha(Image i, float alpha) {
    Color color = i.color;
    color.a = alpha;
    i.color = color;

  }

  public void Add() {
    quantity++;
    slot.SetQuantity(quantity);
  }

  public void ReduceAmount() {
    quantity--;
    slot.SetQuantity(quantity);
    // At zero or below, the whole type leaves the inventory.
    if (quantity <= 0) {
      Inventory.instance.RemoveItemOfType(type);
    }
  }

  /// <summary>
  /// Starts a pulse: ZoomIn and ZoomOut call each other through their completions for as long as
  /// active is true.
  /// </summary>
  internal void Activate() {
    if (active) {
      return;
    }
    active = true;
    ZoomIn();
  }

  /// <summary>
  /// Clearing active first stops the loop at the next ZoomOutComplete and keeps ZoomOut from
  /// setting Full.
  /// </summary>
  internal void Deactivate(bool resetState = true) {
    if (!active) {
      return;
    }
    active = false;
    ZoomOut();
  }

  void ZoomIn() {
    float finalScale = scale;
    LeanTween.scale(image.gameObject, new Vector3(finalScale, finalScale, finalScale), scaleSpeed).setEase(LeanTweenType.easeOutCubic).setOnComplete(ZoomOut);
    slot.SetState(Slot.SlotState.Active);
  }

  void ZoomOut() {
    float finalScale = 1;
    LeanTween.scale(image.gameObject, new Vector3(finalScale, finalScale, finalScale), scaleSpeed).setEase(LeanTweenType.easeOutCubic).setOnComplete(ZoomOutComplete);
    if (active) {
      slot.SetState(Slot.SlotState.Full);
    }
  }

  void ZoomOutComplete() {
    if (active) {
      ZoomIn();
    }
  }

  /// <summary>
  /// The copy pops from 0.5 to 1.3 scale in 0.3s, settles to 1 in the next 0.3s, then from 0.6s
  /// flies to its parent's origin; dragging stays blocked until it lands.
  /// </summary>
  internal void Collect(Vector3 startPosition) {
    canDrag = false;
    dragImage.gameObject.SetActive(true);
    dragImage.transform.position = startPosition;
    float startScale = 0.5f;
    float targetScale = 1.3f;
    dragImage.transform.localScale = new Vector3(startScale, startScale, startScale);
    LeanTween.scale(dragImage.gameObject, new Vector3(targetScale, targetScale, targetScale), 0.3f).setEaseOutBack();
    LeanTween.scale(dragImage.gameObject, Vector3.one, 0.3f).setDelay(0.3f).setEaseOutBack();
    LeanTween.moveLocal(dragImage.gameObject, Vector3.zero, Config.inventoryItemCollectTime).setDelay(0.6f).setEase(LeanTweenType.easeOutSine).setOnComplete(CollectionComplete);
  }

  public void SetPostion(Vector3 position) {
    transform.localPosition = position;
  }

  /// <summary>
  /// Counts the collected unit, shows the label with auto-close and the item image, then notifies
  /// the inventory.
  /// </summary>
  void CollectionComplete() {
    Add();
    canDrag = true;
    slot.Open(true);
    image.gameObject.SetActive(true);
    dragImage.gameObject.SetActive(false);
    inventory.CollectionComplete(this);
  }
}
