/*
 * Chapter whose setup only runs the base Chapter initialization.
 */
using UnityEngine;

public class Chapter04 : Chapter
{
	public override void InitChapter()
	{
		base.InitChapter();
	}
}
