using UnityEngine;

public class ExitInteractable: Interactable
{
	public override void Interact()
	{
		base.Interact();
		
		if ( reactionType == Interactable.ReactionType.Default )
		{
            Level.instance.PreExit();
		}
	}
}
