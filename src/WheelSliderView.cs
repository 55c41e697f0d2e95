/*
 * View that reacts to two components. Any event from the wheel target tweens the wheel up to a
 * fixed local height after half a second and enables it with an impact sound. While the wheel
 * component is enabled, each of its events maps the wheel's angle to a depth for wheelHolder.
 */
using UnityEngine;

public class WheelSliderView : View
{
    static string WHEEL_TARGET = "wheelTarget";
    static string WHEEL_SLIDER = "wheel";
    static float WHEEL_THRESHHOLD = 0.05f;

    public float progress;

    public Rotator wheel;
    public GameObject wheelHolder;

    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
    {
        base.ReceiveComponentEvent(component, evt, value);

        if (component.componentId == WHEEL_TARGET)
        {
            LeanTween.moveLocalY(wheel.gameObject, 0.0931f, 0.7f).setEaseOutCubic().setOnComplete(EnableWheel).setDelay(0.5f);
        }

        if (component.isEnabled && component.componentId == WHEEL_SLIDER)
        {
            UpdateSliderPosition();
        }
    }

    void UpdateSliderPosition()
    {
        // InverseLerp clamps to 0..1; an angle a quarter of the way through the range moves the
        // holder's z from -5.914014 to about -5.985.
        float progress = Mathf.InverseLerp(wheel.minAngle, wheel.maxAngle, wheel.currentAngle);

        wheelHolder.transform.localPosition = new Vector3(wheelHolder.transform.localPosition.x, wheelHolder.transform.localPosition.y, Mathf.Lerp(-5.914014f, -6.198f, progress));
        this.progress = progress;

    }

    void EnableWheel()
    {
        Sounds.instance.Play("concreteImpact", 0.5f);
        wheel.Enable();
    }


}
