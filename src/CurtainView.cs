using UnityEngine;

/**
 * CurtainView.cs
 *
 */
public class CurtainView : View
{
    // Static classes

    // Consts
    private static string CURTAIN_SLIDER = "curtainSlider";
    private static float CURTAIN_MIN_SCALE = 0.9293094f;
    private static float CURTAIN_MAX_SCALE = 0.18f;
    private static float CURTAIN_THRESHHOLD = 0.98f;

    // Public
    public GameObject curtain;
    public Slider curtainSlider;

    // Private

    /// <summary>
    /// Component receives events from subscriptions.
    /// </summary>
    /// <param name="component">targeted component</param>
    /// <param name="evt">type of event</param>
    /// <param name="value">optional value</param>
    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
    {
        base.ReceiveComponentEvent(component, evt, value);
        
        if (component.componentId == CURTAIN_SLIDER)
            if (evt == BaseComponent.ComponentEventType.Snap && curtainSlider.progress == 1.0f)
                curtainSlider.Enable(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (!curtainSlider.isEnabled) return;

        float yScale = Mathf.Lerp(CURTAIN_MIN_SCALE, CURTAIN_MAX_SCALE, curtainSlider.currentProgress);
        curtain.transform.localScale = new Vector3(curtain.transform.localScale.x, yScale, curtain.transform.localScale.z);
    }
}
