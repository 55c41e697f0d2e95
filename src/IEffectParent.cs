/*
 * Callbacks an effect parent gets when its effect is shown or hidden.
 */
using UnityEngine;

public interface IEffectParent
{
    void EffectShown();

    void EffectHidden();
}
