/*
 * Shared base for clickable scene components. On Start it finds or adds a collider, resolves each
 * listener GameObject to its IComponentEventReceiver, defaults componentId to the GameObject name
 * and runs the Init hook. Subclasses turn input into progress and value and call DispatchEvent,
 * which passes the event to the resolved receivers and, for every type except Update, to the level
 * hint system. Enable and Activate together decide whether the collider, and so mouse input, is
 * live.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;

public class BaseComponent : MonoBehaviour {

    /// <summary>
    /// Update fires continuously during drags; every other type is treated as a discrete event and
    /// also reaches the level hint check in DispatchEvent.
    /// </summary>
    public enum ComponentEventType { Start, Stop, Update, Snap, Action, Enter, Exit, Give}

    [Space(10)]
    [Header ("Base Component Settings")]
    [Space(10)]
    public GameObject[] listeners; // See wich scripts listen to this
    /// <summary>
    /// Filled in Start in the same order as listeners; an entry stays null when that GameObject has
    /// no receiver, and DispatchEvent skips such entries.
    /// </summary>
    public IComponentEventReceiver[] listenerScripts;
    public bool isUI; // Does it react to gestures as well or just objects?
    public bool disableHintOnTap;
    [HideInInspector]
    public new Collider collider;
    public Vector2 colliderScale = new Vector2();
    public Vector2 colliderOffset = new Vector2();
    public float progress; // 0 to 1
    public float currentProgress; // Current position on timeline between 0 and 1. Useful for events!
    public float value; // Final value between min & max.
    public float minValue;
    /// <summary>
    /// Subclasses map progress linearly into this range and clamp it, so with minValue 0 and
    /// maxValue 100 a progress of 0.25 yields value 25.
    /// </summary>
    public float maxValue = 100f;
    public string componentId;
    private MeshRenderer mesh;
    public bool isEnabled = true;
    public bool isActivated = true;
    public bool doUpdate = true;
    public bool hasHint = true;
    public bool hintEnabled = true;
    
    void Start()
    {
        // Reuses an existing collider of any shape; a BoxCollider is added only when none exists,
        // so mouse events can reach this object.
        collider = gameObject.GetComponent<Collider>();
        if (collider == null)
        {
            collider = gameObject.AddComponent<BoxCollider>();
        }
        UpdateCollider();
        listenerScripts = new IComponentEventReceiver[listeners.Length];
        for (var i = 0; i < listeners.Length; i++)
        {
                listenerScripts[i] = listeners[i].GetComponent<IComponentEventReceiver>();
        }

        if (componentId == null || componentId == string.Empty)
        {
            componentId = gameObject.name;
        }

        // A view is initialised by its level (Level.Init), once per level start.
        if (!(this is View))
        {
            Init();
        }
        
    }

    // Communicate with any listeners...
    internal void DispatchEvent(ComponentEventType type)
    {
        // listenerScripts is only built in Start, so events raised before then go nowhere, not
        // even to the hint system.
        if (listenerScripts == null) {
            return;
        }
        for (var i = 0; i < listenerScripts.Length; i++)
        {
            if (listenerScripts[i] != null) {
                listenerScripts[i].ReceiveComponentEvent(this, type, value);
            }
        }
        // Discrete events also notify the level hints; any exception from that call is ignored, so
        // a failing hint update never interrupts the caller.
        if (type != ComponentEventType.Update) { 
            try {
                Level.instance.HintEvent(this);
            } catch (Exception) {
            }
        }
    }

    /// <summary>
    /// Same dispatch, with a vector payload instead of the float value; the overload below passes a
    /// string.
    /// </summary>
    internal void DispatchEvent(ComponentEventType type, Vector3 val)
    {
        if (listenerScripts == null)
        {
            return;
        }
        for (var i = 0; i < listenerScripts.Length; i++)
        {
            if (listenerScripts[i] != null)
            {
                listenerScripts[i].ReceiveComponentEvent(this, type, val);
            }
        }
        if (type != ComponentEventType.Update)
        {
            try
            {
                Level.instance.HintEvent(this);
            }
            catch (Exception)
            {
            }
        }
    }

    internal void DispatchEvent(ComponentEventType type, string val)
    {
        if (listenerScripts == null)
        {
            return;
        }
        for (var i = 0; i < listenerScripts.Length; i++)
        {
            if (listenerScripts[i] != null)
            {
                listenerScripts[i].ReceiveComponentEvent(this, type, val);
            }
        }
        if (type != ComponentEventType.Update)
        {
            try
            {
                Level.instance.HintEvent(this);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Disabling with keepUpdating true blocks input through the collider but leaves doUpdate set;
    /// OnEnabled lets subclasses drop a drag in progress.
    /// </summary>
    public void Enable(bool flag = true, bool keepUpdating = true)
    {
        isEnabled = flag;
        doUpdate = keepUpdating;
        UpdateCollider();
        OnEnabled(isEnabled);
    }

    public void Activate(bool flag)
    {
        isActivated = flag;
        UpdateCollider();
    }

    private void UpdateCollider()
    {
        if (collider != null)
        {
            // The collider is live only when both flags are true, so either Enable(false) or
            // Activate(false) blocks mouse events.
            collider.enabled = isActivated && isEnabled;
        }
    }

    public virtual void OnEnabled(bool flag)
    {

    }

    internal virtual void Init()
    {

    }

    public virtual void Finish()
    {

    }

    public void Kill(bool instant = true)
    {
        Enable(false, true);
        if (instant) {
            Destroy(gameObject);
        } else {
            // Because Enable(false) has already turned off the collider, the object takes no
            // clicks while its alpha tweens to zero over 0.2 seconds before KillEffectComplete
            // destroys it.
            gameObject.GetComponent<Renderer>().material = Main.instance.settings.fadeMaterial;
            LeanTween.alpha(gameObject, 0f, 0.2f).setOnComplete(KillEffectComplete);
        }
    }

    void KillEffectComplete()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Is the pointer over an UI game object right now?
    /// If ui is set to true, the return value is always false
    /// </summary>
    public static bool IsPointerOverUIObject(bool ui = false)
    {
        if (ui) {
            return false;
        }
        // the ray cast appears to require only eventData.position.
        var eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        // RaycastAll fills results with every event-system target under the mouse, and any hit
        // counts as over UI.
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

        return results.Count > 0;
    }

}
