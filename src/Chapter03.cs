using UnityEngine;

/**
 * Chapter03.cs
 *
 */
public class Chapter03 : Chapter
{
    // Static classes

    // Consts

    // Public
    public GameObject world;

    // Private
    int side = 0;

    /// <summary>
    /// Init this instance.
    /// </summary>
    public override void InitChapter()
    {
        base.InitChapter();
    }

    /// <summary>
    /// Start a specific level.
    /// </summary>
    /// <param name="levelId"></param>
    public override void StartLevel(int levelId)
    {
        level = levelId;

        if (levelId == 2)
        {
            // Back from tent and mark, march onwards to the Beach!
            levels[0].SetCompleteState();
        } else
        if (level == 3)
        {
            world.transform.rotation = Quaternion.Euler(new Vector3(180f, 90f));
            BuildNavigation();
        }

        base.StartLevel(levelId);
    }

    public override void FocusOnLevel(int levelId = -1)
    {
        base.FocusOnLevel(levelId);
    }

    private void RotateChapter()
    {
        LeanTween.rotateAround(world, Vector3.right, 180, 0.8f).setOnComplete(DoRotate2).setEase(LeanTweenType.easeInOutBack);
    }

    void DoRotate2()
    {
        LeanTween.rotateAround(world, Vector3.up, 90, 0.8f).setEase(LeanTweenType.easeOutBack);
    }

}
