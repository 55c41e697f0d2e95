/*
 * Plays the gong sound two seconds after the gongTarget component raises any event; Level8 reacts
 * to the same id with the monks' wake-up sequence.
 */
using UnityEngine;

public class GongView : View
{
	static string GONG_TARGET = "gongTarget";
	
	public override void ReceiveComponentEvent (BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		base.ReceiveComponentEvent (component, evt, value);
		
		if (component.componentId == GONG_TARGET)
			Invoke("ShakeGong", 2);
	}
	
	void ShakeGong ()
	{
		Sounds.instance.Play("gong", 0.6f, false, false);
	}
}
