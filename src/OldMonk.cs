/*
 * Handles an awake monk (state 1) that trades for the tea cup. A successful give moves it to state
 * 2, shows and floats the hint object, enables that object's component, says a line and disables
 * the monk. Any other state, or a failed give, falls through to the base interaction; OnEnable
 * syncs the animator as MonkCharacter does.
 */
using UnityEngine;
using UnityEngine.AI;

public class OldMonk : Character
{
	public Floatable hint;

	const string TEA = "CupTea08";

	public float animOffset;

    [SerializeField]
    Animator _anim;

    bool isAwake = false;

    void OnEnable ()
    {
        if (state > 0)
            isAwake = true;
        else
            isAwake = false;

        if (_anim != null)
        {
            _anim.SetFloat("animOffset", animOffset);

            if (isAwake)
            {
                _anim.SetBool("isAwake", isAwake);
            }
        }
    }
    
    internal override void Interact()
	{
		switch (state)
		{
		case 1: 

			// get from Wonder item
			if (Give(TEA))
			{
				SetState(2);
				hint.gameObject.SetActive(true);
				hint.Activate(0.5f);
				hint.GetComponent<BaseComponent>().Enable(true, true);
				Say();
				Enable(false, true);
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
}
