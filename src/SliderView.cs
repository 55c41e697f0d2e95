/*
 * Puzzle that leads a SliderButton along a chain of waypoints. Init copies the waypoint local
 * positions onto a stack, so they pop in order. On each Update event from the button with id
 * sliderId, the button can be sent back to its start when a blocker's progress is between 0 and
 * 0.5 and the button is on the matching blocked segment. Near progress 1 or -1, the button's three
 * endpoints shift one waypoint forward or back, and points move between the two stacks. A Stop
 * event completes the puzzle once the chain is used up and the button rests at its final end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SliderView : Puzzle
{
    public Transform[] sliderPosTransforms;
    public Transform blockedLineStart1;
    public Transform blockedLineEnd1;
    public Transform blockedLineStart2;
    public Transform blockedLineEnd2;

    public Slider blocker;
    public Slider blocker2;


    [Header("Custom view properties")]
    public string sliderId = "sliderButton0011";
    public bool hasBlockedLines = true;

    Vector3[] endPoints;

    /// <summary>
    /// Copies of the button's endpoints after each shift; they stay zero vectors until the first
    /// shift in HandleSliderMove.
    /// </summary>
    Vector3 currentEndPoint;
    Vector3 currentStartPoint;
    Vector3 currentPrevPoint;
   
    /// <summary>
    /// nextPointsStack holds waypoints not yet reached, with the next one on top;
    /// previousPointsStack holds the endPositionPrev values left behind, so a backward shift can
    /// restore them.
    /// </summary>
    Stack<Vector3> nextPointsStack = new Stack<Vector3>();
    Stack<Vector3> previousPointsStack = new Stack<Vector3>();

    public SliderButton sliderButton;

    public Transform endPositionTransform;

    Vector3 blockedPointStart1;
    Vector3 blockedPointEnd1;

    Vector3 blockedPointStart2;
    Vector3 blockedPointEnd2;

    /// <summary>
    /// Margin on the ±1 progress limits at which a segment shift is triggered.
    /// </summary>
    float sliderThreshold = 0.01f;

    internal override void Init()
    {
        base.Init();
       
        endPoints = new Vector3[sliderPosTransforms.Length];

        for(int i = 0; i < endPoints.Length; i++)
        {
            endPoints[i] = sliderPosTransforms[i].transform.localPosition;
        }



        // Push items onto the next points stack in reverse so the chain isn't reversed
        for (int i = endPoints.Length - 1; i >= 0; i--)
        {
            // With waypoints A, B, C the pushes go C, B, A, so the first Pop in HandleSliderMove
            // yields A.
            nextPointsStack.Push(endPoints[i]);
        }



        // Without blocked lines these points stay zero vectors.
        if (hasBlockedLines)
        {
            blockedPointStart1 = blockedLineStart1.localPosition;
            blockedPointEnd1 = blockedLineEnd1.localPosition;

            blockedPointStart2 = blockedLineStart2.localPosition;
            blockedPointEnd2 = blockedLineEnd2.localPosition;
        }

    }

    /// <summary>
    /// Events from other component ids, and Start events, are ignored.
    /// </summary>
    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
    {
        if (component.componentId == sliderId)
        {

            if (evt == BaseComponent.ComponentEventType.Update)
            {
                HandleSliderMove((SliderButton)component);
            }
            else if(evt == BaseComponent.ComponentEventType.Stop)
            {
                CheckPuzzleComplete((SliderButton)component);
            }
        }
    }

    private void CheckPuzzleComplete(SliderButton slider)
    {
        // Requires every waypoint to be used, so the button is on the last segment, and at least
        // 0.99 progress at release.
        if(!isComplete && slider.progress >= 0.99f&& nextPointsStack.Count == 0)
        {
            OnComplete();
        }
    }

    private void HandleSliderMove(SliderButton slider)
    {
        // Blocking is checked only when both blockers are assigned.
        if (blocker != null && blocker2 != null)
        {

            // Moving right towards the blocked point

            if (blocker.progress >= 0.0f && blocker.progress <= 0.5f)  // No 1 blocker is open
            {

                if (currentStartPoint == blockedPointStart1)
                {
                    print("Blocked slider is between start point: " + currentStartPoint + ", and end point: " + blockedPointEnd1);
                    // On the forward segment from start1 to end1 while blocker 1 is in that range,
                    // reaching 20% of the way sends the button back to start1.
                    if (currentEndPoint == blockedPointEnd1 && slider.progress >= 0.2)
                    {
                        slider.ReturnToStart();
                    }
                }
                // Moving left away from blocked point
                else if (currentStartPoint == blockedPointEnd1)
                {
                    // Mirror case: starting at end1 and moving back toward start1 past -0.2 sends
                    // the button back to end1.
                    if (currentPrevPoint == blockedPointStart1 && slider.progress <= -0.2f)
                    {
                        slider.ReturnToStart();
                    }
                }
            }


            if (blocker2.progress >= 0.0f && blocker2.progress <= 0.5f) // No 2 blocker is open
            {

                // Moving right towards the blocked point
                if (currentStartPoint == blockedPointStart2)
                {

                    if (currentEndPoint == blockedPointEnd2 && slider.progress >= 0.2)
                    {
                        slider.ReturnToStart();
                    }

                }
                // Moving left away from blocked point
                else if (currentStartPoint == blockedPointEnd2)
                {
                    if (currentPrevPoint == blockedPointStart2 && slider.progress <= -0.2f)
                    {
                        slider.ReturnToStart();
                    }

                }
            }

        }

        // Forward shift with endpoints prev P, start S, end E: P is pushed onto
        // previousPointsStack, and the endpoints become prev S, start E, end = next waypoint. The
        // button is at E, so progress recomputes from about 1 to about 0 on the next frame.
        if (slider.progress >= 1 - sliderThreshold)
        {
            if (nextPointsStack.Count > 0)
            {
                previousPointsStack.Push(slider.endPositionPrev);


                slider.endPositionPrev = slider.startPosition;
                slider.startPosition = slider.endPosition;
                slider.endPosition = nextPointsStack.Pop();
                slider.RecalculateDistAndDir();

                currentStartPoint = slider.startPosition;
                currentEndPoint = slider.endPosition;
                currentPrevPoint = slider.endPositionPrev;


            }
        }
        else if (slider.progress <= -1 + sliderThreshold)
        {
            // Backward shift, the mirror of the forward one: E goes back onto nextPointsStack, and
            // the endpoints become end S, start P, prev = popped point.
            if (previousPointsStack.Count > 0)
            {
                nextPointsStack.Push(slider.endPosition);

                slider.endPosition = slider.startPosition;
                slider.startPosition = slider.endPositionPrev;
                slider.endPositionPrev = previousPointsStack.Pop();
                slider.RecalculateDistAndDir();

                currentStartPoint = slider.startPosition;
                currentEndPoint = slider.endPosition;
                currentPrevPoint = slider.endPositionPrev;
            }
        }

    }

    /// <summary>
    /// doUpdate is cleared first; otherwise the button's next Update would overwrite the placed
    /// position with its targetPosition.
    /// </summary>
    public override void SkipPuzzle()
    {
        base.SkipPuzzle();
	    
        if(!isComplete)
        {
            sliderButton.doUpdate = false;
            sliderButton.transform.localPosition = endPositionTransform.localPosition;
            OnComplete();
        }
    }
}
