/*
 * Raises an Action event and a hint check whenever the inventory reports the configured event type
 * for the configured item, listening only while the component is enabled.
 */
using UnityEngine;
using System;

public class InventoryReactor : BaseComponent {

    public EventManager.InventoryEventType eventType;
    public string itemId;

    void OnEnable() {
        EventManager.OnInventoryEvent += HandleInventoryEvent;
    }

    void OnDisable() {
        EventManager.OnInventoryEvent -= HandleInventoryEvent;
    }

    void HandleInventoryEvent(EventManager.InventoryEventType type, InventoryItem item)
    {
        if (type == eventType && item.type == itemId) {
            React();
        }
    }

    void React() {
        DispatchEvent(ComponentEventType.Action);
        Level.instance.HintEvent(this);
    }
}
