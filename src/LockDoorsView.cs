/*
 * Handles a two-piece lock followed by a card slot. While the view is open, selecting a piece in
 * the inventory enables only the matching target. Each placed piece slides in, and PiecePut counts
 * it when the slide ends. When both are in, the targets are disabled, the card target is enabled
 * and both doors swing 70 degrees. Inserting the card slides it in, then enables the lock touch
 * with hints for it and the card-lock view.
 */
using UnityEngine;

public class LockDoorsView : View {
    private static string LOCK_DOOR1 = "door1", LOCK_DOOR2 = "door2";
    private static string CARD_TARGET = "cardTarget";
    private static string CARD_ITEM = "Keycard11";
    private int piecesPlaced;
    private static float DOORS_SPEED = 1.5f;
    public View cardLockView;

    public GameObject door1, door2;
    public GameObject card;
    public Touchable pieceTarget1, pieceTarget2, cardTarget, lockTouch;
    [SerializeField] private string pieceId1 = string.Empty, pieceId2 = string.Empty;
    private bool isFirstPiecePlaced, isSecondPiecePlaced;
    private readonly float yOffset = 0.735956f;
    private int piecesRequired = 2;

    internal override void Open() {
        base.Open();
        // This subscription is paired with the removal in Close, so inventory events are handled
        // only while the view is open. An extra Open without a Close would add the handler twice.
        EventManager.OnInventoryEvent += ReceiveInventoryEvent;
    }

    internal override void Close() {
        base.Close();
        EventManager.OnInventoryEvent -= ReceiveInventoryEvent;
    }

    public void ReceiveInventoryEvent(EventManager.InventoryEventType evt, InventoryItem item) {
        if (evt == EventManager.InventoryEventType.Select) {
            // Any selected item whose type matches neither id leaves both targets unchanged.
            if (item.type == pieceId1) {
                pieceTarget1.Enable(true, true);
                pieceTarget2.Enable(false, true);
            } else if (item.type == pieceId2) {
                pieceTarget1.Enable(false, true);
                pieceTarget2.Enable(true, true);
            }
        }
    }

    public override void ReceiveComponentEvent(BaseComponent component,
        BaseComponent.ComponentEventType evt, object value) {
        base.ReceiveComponentEvent(component, evt, value);
        if (component.componentId == LOCK_DOOR1) {
            // The moved object is the Touchable's targetObject, so these ids must belong to
            // Touchable components.
            var piece = ((Touchable) component).targetObject;
            LeanTween.moveLocalZ(piece, piece.transform.localPosition.z - yOffset, 0.7f).setDelay(0.3f)
                .setEaseOutCubic().setOnComplete(PiecePut);
            // After one piece is placed, the other target is enabled if its piece is still
            // missing.
            isFirstPiecePlaced = true;
            if(!isSecondPiecePlaced)
                pieceTarget2.Enable(true, true);
        } else if (component.componentId == LOCK_DOOR2) {
            var piece = ((Touchable) component).targetObject;
            LeanTween.moveLocalZ(piece, piece.transform.localPosition.z - yOffset, 0.7f).setDelay(0.3f)
                .setEaseOutCubic().setOnComplete(PiecePut);
            isSecondPiecePlaced = true;
            if(!isFirstPiecePlaced)
                pieceTarget1.Enable(true, true);
        } else if (component.componentId == CARD_TARGET) {
            // The card moves 1.088 along local z after 0.5 s; the insert sound plays when the
            // tween starts.
            LeanTween.moveLocalZ(card, card.transform.localPosition.z - 1.088f, 0.6f).setEaseOutCubic().setDelay(0.5f)
                .setOnStart(OnKeyInsertStart).setOnComplete(CardInserted);
        }
    }

    private void CardInserted() {
        lockTouch.Enable(true, true);
        Level.instance.EnableHint(lockTouch, true);
        Level.instance.EnableHint(cardLockView, true);
    }

    private void PiecePut() {
        Sounds.instance.Play("stoneImpact", 0.5f, true, false);
        // The count rises when each slide finishes, not when the touch happens, so the doors open
        // only after the second slide ends.
        piecesPlaced++;
        if (piecesPlaced >= piecesRequired) {
            pieceTarget1.Enable(false, true);
            pieceTarget2.Enable(false, true);
            cardTarget.Enable(true, true);
            Level.instance.EnableHint(cardTarget, true);
            // Only door1's tween carries the start callback, so the cling plays once for both
            // doors.
            LeanTween.rotateAroundLocal(door1, new Vector3(0, 1, 0), 70, DOORS_SPEED).setEaseOutCubic().setDelay(0.5f)
                .setOnStart(OnPiecePlaceStart);
            LeanTween.rotateAroundLocal(door2, new Vector3(0, 1, 0), 70, DOORS_SPEED).setEaseOutCubic().setDelay(0.5f);
        }
    }

    private void OnKeyInsertStart() {
        Sounds.instance.Play("insertKey2", 0.5f, true);
    }
    
    private void OnPiecePlaceStart() {
        Sounds.instance.Play("metalCling", 0.5f, true, false);
    }
}
