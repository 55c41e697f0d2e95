/*
 * In state 0, if giving Umbrella04 succeeds, she moves to state 1 and the umbrella tweens into
 * place. When the tween ends, the hair stick appears floating and touchable, she speaks, and she
 * is disabled.
 */
using UnityEngine;

public class UmbrellaGirl : Character
{
	public GameObject umbrella;
	
	public Touchable hairStick;
	
	internal override void	Interact()
	{
		switch (state)
		{
			case 0:
			if (Give("Umbrella04"))
			{
				SetState(1);
				

				PutUmbrella();
				
				return;
			}
			break;
		}
		
		// Reached in other states or when the give fails.
		base.Interact();
	}
	
	void	PutUmbrella()
	{
		umbrella.SetActive(true);
		LeanTween.moveLocal(umbrella, new Vector3(14.63019f, 93.65234f, -19.07175f), 0.6f).setEaseOutCubic().setOnComplete(GiveHairStick);
	}
	
	void	GiveHairStick()
	{
		Sounds.instance.Play("stoneImpact");
		
		hairStick.gameObject.SetActive(true);
		
		hairStick.GetComponent<Floatable>().Activate(0.5f);
		hairStick.Enable(true);
		
		Say();
		
		Enable(false);
	}
}
