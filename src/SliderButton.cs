/*
 * Draggable button that slides along two joined segments: positive progress measures from
 * startPosition toward endPosition, and negative progress measures toward endPositionPrev, so
 * progress spans -1 to 1. Mouse down records the drag baseline and dispatches Start. Each Update
 * while dragging turns the mouse's screen delta into a local-space step, projects it onto the
 * active segment, recomputes and clamps progress, and dispatches Update through UpdateValue. Mouse
 * up dispatches Stop. A listener such as SliderView can move the three endpoints and call
 * RecalculateDistAndDir to chain segments together.
 */
using UnityEngine;

public class SliderButton : BaseComponent
{
    internal Vector3 offset;
    internal Vector3 screenPoint;

    [Space(10)]
    [Header("Slider Settings")]
    [Space(10)]
    public Vector3 targetPosition;
    public Vector3 startPosition;
    public Vector3 endPosition;
    /// <summary>
    /// Far end of the segment behind startPosition; negative progress is measured toward it.
    /// </summary>
    public Vector3 endPositionPrev;
    public Vector3 direction;
    public Vector3 directionPrev;
    internal Vector3 velocity = Vector3.zero;
    internal bool dragging;
    public bool snap;
    public bool splitSnap;
    /// <summary>
    /// Number of evenly spaced snap stops built in Init when splitSnap is set.
    /// </summary>
    public int splitParts = 2;
    float progressTreshold = 0.01f;
    public float reactionSize = 0.009f;
    float reactionSpeed = 0.2f;
    public float smoothing = 0.1f;
    [HideInInspector]
    public bool reactToTap;
    bool moved;
    float startProgress;
    float tapSmoothing;
    public Vector3 tapStartPosition;
    public Vector3 tapEndPosition;
    [HideInInspector]
    public int snapPositon;
    /// <summary>
    /// Per-axis scale from screen-pixel deltas (already multiplied by deltaTime) to local-space
    /// movement.
    /// </summary>
    public Vector3 movementCoefficient = new Vector3(0.025f, 0.025f, 0.025f);

    /// <summary>
    /// When false, horizontal mouse movement drives local Z instead of local X, for sliders laid
    /// along the Z axis.
    /// </summary>
    public bool isOrientationXY = true;

    /// <summary>
    /// Cached lengths of the forward and backward segments, refreshed by RecalculateDistAndDir;
    /// progress divides by them.
    /// </summary>
    internal float distance;
    internal float distancePrev;

    public float[] snapPositions;

    /// <summary>
    /// Segment vectors must be computed first because UpdateProgress divides by the direction's
    /// length. Progress is then read from the current transform: a button placed 0.5 units along a
    /// 2-unit forward segment starts at progress 0.25. That ratio is a length, so it is never
    /// negative here.
    /// </summary>
    internal override void Init()
    {
        base.Init();
        RecalculateDistAndDir();

        if (splitSnap)
        {
            snapPositions = new float[splitParts];
            // Stops are fractions of the segment, e.g. splitParts 5 gives a spacing of 0.25 and
            // stops 0, 0.25, 0.5, 0.75, 1.
            float difference = 1.0f / (splitParts - 1);
            for (int i = 0; i < snapPositions.Length; i++)
            {
                snapPositions[i] = difference * i;
            }
        }

        UpdateProgress();
    }

    /// <summary>
    /// Also puts targetPosition back on startPosition. Update copies targetPosition into the
    /// transform every frame, so a button that is not being dragged jumps there. SliderView calls
    /// this right after shifting the endpoints, when the new start is the old end the button has
    /// just reached.
    /// </summary>
    public void RecalculateDistAndDir()
    {
        targetPosition = startPosition;
        direction = endPosition - startPosition;
        directionPrev = endPositionPrev - startPosition;
        distance = direction.magnitude;
        distancePrev = directionPrev.magnitude;
    }

   

    private void OnMouseDown()
    {
        if (Level.instance.IsPointerOverUIObject())
        {
            return;
        }
        dragging = true;
        moved = false;
        startProgress = progress;

        screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);

        // Offset between the button's local position and the mouse's world point, taken at the
        // button's screen depth and mapped into parent space.
        offset = gameObject.transform.localPosition - gameObject.transform.parent.InverseTransformPoint(Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z)));

        // Baseline for the per-frame mouse delta in Update; resetting it here keeps the first
        // dragged frame from using the previous drag's last mouse position.
        currentScreenPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);

        DispatchEvent(ComponentEventType.Start);
    }

    Vector3 currentScreenPos;

    /// <summary>
    /// dragging is cleared before the isEnabled check, so a disabled slider still stops following
    /// the mouse; only an enabled one plays the sound and dispatches Stop.
    /// </summary>
    private void OnMouseUp()
    {
        dragging = false;
        if (!isEnabled) return;

        Sounds.instance.Play("Woosh", 0.6f);

        moved = false;

        DispatchEvent(ComponentEventType.Stop);
    }

    /// <summary>
    /// Disabling also ends any drag, so Update stops applying mouse movement.
    /// </summary>
    public override void OnEnabled(bool flag)
    {
        base.OnEnabled(flag);
        if (!flag)
        {
            dragging = false;
        }
    }

    /// <summary>
    /// Only sets the goal; without instant, the button moves there on the next Update, as long as
    /// doUpdate is true. It uses the forward segment only, so a negative progress places the target
    /// behind startPosition along the forward direction rather than toward endPositionPrev.
    /// </summary>
    internal void SetPositionFromProgress(bool instant = false)
    {
        targetPosition = startPosition + (endPosition - startPosition) * progress;
        if (instant)
        {
            gameObject.transform.localPosition = targetPosition;
        }
    }

    /// <summary>
    /// Both values become a distance ratio over the forward length, so they are zero or positive.
    /// </summary>
    void UpdateProgress()
    {
        progress = (gameObject.transform.localPosition - startPosition).magnitude / direction.magnitude;
        currentProgress = (gameObject.transform.localPosition - startPosition).magnitude / direction.magnitude;
        UpdateValue();
    }

    /// <summary>
    /// Runs only while doUpdate is true; SliderView clears it to freeze the button after a skip.
    /// </summary>
    void Update()
    {
        if(!doUpdate)
        {
            return;
        }

        if (dragging)
        {
            Vector3 point = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
            // Screen delta scaled by frame time, e.g. a 100-pixel move at deltaTime 0.02 gives 2
            // before the per-axis factors.
            Vector3 movement = ((point - currentScreenPos) * Time.deltaTime);

            // The nearest projected point on either segment is used as a per-axis multiplier, so
            // the step grows with that point's local coordinates, and an axis where it is zero
            // gets no movement.
            Vector3 closestPoints = GetClosestPoints();

            Vector3 currentMovement;

            if (isOrientationXY)
            {
                currentMovement = new Vector3(movement.x * closestPoints.x * movementCoefficient.x, movement.y * closestPoints.y * movementCoefficient.y, movement.z * closestPoints.z * movementCoefficient.z);

            }
            else
            {
                // Screen X feeds local Z here. Screen Z, which is constant during a drag, feeds
                // local X.
                currentMovement = new Vector3(movement.z * closestPoints.z * movementCoefficient.z, movement.y * closestPoints.y * movementCoefficient.y, movement.x * closestPoints.x * movementCoefficient.x);
            }
      
                // The step is applied from the current transform and then constrained: positive
                // progress projects onto the forward segment and negative progress onto the
                // backward one. At exactly 0 the target stays unprojected, so the next frames can
                // go either way.
                targetPosition = transform.localPosition + currentMovement;

            
            // Project target point onto the line withc endpoints start,end

            if (progress > 0)
            {
                targetPosition = Vector3.Project(targetPosition - startPosition, endPosition - startPosition) + startPosition;
            }
            else if (progress < 0)
            {
                targetPosition = Vector3.Project(targetPosition - startPosition, endPositionPrev - startPosition) + startPosition;
            }

            // Calculate distance between target position and end points
            float targetPositionToStartDist = (targetPosition - startPosition).magnitude;
            float targetToEndDist = (targetPosition - endPosition).magnitude;
            float targetToEndPrevDist = (targetPosition - endPositionPrev).magnitude;

            // The distance to each far end, normalized by that segment's length; the smaller one
            // shows which segment the target is on. Example: forward length 2, collinear backward
            // length 1, target 0.5 along the forward side gives dist1 = 1.5/2 = 0.75 and dist2 =
            // 1.5/1 = 1.5, so the forward side wins and progress is 0.25.
            float dist1 = targetToEndDist / (startPosition - endPosition).magnitude;
            float dist2 = targetToEndPrevDist / (startPosition - endPositionPrev).magnitude;

            // Progress starts as the forward ratio and becomes negative over the backward length
            // when the backward end is relatively nearer; on a tie it stays positive.
            progress = targetPositionToStartDist / distance;

            if (dist1 > dist2)
            {
                progress = -(targetPositionToStartDist / distancePrev);
            }

            if (dist1 < dist2) // If target position is closer to the current end point
            {
                // The target is farther from the end than the segment is long and nearer the start
                // than the end, so it has overshot behind the start; it is clamped to the start
                // with progress 0.
                if (targetToEndDist > distance && targetPositionToStartDist < targetToEndDist)
                {
                    progress = 0;
                    targetPosition = startPosition;
                }
                else if (progress > 1 && targetToEndDist < targetPositionToStartDist)
                {
                    // Past the far end, the target is clamped to endPosition at exactly 1, which
                    // meets SliderView's 1 - threshold check.
                    progress = 1;
                    targetPosition = endPosition;
                }
            }
            else if (dist1 > dist2) // If target position is closer to the previous end point
            {
                // Mirror of the forward clamps on the backward segment, with limits 0 and -1.
                if (targetToEndPrevDist > distancePrev && targetPositionToStartDist < targetToEndPrevDist)
                {
                    progress = 0;
                    targetPosition = startPosition;
                }
                else if (progress < -1 && targetToEndPrevDist < targetPositionToStartDist)
                {
                    progress = -1;
                    targetPosition = endPositionPrev;
                }
            }

            // Dispatches Update every dragged frame; SliderView reacts there and may rewrite the
            // endpoints in the middle of a drag.
            UpdateValue();
            // Becomes the baseline for the next frame's delta, so each frame moves by the mouse's
            // change only.
            currentScreenPos = point;
        }
        // Move slider button
        gameObject.transform.localPosition = targetPosition;
        // Update direction and progress
        float currentDist = (gameObject.transform.localPosition - startPosition).magnitude;
        // Taken from the actual transform, and its sign follows progress: 0.3 units onto a
        // 0.6-unit backward segment gives -0.5.
        currentProgress = currentDist / distance;

        if (progress < 0)
        {
            currentProgress = -currentDist / distancePrev;
        }
    }

    /// <summary>
    /// Sets only the target and progress, between a disable and a re-enable. The transform reaches
    /// startPosition on the next Update, and value keeps its old number until UpdateValue runs
    /// again.
    /// </summary>
    public void ReturnToStart()
    {
        Enable(false, true);
        targetPosition = startPosition;
        progress = 0;
        Enable(true, true);
    }

    /// <summary>
    /// Moves the button at once and zeroes progress and value without dispatching an event. Passing
    /// false sets dragging to true.
    /// </summary>
    public void ResetPosition(bool stopDragging = true)
    {
        dragging = !stopDragging;
        this.transform.localPosition = targetPosition = startPosition;
        this.progress = this.value = 0;
    }

    /// <summary>
    /// Maps progress linearly onto minValue..maxValue and then clamps: with 0..10, progress 0.3
    /// gives 3 and progress -0.5 gives 0.
    /// </summary>
    private void UpdateValue(bool dispatch = true)
    {
        value = minValue + (maxValue - minValue) * progress;
        value = Mathf.Clamp(value, minValue, maxValue);
        if (dispatch)
        {
            DispatchEvent(ComponentEventType.Update);
        }
    }

    /// <summary>
    /// Returns a point, not distances. It starts from the target, takes the forward-segment
    /// projection when that lies within 999 units, and then takes the backward projection only if
    /// it is nearer still.
    /// </summary>
    private Vector3 GetClosestPoints()
    {
        Vector3 closestPoints = new Vector3();
        closestPoints = this.targetPosition;

        float distance = 999f;

        Vector3 projectedPos = Vector3.Project(this.targetPosition - startPosition, endPosition - startPosition) + startPosition;

        if(Vector3.Distance(projectedPos, targetPosition) < distance)
        {
            closestPoints = projectedPos;
            distance = Vector3.Distance(projectedPos, targetPosition);

            projectedPos = Vector3.Project(this.targetPosition - startPosition, endPositionPrev - startPosition) + startPosition;

            if (Vector3.Distance(projectedPos, targetPosition) < distance)
            {
                closestPoints = projectedPos;
            }
        }

        return closestPoints;
    }
}
