/*
 * Lets the player drag an object along a path of line segments defined by points, in the parent's
 * local space. On mouse down, an offset is stored so the grab point stays under the cursor. Update
 * projects the cursor onto the nearest segment and clamps it at the segment's ends. SmoothDamp
 * then eases the object toward that target every frame, even after release.
 */
using UnityEngine;

public class BlockSlider : MonoBehaviour
{
    [Space(10), Header("Slider Settings"), Space(10)]
    public Vector3 targetPosition;
    Vector3 offset;
    Vector3	screenPoint;
    Vector3 velocity = Vector3.zero;

    public float smoothing = 0.1f;
    public bool isEnabled = true;

    public Vector3 startPosition;
    public Vector3 endPosition;
    public Vector3 direction;
    public Vector3[] points;
    /// <summary>
    /// Computed as startDistance divided by distance (the length of the first segment, measured in
    /// Start), then clamped to 0 or 1 at the ends.
    /// </summary>
    public float progress;

    bool dragging;

    int startIndex = 0;
    int endIndex = 1;

    float distance;


    void Start()
    {
        startPosition = points[0];
        endPosition = points[1];

        targetPosition = transform.localPosition;
        direction = endPosition - startPosition;
        distance = direction.magnitude;
    }

    void OnMouseDown()
    {
        if (!isEnabled)
            return;
        dragging = true;

        // The object's screen depth, reused so mouse positions convert to world points at the same
        // distance from the camera.
        screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);

        offset = gameObject.transform.localPosition -
            gameObject.transform.parent.InverseTransformPoint(Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z)));
    }

    void OnMouseUp()
    {
        // Cleared before the enabled check so a drag always ends on release.
        dragging = false;
        if (!isEnabled)
            return;


        Sounds.instance.Play("Woosh", 0.6f, true);
    }

    void Update()
    {

        if (dragging)
        {
            Vector3 curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
            targetPosition = gameObject.transform.parent.InverseTransformPoint(Camera.main.ScreenToWorldPoint(curScreenPoint)) + offset;
            targetPosition = GetClosestPoints();

            float startDistance = (targetPosition - startPosition).magnitude;
            float endDistance = (targetPosition - endPosition).magnitude;

            progress = startDistance / distance;

            // Example: start (0,0,0), end (2,0,0), distance 2, target projected to (-1,0,0).
            // startDistance is 1 and endDistance is 3, which exceeds 2 and is farther than the
            // start, so the target snaps to start with progress 0.
            if (endDistance > distance && startDistance < endDistance)
            {
                progress = 0f;                
                targetPosition = startPosition;
            }
            else
            if (progress > 1f && endDistance < startDistance)
            {
                progress = 1f;                
                targetPosition = endPosition;
            }
        }

        gameObject.transform.localPosition =
            Vector3.SmoothDamp(transform.localPosition, targetPosition, ref velocity, smoothing);

    }

    Vector3 GetClosestPoints()
    {
        Vector3 point = targetPosition;
        Vector3 proj;

        // If no projection lies within 999 units, the target is returned unchanged.
        float closestDistance = 999f;

        for (int i = 0; i < points.Length - 1; i++)
        {
            // Vector3.Project uses the whole line, so proj can lie past either end of the segment;
            // the clamp in Update handles that case.
            proj = Vector3.Project((targetPosition - points[i]), (points[(i + 1)] - points[i])) + points[i];

            if (Vector3.Distance(proj, targetPosition) < closestDistance)
            {
                // The chosen segment becomes the current start and end that Update measures
                // against.
                startPosition = points[i];
                endPosition   = points[(i+1)];
                point = proj;
                closestDistance = Vector3.Distance(proj, targetPosition);
            }
        }

        return point;
    }
}
