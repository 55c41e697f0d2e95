/*
 * In state 0, a successful telescope Give advances to state 1 and speaks; otherwise the base
 * interaction runs.
 */
using UnityEngine;

public class Boy : Character
{
	internal override void Interact ()
	{
		switch ( state )
		{
			case 0:
				if ( Give ( "Telescope02" ) )
				{
					SetState ( 1 );
					Say();
					return;
				}
				break;
		}

		base.Interact ();
	}
}
