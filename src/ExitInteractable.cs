/*
 * Interaction notifies the level before exit, then exits directly for default reactions.
 */
using UnityEngine;

public class ExitInteractable: Interactable
{
	public override void Interact()
	{
		base.Interact();
		Level.instance.InteractPreExit();
		
		if ( reactionType == Interactable.ReactionType.Default )
		{
            Level.instance.PreExit();
		}
	}
}
