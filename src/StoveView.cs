/*
 * Drives the stove close-up: the water target gives the teapot-water item, the stove target starts
 * steam half a second later, and the second stove target shows the used teapot and brews tea after
 * one second. The two steam systems are shared, so BoilTea stops the plain steam that BoilWater
 * started and plays the tea steam.
 */
using UnityEngine;

public class StoveView : View
{
	static string WATER_TARGET = "waterTarget";
	static string STOVE_TARGET = "stoveTarget";

    static string TEAPOT_WATER_ITEM   = "TeapotWater08";

	static string STOVE_TARGET_1 = "stoveTarget (1)";

	public GameObject teapotUsed;
    public GameObject blueTeapotWater;

	public Transform waterBucket;
	public Touchable tea;
	public ParticleSystem steamPS;
	public ParticleSystem steamTeaPS;

    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		base.ReceiveComponentEvent (component, evt, value);
        
		if (component.componentId == WATER_TARGET) 
        {
            // The item flies from the bucket's HintLocation child when it has one, else from the
            // bucket itself, converted to canvas coordinates.
            var hintLocation = waterBucket.Find("HintLocation");
            hintLocation = hintLocation == null ? waterBucket : hintLocation;
            var pos = Utils.WorldToCanvasPosition(hintLocation.position);

            Inventory.instance.CollectItem(TEAPOT_WATER_ITEM, pos);
		}

		else if (component.componentId == STOVE_TARGET) 
		{
            Invoke("BoilWater", 0.5f);
        }

        else if (component.componentId == STOVE_TARGET_1)  
        {
            if (!teapotUsed.activeInHierarchy)
                teapotUsed.SetActive(true);

            Invoke("BoilTea", 1);
        }
	}

    void BoilWater()
    {
        steamPS.Play();
    }

    void BoilTea()
    {
		Sounds.instance.Play("waterBoil", 0.25f, false, false);
		
        blueTeapotWater.SetActive(false);

        tea.Enable(true, true);

        steamPS.Stop();
        steamTeaPS.Play();
    }
}
