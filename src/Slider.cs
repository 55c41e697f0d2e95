/*
 * A handle dragged along the straight segment from startPosition to endPosition in its parent's
 * local space. While dragging, Update projects the mouse onto that segment, clamps it to the ends,
 * sets progress and value and dispatches Update, and the transform then eases toward
 * targetPosition. A release without movement plays a short tween that nudges the handle and brings
 * it back; a moved release may snap to the nearest snap position. Init sets the segment length
 * that progress divides by.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class Slider : BaseComponent {
    
    internal Vector3 offset;
    internal Vector3 screenPoint;

    [Space(10)]
    [Header("Slider Settings")]
    [Space(10)]
    public Vector3 targetPosition;
	public Vector3 startPosition;
    public Vector3 endPosition;
    public Vector3 direction;
	internal bool dragging = false;
    public bool snap;
    public bool splitSnap;
    [HideInInspector]
    public bool reactToTap;
    private bool moved;
    /// <summary>
    /// Progress at the last point where movement was detected; used with progressTreshold to decide
    /// whether the press was a drag.
    /// </summary>
    private float startProgress;
    /// <summary>
    /// Holds smoothing while a tap tween runs, since smoothing is set to 0 during it.
    /// </summary>
    private float tapSmoothing;
    public Vector3 tapStartPosition;
    public Vector3 tapEndPosition;
    [HideInInspector]
    public int snapPositon;
    internal float distance;
    private float progressTreshold = 0.01f;
    public float reactionSize = 0.009f;
    private float reactionSpeed = 0.2f;
    public float[] snapPositions;
    internal Vector3 velocity = Vector3.zero;
    public float smoothing = 0.1f;
    public string soundId = "Woosh";
    public int splitParts = 2;

    internal override void Init()
    {
        targetPosition = transform.localPosition;
        direction = endPosition - startPosition;
        distance = direction.magnitude;
        if (splitSnap) {
            snapPositions = new float[splitParts];
            // Spreads the parts evenly over 0 to 1; for example, splitParts 3 gives interval 0.5
            // and positions 0, 0.5 and 1.
            var interval = 1f / (splitParts - 1);
            for (var i = 0; i < snapPositions.Length; i++) {
                snapPositions[i] = interval * i;
            }
        }
        UpdateProgress();
    }

	void OnMouseDown()
	{
        if (Level.instance.IsPointerOverUIObject())
        {
            return;
        }
        dragging = true;
        moved = false;
        startProgress = progress;
        doUpdate = true;
        // Smoothing is 0 only while a tap tween is running, so a press then restores the saved
        // value before cancelling the tween.
        if (smoothing == 0f) {
            smoothing = tapSmoothing;
        }
        LeanTween.cancel(gameObject);
        screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);
        // The offset keeps the grab point fixed relative to the handle, so the handle does not
        // jump to the cursor on press.
        offset = gameObject.transform.localPosition - gameObject.transform.parent.InverseTransformPoint(Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z)));
        DispatchEvent(ComponentEventType.Start);
	}

	public override void Finish ()
	{
        try {
            // Places the handle straight at its target and clears velocity, so no easing remains.
            transform.localPosition = targetPosition;
		    velocity = Vector3.zero;
        } catch (Exception) {

        }
	}

	void OnMouseUp () {
        if (!dragging) {
            return;
        }
        dragging = false;
        if (!isEnabled) {
            return;
        }
        if (!moved) {
            OnTap();
        }
        if (string.IsNullOrEmpty(soundId) == false) {
            Sounds.instance.Play(soundId, 0.6f);
        }
        if (moved && snap)
        {
            DoSnap();
        }
        moved = false;
        DispatchEvent(ComponentEventType.Stop);
	}

    public override void OnEnabled(bool flag)
    {
        base.OnEnabled(flag);
        if (!flag)
        {
            dragging = false;
        }
    }
    
    public void DoSnap()
    {
        if (snapPositions == null || snapPositions.Length == 0)
        {
            return;
        }
        // 2 exceeds any gap between values in 0 to 1, so the loop keeps the nearest entry;
        // positions 0, 0.5 and 1 with progress 0.4 give gaps 0.4, 0.1 and 0.6 and snap to 0.5.
        var shortest = 2f;
        for (var i = 0; i < snapPositions.Length; i++) {
            var diff = Mathf.Abs(snapPositions[i] - progress);
            if (diff < shortest) {
                shortest = diff;
                snapPositon = i;
            }
        }
        progress = snapPositions[snapPositon];
        SetPositionFromProgress();
        DispatchEvent(ComponentEventType.Snap);
    }

    public void OnTap() {
        if (!doUpdate)
        {
            return;
        }
        // Turning off doUpdate keeps Update from fighting the tween for the transform.
        doUpdate = false;
        tapSmoothing = smoothing;
        smoothing = 0f;
        tapStartPosition = transform.localPosition;
        // Nudges toward the middle: progress 0.8 with reactionSize 0.009 aims at 0.791, and
        // progress 0.3 aims at 0.309.
        var center = progress > 0.5f ? progress - reactionSize : progress + reactionSize;
        tapEndPosition = Vector3.Lerp(startPosition, endPosition, center);
        LeanTween.moveLocal(gameObject, tapEndPosition, reactionSpeed).setEase(LeanTweenType.easeOutCubic).setOnUpdate(UpdateTapReaction).setOnComplete(GoBack);
    }

    void UpdateTapReaction(float tweenValue)
    {
        smoothing = 0f;
        UpdateProgress();
    }

    void UpdateProgress()
    {
        // Uses distance from the start, so progress is never negative and holds only while the
        // handle lies on the segment.
        progress = (gameObject.transform.localPosition - startPosition).magnitude / direction.magnitude;
        currentProgress = (gameObject.transform.localPosition - startPosition).magnitude / direction.magnitude;
        UpdateValue();
    }

    void GoBack()
    {
        LeanTween.moveLocal(gameObject, tapStartPosition, reactionSpeed).setEase(LeanTweenType.easeInCubic).setOnUpdate(UpdateTapReaction).setOnComplete(ReactionComplete);
    }

    void ReactionComplete()
    {
        // Restores normal following once the handle is back at its tap start position.
        doUpdate = true;
        smoothing = tapSmoothing;
    }

    internal void SetPositionFromProgress(bool instant = false) {
        targetPosition = startPosition + ((endPosition - startPosition) * progress);
        if (instant)
        {
            gameObject.transform.localPosition = targetPosition;
        }
    }

	void Update () {
        
		if (!doUpdate) {
			return;
		}

		if (dragging) {

            Vector3 curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
			targetPosition = gameObject.transform.parent.InverseTransformPoint(Camera.main.ScreenToWorldPoint(curScreenPoint)) + offset;
            
            // Projecting onto the segment direction discards any mouse movement across the track.
            targetPosition = Vector3.Project(targetPosition - startPosition, endPosition - startPosition) + startPosition;

            var startDistance = (targetPosition - startPosition).magnitude;
            var endDistance = (targetPosition - endPosition).magnitude;

            progress = startDistance / distance;

            // With distance 10, a point 2 behind the start has startDistance 2 and endDistance 12,
            // so it clamps to 0; a point 3 past the end gives progress 1.3 and clamps to 1.
            if (endDistance > distance && startDistance < endDistance)
            {
                progress = 0f;
                targetPosition = startPosition;
            }
            else if (progress > 1f && endDistance < startDistance)
            {
                progress = 1f;
                targetPosition = endPosition;
            }

            // Movement counts only once progress shifts by more than 0.01 from the last recorded
            // point.
            if (Mathf.Abs(progress - startProgress) > progressTreshold)
            {
                startProgress = progress;
                moved = true;
            }

            UpdateValue();
		}

        gameObject.transform.localPosition = Vector3.SmoothDamp(transform.localPosition, targetPosition, ref velocity, smoothing);

        var dist = (gameObject.transform.localPosition - startPosition).magnitude;
        // currentProgress follows the eased transform while progress follows the target, so the
        // two differ until the handle settles.
        currentProgress = dist / distance;
	}

    public void ResetPosition(bool stopDragging = true)
    {
        dragging = !stopDragging;
        transform.localPosition = targetPosition = startPosition;
        progress = value = 0f;
    }

    void UpdateValue(bool dispatch = true) {
        value = minValue + (maxValue - minValue) * progress;
        value = Mathf.Clamp(value, minValue, maxValue);
        if (dispatch){
            DispatchEvent(ComponentEventType.Update);
        }
    }
}
