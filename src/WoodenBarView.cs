/*
 * On an event from the plank target component, lifts the planks by 0.2 units and tweens them back
 * down over 0.7 seconds, playing a wood impact sound on landing.
 */
using UnityEngine;

public class WoodenBarView : View
{
	static string planksTarget = "woodenBarTarget";
	
	public GameObject planksObj;
	
	public override void		ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		base.ReceiveComponentEvent(component, evt, value);
		
		if (component.componentId == planksTarget)
			PlacePlanks();
	}
	
	void	PlacePlanks()
	{
		var offset = new Vector3(0, 0.2f, 0);
		
		planksObj.transform.position += offset;
		
		LeanTween.move(planksObj, planksObj.transform.position - offset, 0.7f).setEaseOutCubic().setOnComplete(
			() => Sounds.instance.Play("woodImpact3", 0.7f)
		);
	}
}
