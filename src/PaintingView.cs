/*
 * Watches the painting slider each frame. Once its progress reaches 0.99, the slider is disabled
 * and the safe touchable is enabled, moving the hint from the painting to the safe.
 */
using UnityEngine;

public class PaintingView : View {
    public Touchable safeTouch;
    public Slider painting;
    public Rotator safeRotator;

    private static float PAINTING_THRESHHOLD = 0.99f;

    void Update()
    {
        if(!painting.isEnabled)
        {
            return;
        }

        if(painting.currentProgress >=PAINTING_THRESHHOLD)
        {
            painting.Enable(false, true);
            safeTouch.Enable(true, true);
            Level.instance.EnableHint(painting, false);
            Level.instance.EnableHint(safeTouch, true);
        }
    }
}
