/*
 * Turns raw touches into gesture events sent through EventManager, and does nothing until Init has
 * run. Each frame it first tracks a one-finger long press. It then begins a gesture when exactly
 * two fingers touch and input is enabled, and ends it as soon as fewer than two remain. While a
 * gesture is active it measures the finger spread to fire one pinch-zoom-out, and reports
 * side-by-side dragging as Moved events. Enable gates only long presses and the start of gestures,
 * not their end, and other code can read the public static inGesture flag.
 */
using UnityEngine;
using System;

public class Gestures : MonoBehaviour {

    public static Gestures instance;
    static bool inited = false;

    public static bool inGesture = false;

    static bool isEnabled;

    static float zoomOutDistanceThreshold = 100f;
    static float swipeDistanceThreshold = 50f;
    static float longPressTime = 1f;

    bool pinchZoomed;
    float startFingerDistance;
    float fingerDistance;

    float horizontalDistance;

    float pressTime;
    bool longPressed;

    public void Init() {
        instance = this;
        inited = true;
        isEnabled = true;
    }

    public static void Enable(bool flag) {
        isEnabled = flag;
    }

    public void Update() {
        if (!inited) {
            return;
        }

        UpdateGestures();
    }

    void UpdateGestures() {
        UpdateLongPress();

        if (!inGesture && Input.touchCount == 2 && isEnabled) {
            BeginGesture();
        }else if(inGesture && Input.touchCount < 2){
            EndGesture();
        }

        if (inGesture) {
            fingerDistance = GetFingerDistance();

            // pinchZoomed is reset in BeginGesture and EndGesture, so zoom-out fires at most once
            // per two-finger contact.
            if (!pinchZoomed) {
                UpdatePinch();
            }
            UpdateSwipe();
        }
    }

    // One finger held still for longPressTime fires LongPress once.
    void UpdateLongPress() {
        // A second finger, or any movement over 5 pixels in one frame, resets the timer, so the
        // hold must be continuous.
        if (Input.touchCount != 1 || !isEnabled || Input.GetTouch(0).deltaPosition.magnitude > 5f) {
            pressTime = 0f;
            longPressed = false;
            return;
        }
        pressTime += Time.deltaTime;
        if (!longPressed && pressTime >= longPressTime) {
            longPressed = true;
            EventManager.FireGestureEvent(EventManager.GestureEventType.LongPress, null);
        }
    }

    void UpdateSwipe() {
        float dist = GetHorizontalFingerDistance();
        float diff = Math.Abs(horizontalDistance - dist);
        // Moved fires only when the horizontal spread changed by under 50 since the last frame,
        // meaning the fingers moved together rather than pinching. For example, a spread going
        // from 300 to 320 gives diff 20 and fires with the first finger's x delta.
        if (diff < swipeDistanceThreshold) {
            EventManager.FireGestureEvent(EventManager.GestureEventType.Moved, Input.GetTouch(0).deltaPosition.x);
        }
        horizontalDistance = dist;
    }

    float GetHorizontalFingerDistance() {
        if (Input.touchCount != 2) {
            return 0f;
        }

        return Math.Abs(Input.GetTouch(0).position.x - Input.GetTouch(1).position.x);
    }

    void UpdatePinch() {
        if (startFingerDistance - fingerDistance > zoomOutDistanceThreshold) {
            PinchZoomOut();
        }
    }

    void PinchZoomOut() {
        pinchZoomed = true;
        EventManager.FireGestureEvent(EventManager.GestureEventType.PinchZoomOut, null);
    }

    float GetFingerDistance() {
        if (Input.touchCount != 2) {
            return 0f;
        }

        Touch touch0 = Input.GetTouch(0);
        Touch touch1 = Input.GetTouch(1);

        return (touch0.position - touch1.position).magnitude;
    }

    void BeginGesture() {
        inGesture = true;
        pinchZoomed = false;

        startFingerDistance = GetFingerDistance();
        horizontalDistance = GetHorizontalFingerDistance();
        EventManager.FireGestureEvent(EventManager.GestureEventType.BeginGesture, null);
    }

    void EndGesture() {
        inGesture = false;
        pinchZoomed = false;
        EventManager.FireGestureEvent(EventManager.GestureEventType.EndGesture, null);
    }
}
