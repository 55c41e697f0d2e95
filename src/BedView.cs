/*
 * Drives the bed close-up: dragging the blanket slider flattens the blanket, and once progress
 * passes 0.2 it exposes the first pillow and the rope hint. Component events then chain the
 * reveals: the first pillow unlocks the second, the second unlocks the glimpse, the rope disables
 * the blanket slider, and the painting target stops Open from re-showing its hint. Update and
 * ReceiveComponentEvent share the pillow1Clicked flag and the slider's enabled state.
 */
using UnityEngine;

public class BedView : View {
    private static string FIRST_PILLOW = "pillow001", SECOND_PILLOW = "pillow002", ROPE_ITEM = "rope", PAINTING_VIEW_TARGET_ID = "PaintingViewTarget";
    /// <summary>
    /// MIN is larger than MAX, so the Lerp in Update flattens the blanket as progress rises. At
    /// progress 0.2 the Y scale is 0.0728 - 0.0605 * 0.2 ≈ 0.0607.
    /// </summary>
    private static float BLANKET_MIN_SCALE = 0.07283414f, BLANKET_MAX_SCALE = 0.0123139f, BLANKET_THRESHHOLD = 0.2f;

    public Touchable paintingViewTarget;
    public GameObject blanket;
    public Slider blanketSlider;
    public Touchable rope, pillow1, pillow2, glimpse;

    bool pillow1Clicked = false, isOpenPaitingTargetClicked = false;


    internal override void Open()
    {
        base.Open();

        if(!isOpenPaitingTargetClicked)
            Level.instance.EnableHint(paintingViewTarget, true);
    }

    internal override void Close()
    {
        base.Close();

        if(Level.instance != null)
            Level.instance.EnableHint(paintingViewTarget, false);
    }

    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
    {
        base.ReceiveComponentEvent(component, evt, value);

        if(component.componentId == FIRST_PILLOW)
        {            
            pillow1Clicked = true;
            pillow2.Enable(true, true);
            pillow2.hintEnabled = true;
            Level.instance.EnableHint(pillow2, true);
        }
        else if(component.componentId == SECOND_PILLOW)
        {
            glimpse.Enable(true, true);
            glimpse.hintEnabled = true;
            Level.instance.EnableHint(glimpse, true);
        }
        else if(component.componentId == ROPE_ITEM)
        {
            blanketSlider.Enable(false, true);
        }       
        else if(component.componentId == PAINTING_VIEW_TARGET_ID)
        {
            isOpenPaitingTargetClicked = true;
        }
    }

    void Update()
    {
        if(!pillow1Clicked)
        {
            // Runs every frame until the first pillow is clicked, so pulling the blanket back
            // below 0.2 disables the pillow again.
            pillow1.Enable(blanketSlider.currentProgress >= BLANKET_THRESHHOLD, true);
            if(Level.instance != null)
                Level.instance.EnableHint(rope, blanketSlider.currentProgress >= BLANKET_THRESHHOLD);
        }

        // Once the rope event disables the slider, the blanket scale stops updating and keeps its
        // last value.
        if(!blanketSlider.isEnabled)
        { 
            return;
        }
        if(blanketSlider.currentProgress >= BLANKET_THRESHHOLD)
        {
            Level.instance.EnableHint(blanketSlider, false);
        }               
        float scale = Mathf.Lerp(BLANKET_MIN_SCALE, BLANKET_MAX_SCALE, blanketSlider.currentProgress);
        blanket.transform.localScale = new Vector3(blanket.transform.localScale.x, scale, blanket.transform.localScale.z);
        blanketSlider.transform.localScale = new Vector3(blanketSlider.transform.localScale.x, scale, blanketSlider.transform.localScale.z);
    }

    
}
