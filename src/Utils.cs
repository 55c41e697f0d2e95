/*
 * Static helpers for a Unity scene. They cover a Unix-epoch timestamp, disabling a tap collider,
 * mapping world points to canvas coordinates, tinting and fading UI and sprite colours, testing
 * whether the pointer is over UI, and testing whether two 2D segments cross. Each method works
 * alone and reads only its arguments plus Unity globals such as Camera.main, Screen, Input and
 * EventSystem.current.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Utils
{
    //Effect Zone
    static Hashtable windowEffect, fadeEffect, showEffect;

    /// <summary>
    /// Get now time
    /// </summary>
    /// <returns></returns>
    public static double Now() {
        double milliseconds;
        System.DateTime d = System.DateTime.Now;
        System.DateTime root = d.ToUniversalTime();
        // Converting to UTC first makes the result count milliseconds since the Unix epoch,
        // fractions included, whatever the local time zone.
        System.DateTime current = new System.DateTime(1970, 1, 1);
        milliseconds = root.Subtract(current).TotalMilliseconds;
        return milliseconds;
    }

    // UI

    public static void Fade(GameObject target, float alpha = 0.0f, float time = 0.6f, float delay = 0f) {
    }

    public static void FadeFrom(GameObject target, float alpha = 0.0f, float time = 0.2f, float delay = 0f) {
    }

    /// <summary>
    /// Remove Tap Area
    /// </summary>
    /// <param name="target"></param>
    public static void RemoveTapArea(GameObject target) {
        // The collider is only disabled, so it can be re-enabled later. Only the target's own
        // collider is affected, and nothing happens if it has none.
        BoxCollider exit = target.GetComponent(typeof(BoxCollider)) as BoxCollider;
        if (exit != null) {
            exit.enabled = false;
        }
    }

    /// <summary>
    /// Convert world position to canvas position
    /// </summary>
    /// <param name="position"></param>
    /// <param name="canvas"></param>
    /// <returns></returns>
    public static Vector2 WorldToCanvasPosition(Vector3 position, Canvas canvas = null) {
        // The cast to Vector2 drops depth. On-screen points fall in 0..1 on each axis.
        var viewportPosition = (Vector2)Camera.main.WorldToViewportPoint(position);
        if (canvas == null) {
            // When no canvas is passed, the game's UI canvas is used.
            canvas = Game.instance.uiCanvas;
        }
        RectTransform CanvasRect = canvas.GetComponent<RectTransform>();
        // Both axes are scaled by this width ratio. Example: viewport (0.5, 0.5), canvas 960x540,
        // screen width 1920 gives ratio 2 and a result of (960, 540).
        float ratio = Screen.width / CanvasRect.sizeDelta.x;
        viewportPosition.x = viewportPosition.x  * CanvasRect.sizeDelta.x * ratio;
        viewportPosition.y = viewportPosition.y * CanvasRect.sizeDelta.y * ratio;
        return viewportPosition;
    }

    // Color

    public static Color DesaturateColor(Color color, float value = 0.5f) {
        // Scales RGB by value, and the three-argument constructor sets alpha to 1. With 0.5, (1,
        // 0.4, 0.2) becomes (0.5, 0.2, 0.1).
        return new Color(color.r * value, color.g * value, color.b * value);
    }

    public static void SetGameObjectAlpha(GameObject target, float alpha = 1.0f) {
        // The search includes the target itself. Color is a struct, so it is copied, changed and
        // assigned back.
        Image[] images = target.GetComponentsInChildren<Image>();
        foreach (Image img in images) {
            Color tempColor = img.color;
            tempColor.a = alpha;
            img.color = tempColor;
        }
        Text[] texts = target.GetComponentsInChildren<Text>();
        foreach (Text text in texts) {
            Color tempColor = text.color;
            tempColor.a = alpha;
            text.color = tempColor;
        }
    }

    public static void SetTextAlpha(Text text, float alpha = 1.0f) {
        Color tempColor = text.color;
        tempColor.a = alpha;
        text.color = tempColor;
    }

    public static void SetGameObjectSpriteAlpha(GameObject target, float alpha = 1.0f) {
        // Only the target's own SpriteRenderer is changed, not its children's.
        SpriteRenderer img = target.GetComponent<SpriteRenderer>();
        if (img != null) {
            Color tempColor = img.color;
            tempColor.a = alpha;
            img.color = tempColor;
        }
    }

    //Input Zone
    /// <summary>
    /// Judge whether mouse points to UI Object by using Event System
    /// </summary>
    /// <returns>The pointer over UI object.</returns>
    public static bool IsPointerOverUIObject() {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();

        // Returns true if any raycaster registered with the current EventSystem hits something at
        // the mouse position.
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    /// <summary>
    /// Solves the two segments parametrically: alpha is the fraction along p1→p2 and beta the
    /// fraction along p3→p4. The segments intersect when both fractions lie in [0, 1], endpoints
    /// included. Example: (0,0)-(2,2) against (0,2)-(2,0) gives -4/-8 for both, so they meet at
    /// (1,1).
    /// </summary>
    public static bool FasterLineSegmentIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4) {

        Vector2 p21 = p2 - p1;
        Vector2 p34 = p3 - p4;
        Vector2 p13 = p1 - p3;

        float alphaNumerator = p34.y * p13.x - p34.x * p13.y;
        float alphaDenominator = p21.y * p34.x - p21.x * p34.y;
        float betaNumerator = p21.x * p13.y - p21.y * p13.x;
        float betaDenominator = p21.y * p34.x - p21.x * p34.y;

        bool isIntersect = true;
        // A zero denominator means the segments are parallel or collinear, which counts as no
        // intersection.
        if (alphaDenominator == 0 || betaDenominator == 0) {
            isIntersect = false;
        } else {
            // Comparing numerator with denominator by sign avoids a division. For a positive
            // denominator, 0 ≤ num ≤ den is required. For a negative one, den ≤ num ≤ 0 is
            // required.
            if (alphaDenominator > 0) {
                if (alphaNumerator < 0 || alphaNumerator > alphaDenominator) {
                    isIntersect = false;
                }
            } else if (alphaNumerator > 0 || alphaNumerator < alphaDenominator) {
                isIntersect = false;
            }
            // Beta gets the same sign-dependent range check as alpha.
            if (isIntersect && betaDenominator > 0) {
                if (betaNumerator < 0 || betaNumerator > betaDenominator) {
                    isIntersect = false;
                }
            } else if (betaNumerator > 0 || betaNumerator < betaDenominator) {
                isIntersect = false;
            }
        }
        return isIntersect;
    }
}
