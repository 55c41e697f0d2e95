/*
 * Steps the player through opening a lantern. Using the tool target drops the tool in, and turning
 * the tool close to its maximum angle unscrews and fades the cap. Sliding the top to either end
 * then removes it and enables the ball. Each step enables the next component and shows its hint
 * where one is given.
 */
using UnityEngine;

public class LanternView : View
{
    static string TOOL_TARGET = "toolTarget";
    static string TOOL = "lanternToolUsed";
    static string TOOL_ITEM = "LanternTool09";
    static string LANTERN_TOP = "lanternTop";
    static float THRESH_HOLD = 5f;

    public bool getToolBack = true;

    public Rotator tool;
    public Slider lanternTop;

    public GameObject cap;
    public GameObject toolUsed;

    public Touchable ball;

    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
    {
        base.ReceiveComponentEvent(component, evt, value);

        if (component.componentId == TOOL_TARGET)
        {
            PlaceTool();
        }

        // Uses Contains rather than equality, so any component whose id includes the tool id
        // triggers this check.
        if (component.isEnabled && component.componentId.Contains(TOOL))
        {
            // Within 5 degrees of maxAngle counts as fully turned; for example, a maxAngle of 360
            // accepts 355 and above.
            if (Mathf.Abs(tool.currentAngle - tool.maxAngle) <= THRESH_HOLD)
            {
                CapUnscrewed();                
            }
        }

        if (component.componentId == LANTERN_TOP && evt == BaseComponent.ComponentEventType.Snap)
        {
            if (component.progress == 1f || component.progress == 0f)
            {
                TopRemoved();
            }
        }
    }

    void PlaceTool()
    {
        toolUsed.SetActive(true);
        // Lifted 0.09 in world y and tweened back down, so the tool appears to drop into place.
        Vector3 offset = new Vector3(0f, 0.09f, 0f);
        toolUsed.transform.position += offset;
        LeanTween.move(toolUsed, toolUsed.transform.position - offset, 0.7f).setEaseOutCubic().setOnComplete(ActivateTool);
    }

    void ActivateTool()
    {
        Sounds.instance.Play("concreteImpact", 0.7f, true);
        tool.Enable(true, true);
        // Parented to the tool so the cap turns with it.
        cap.transform.parent = tool.transform;
    }

    void CapUnscrewed()
    {
        if (getToolBack)
            Inventory.instance.CollectItem(TOOL_ITEM, new Vector3());

        // Reparented to the lantern top before fading so it no longer follows the tool.
        cap.transform.parent = lanternTop.transform;

        MeshRenderer mr = cap.GetComponent<MeshRenderer>();
        // Swapped to the settings' fade material before the alpha tween starts.
        mr.material = Main.instance.settings.fadeMaterial;

        LeanTween.alpha(cap, 0f, 0.4f);
        LeanTween.moveLocalZ(cap, cap.transform.localPosition.z + 100f, 0.5f).setEaseInCubic().setOnComplete(CapRemoved);

        tool.Enable(false, true);
        tool.Kill(false);

        Sounds.instance.Play("OpenDoor2", 0.5f, true);
    }

    void CapRemoved()
    {
        lanternTop.Enable(true, true);
        cap.SetActive(false);
        Level.instance.EnableHint(lanternTop, true);
    }

    void TopRemoved()
    {
        cap.SetActive(false);
        lanternTop.Kill(false);
        ball.Enable(true, true);
        Level.instance.EnableHint(ball, true);
    }
}
