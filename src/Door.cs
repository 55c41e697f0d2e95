/*
 * A door dragged with the mouse: pressing records the screen positions of the start and end marker
 * objects and raises Start, and releasing raises Stop when enabled.
 */
using UnityEngine;

public class Door : BaseComponent
{
    [Space(10)]
    [Header("Door Settings")]
    [Space(10)]
    public GameObject startPoint;
    public GameObject endPoint;
	private Vector3 screenPoint;
    private Vector3 startPosition;
    private Vector3 endPosition;
    private Vector3 direction;
    private float distance;
    public float startAngle;
    public float endAngle;
    public float smoothing = 0.1f;
    private float currentAngle;
    internal bool dragging = false;

    /// <summary>
    /// Overridden with an empty body, so nothing runs when BaseComponent.Start calls Init.
    /// </summary>
    internal override void Init()
    {
        
    }

    void OnMouseDown()
    {
        dragging = true;
        screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);
        startPosition = Camera.main.WorldToScreenPoint(startPoint.transform.position);
        endPosition = Camera.main.WorldToScreenPoint(endPoint.transform.position);
        direction = endPosition - startPosition;
        distance = direction.magnitude;
        startPosition = Input.mousePosition;
        endPosition = startPosition + (direction * distance);
        print(startPosition + ", " + endPosition);
        DispatchEvent(ComponentEventType.Start);
    }

    void OnMouseUp()
    {
        // Dragging is cleared even when disabled, but Stop is only dispatched while enabled.
        dragging = false;
        if (!isEnabled)
        {
            return;
        }
        DispatchEvent(ComponentEventType.Stop);
    }

    void Update()
    {
        if (!doUpdate)
        {
            return;
        }
    }

    void UpdateProgress()
    {
        // Maps the angle linearly onto 0 to 1; for example, startAngle 0, endAngle 90 and
        // currentAngle 45 give progress 0.5.
        progress = (currentAngle - startAngle) / (endAngle - startAngle);
        currentProgress = progress;
        UpdateValue();
    }

    void UpdateValue(bool dispatch = true)
    {
        // Linear mapping then clamp: progress 0.5 with a range of 0 to 100 gives 50.
        value = minValue + (maxValue - minValue) * progress;
        value = Mathf.Clamp(value, minValue, maxValue);
        if (dispatch)
        {
            DispatchEvent(ComponentEventType.Update);
        }
    }
}
