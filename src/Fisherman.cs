/*
 * In state 0, a successful Give reveals the key and floats it, speaks, moves to state 2 and
 * dispatches an Action event, returning before the base Interact runs. Every other case falls
 * through to the base behaviour.
 */
using UnityEngine;

public class Fisherman : Character
{
	private static string
		INTERACTING_STATE = "interacting";

	public Touchable key;
	public Animator animator;

	internal override void Interact ()
	{
		animator.SetBool (INTERACTING_STATE, true);

		switch (state)
		{
			case 0:
				{
					if (Give ())
					{
						SetState (1);
						key.gameObject.SetActive (true);
						key.GetComponent<Floatable> ().Activate (0.5f);
						Say ();

						SetState (2);
						DispatchEvent (ComponentEventType.Action);
						return;
					}
				}
				break;
		}
		base.Interact ();
	}
}
