/*
 * Chapter that adds nothing to the base chapter's initialisation.
 */
using UnityEngine;

public class Chapter02 : Chapter {

	public override void InitChapter () {
		base.InitChapter ();	
	}
}
