/*
 * In state 0, the first interaction stops the play animation, enables the mixer touch, turns the
 * DJ to -90 degrees on Y and enables hints on the mixer and both scratchers. The mixerTouch check
 * keeps these steps from running again.
 */
using UnityEngine;

public class Dj : Character
{
    public Touchable mixerTouch, leftScratcher, rightScratcher;

    internal override void Interact()
    {
        switch (state)
        {
            case 0:
                if (mixerTouch.isEnabled == false)
                {
                    gameObject.GetComponent<Animator>().SetBool("play",false);
                    mixerTouch.Enable();
                    LeanTween.rotateLocal(gameObject, new Vector3(0, -90, 0), 0.3f).setEaseOutCubic();
                    Level.instance.EnableHint(mixerTouch);
                    Level.instance.EnableHint(leftScratcher);
                    Level.instance.EnableHint(rightScratcher);
                }
                break;
        }
        base.Interact();
    }
}
