/*
 * Enables the fisherman character when Key01 fires a Give event. On close it clears the animator's
 * "interacting" flag, which Fisherman sets during interaction.
 */
using UnityEngine;

public class FishermanView : View
{
	private static string KEY = "Key01";
	private static string INTERACTING_STATE = "interacting";

	public Character fisherMan;
	public Animator fisherManAnimator;

	public override void ReceiveComponentEvent (BaseComponent component, BaseComponent.ComponentEventType evt, object value)
	{
		base.ReceiveComponentEvent (component, evt, value);

		if (component.componentId == KEY && evt == BaseComponent.ComponentEventType.Give)
		{
			fisherMan.Enable (true);
		}
	}

	internal override void Close ()
	{
		base.Close ();
		fisherManAnimator.SetBool (INTERACTING_STATE, false);
	}
}
