/*
 * An object dragged within its parent's space. While it is held, the mouse position at the
 * object's screen depth, plus offset, becomes a clamped target; every frame the object eases
 * toward that target and dispatches Update.
 */
using UnityEngine;

public class Draggable : BaseComponent {

    [Space(10)]
    [Header("Draggable Settings")]
    [Space(10)]
    public Vector3 restrictionsMin;
    public Vector3 restrictionsMax;
    private Vector3 screenPoint;
    public Vector3 offset = new Vector3(0f, 0f, 0f);
    [HideInInspector]
    public Vector3 targetPosition;
    private Vector3 velocity = Vector3.zero;
    public float easing = 0.1f;
    public string soundId = string.Empty;
    [HideInInspector]
    public bool dragging = false;

    internal override void Init()
    {
        base.Init();
        // Starting the target at the current position keeps the object still until it is first
        // dragged.
        targetPosition = transform.localPosition;
    }
    void OnMouseDown()
    {
        if (string.IsNullOrEmpty(soundId) == false) {
            Sounds.instance.Play(soundId);
        }
        screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);
        dragging = true;
    }

    void OnMouseUp()
    {
        dragging = false;
    }

    void Update()
    {
        if (dragging)
        {
            targetPosition = gameObject.transform.parent.InverseTransformPoint(Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z)) + offset);
            // Each axis is clamped to its own restriction range, so equal min and max on an axis
            // locks that axis.
            targetPosition.y = Mathf.Clamp(targetPosition.y, restrictionsMin.y, restrictionsMax.y);
            targetPosition.x = Mathf.Clamp(targetPosition.x, restrictionsMin.x, restrictionsMax.x);
            targetPosition.z = Mathf.Clamp(targetPosition.z, restrictionsMin.z, restrictionsMax.z);
        }
        
        gameObject.transform.localPosition = Vector3.SmoothDamp(transform.localPosition, targetPosition, ref velocity, easing);
        // Update is dispatched every frame, whether or not the object is being dragged.
        DispatchEvent(ComponentEventType.Update);
    }

    public override void OnEnabled(bool flag)
    {
        if (!flag)
        {
            dragging = false;
        }
    }
}
