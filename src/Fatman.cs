/*
 * Giving the nachos dish in state 0 moves the fat man to state 1, enables the cups touch, and
 * shows the used nachos, which slide to local Y 0.991338 and play an impact sound. It then calls
 * Say and disables him. A successful give skips the base interaction.
 */
using UnityEngine;

public class Fatman : Character
{
    static string DISH_ITEM = "NachosCup10";
    public Touchable cupsTouch;
    public GameObject nachosUsed;

    internal override void Interact()
    {
        switch (state)
        {
            case 0:
                if (Give(DISH_ITEM))
                {
                    SetState(1);
                    cupsTouch.Enable();
                    nachosUsed.SetActive(true);
                    LeanTween.moveLocalY(nachosUsed, 0.991338f, 0.7f).setDelay(0.3f).setEaseOutCubic().setOnComplete(() =>
                    {
                        Sounds.instance.Play("stoneImpact", 0.5f);
                    });
                    Say();
                    Enable(false);
                    return;
                }
                break;
        }
        base.Interact();
    }
}
