/*
 * Chapter subclass that marks earlier levels complete after the base start: starting level 2
 * completes level 1, and level 3 completes levels 1 and 2.
 */
using UnityEngine;

public class Chapter01 : Chapter
{
	public GameObject lighthouseFront;

	public override void InitChapter()
	{
		base.InitChapter();
	}

	public override void FocusOnLevel(int levelId = -1)
	{
		base.FocusOnLevel(levelId);
	}

	public override void StartLevel(int levelId)
	{
		base.StartLevel(levelId);
		switch (levelId)
		{
			case 2:
				levels[0].SetCompleteState();
				break;
			case 3:
				levels[0].SetCompleteState();
				levels[1].SetCompleteState();
				break;
		}
	}
}
