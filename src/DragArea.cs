/*
 * A drag surface that reports mouse movement as per-frame Update events with a vector payload. It
 * answers a tap without movement with a short push and pull.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragArea : BaseComponent
{
    private bool isDragging;
    private bool moved;
	private Vector3 startPosition;
    [SerializeField]
    private float sensitivity = 1f;
    public float reactPower = 1f;

    void OnMouseDown()
    {
        if (Level.instance.IsPointerOverUIObject())
        {
            return;
        }
        isDragging = true;
        moved = false;
        startPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);
        DispatchEvent(ComponentEventType.Start);
    }

    void OnMouseUp()
    {
        isDragging = false;
        if (Level.instance.IsPointerOverUIObject())
        {
            return;
        }
        DispatchEvent(ComponentEventType.Stop);
        // A release counts as a tap only if no frame's scaled movement exceeded 3 units.
        if (!moved) {
            React();
        }
    }

    void React() {
        // Sends +300 times reactPower on x, then the opposite 0.2 seconds later, so listeners see
        // a nudge that nets to zero.
        DispatchEvent(ComponentEventType.Update, new Vector3(300f * reactPower, 0f, 0f));
        Invoke("ReactBack", 0.2f);
    }

    void ReactBack() {
        DispatchEvent(ComponentEventType.Update, new Vector3(-300f * reactPower, 0f, 0f));
    }

    void Update()
    {
        if (isDragging)
        {

            var newPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);
            var diff = (newPosition - startPosition) * sensitivity;
            // Resetting the origin each frame makes diff the movement since the last frame, not
            // since the press.
            startPosition = newPosition;
            if (diff.magnitude > 3) {
                moved = true;
            }
            DispatchEvent(ComponentEventType.Update, diff);
        }
    }
}
