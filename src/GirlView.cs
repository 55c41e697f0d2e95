/*
 * On any event from the hair-stick component, enables the girl character and sets her state to 2.
 */
using UnityEngine;

public class GirlView : View
{
	
	public Character girl;
	
	static string HAIR_STICK = "hairStick";
	
	public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		base.ReceiveComponentEvent(component, evt, value);
		
		if (component.componentId == HAIR_STICK)
		{
			girl.Enable(true);
			girl.SetState(2);
		}
	}
}
