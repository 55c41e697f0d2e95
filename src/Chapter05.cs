/*
 * After base activation, shows the main camera only when the intro is not being shown.
 */
using UnityEngine;

public class Chapter05 : Chapter
{
    public GameObject mainCamera;

    public override void InitChapter()
    {
        base.InitChapter();
    }

    public override void ActivateChapter(bool flag = true)
    {
        base.ActivateChapter(flag);
        mainCamera.SetActive(!Main.showIntro);
    }
}
