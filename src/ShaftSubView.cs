/*
 * Shows the gem when the hatch cap event arrives: it appears 0.02 units above its place, eases
 * down over 0.6 seconds and plays an impact sound on landing.
 */
using UnityEngine;

public class ShaftSubView: View
{
    private static string GEM_PLACE_TARGET = "hatchCap";
    public GameObject gem;
    
    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
    {
        base.ReceiveComponentEvent(component, evt, value);

        if (component.componentId == GEM_PLACE_TARGET)
        {
            PlaceGem();
        }
    }

    void PlaceGem()
    {
        gem.SetActive(true);

        Vector3 offset = new Vector3(0f, 0.02f, 0f);
        gem.transform.position += offset;

        LeanTween.move(gem, gem.transform.position - offset, 0.6f).setEaseOutCubic().setOnComplete(() => 
        {
            Sounds.instance.Play("stoneImpact2", 1f);
		});
    }
}
