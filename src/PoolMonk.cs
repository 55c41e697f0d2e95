/*
 * Handles a monk that takes the robe item at state 0, then drops the robe into place and reveals
 * the floating blue crystal. Any other state, or a failed give, falls through to the base
 * interaction.
 */
using UnityEngine;

public class PoolMonk : Character
{
	public GameObject robe;
	
	public Touchable blueCrystal;
	
	static string CLOTHES = "MonkRobe07";

	internal override void Interact()
	{
		switch (state)
		{
		
		case 0:
			// get from Wonder item
			if (Give(CLOTHES))
			{
				SetState(1);
				Say();
				GiveRobe();
				// State passes through 1 for Say and ends at 2 in the same call, so this trade
				// happens once.
				SetState(2);
			}
			// interact with the character
			else
				goto default;
			
			break;
		
		default:
			base.Interact();
			break;
		}
	}
	
	void GiveRobe ()
	{
		robe.SetActive(true);
		var distance = new Vector3(0, 0.5f, 0);
		robe.transform.position += distance;
		// The robe is lifted 0.5 and tweened back to its original position over 0.6 seconds; the
		// crystal appears only when it lands.
		LeanTween.move(robe, robe.transform.position - distance, 0.6f).setEaseInCubic().setOnComplete(ActivateCrystal);

	}
	
	void ActivateCrystal ()
	{
		Sounds.instance.Play("Fabric", 0.7f, false, false);
		blueCrystal.gameObject.SetActive(true);
		blueCrystal.GetComponent<Floatable>().Activate(0.5f);
	}
}
