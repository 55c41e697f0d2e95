/*
 * A talking character that shows a state-dependent line when clicked and can receive an item from
 * the inventory. Init subscribes to inventory events, which re-enable its hint once the wanted
 * item is collected, and OnDestroy unsubscribes.
 */
using UnityEngine;
using System;

public class Character : BaseComponent {

    public int state = 0;
    public bool gotItem = false;
    public bool shouldEnableHintOnItemCollect = false;
    public bool disableHintOnGiveItem = true; 
    public string itemToGive = string.Empty;

    internal override void Init() {
        base.Init();
        EventManager.OnInventoryEvent += HandleInventoryEvent;
    }

    private void OnDestroy()
    {
        EventManager.OnInventoryEvent -= HandleInventoryEvent;
    }

    void HandleInventoryEvent(EventManager.InventoryEventType type, InventoryItem item)
    {
        if (type == EventManager.InventoryEventType.Collect && item.type == itemToGive && shouldEnableHintOnItemCollect) {
            hintEnabled = true;
        }
    }

    public void OnMouseDown() {
        if (Level.instance.IsPointerOverUIObject()) {
            return;
        }
        Interact();
    }

    internal virtual void Interact() {
        Say();
        // The hint stays on only while the item has not been given and the inventory holds a slot
        // of itemToGive (slot index above -1).
        hintEnabled = !gotItem && Inventory.instance.GetSlotPositionOfType(itemToGive) > -1;
        DispatchEvent(ComponentEventType.Action);
        Sounds.instance.Play("Click", 0.8f);
    }

    public void SetState(int s = 0)
    {
        state = s;
        if (disableHintOnGiveItem) {
            hintEnabled = !gotItem;
        }
    }

    internal void Say() {
        // The text key is componentId plus state, so componentId Guard in state 1 looks up Guard1;
        // NULL_TEXT means no line, and nothing is shown.
        string words = Language.GetText(componentId + state);
        if (words != Language.NULL_TEXT) {
            LevelUI.instance.DisplayMessage(words);
        }
    }

    internal void Get(string itemId)
    {
        if (itemId == null || itemId == string.Empty)
        {
            return;
        }
        Inventory.instance.CollectItem(itemId, Utils.WorldToCanvasPosition(gameObject.transform.position), false, false);
    }

    internal bool Give(string itemId = "")
    {
        // An empty argument keeps the configured itemToGive; the give succeeds only when the
        // selected inventory item matches it.
        itemToGive = itemId == string.Empty ? itemToGive : itemId;
        if (Inventory.instance.GetSelectedItemType() == itemToGive)
        {
            gotItem = true;
            if (disableHintOnGiveItem) {
                hintEnabled = false;
            }
            DispatchEvent(ComponentEventType.Give);
            Level.instance.HintEvent(this);
            // Invoke calls the sound method by name after 0.8 seconds.
            Invoke("PlayGiveObjectSound", 0.8f);
            return true;
        } else {
            return false;
        }
    }

    void PlayGiveObjectSound() {
        Sounds.instance.Play("GiveObject", 0.6f);
    }
    
}
