/*
 * Syncs a monk's animator with its state each time the object becomes active: animOffset is passed
 * on, and isAwake is set only when state is above 0.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Monk character.
/// </summary>
public class MonkCharacter : Character 
{
    public float animOffset;

    bool isAwake = false;

    [SerializeField]
    Animator _anim;

    void OnEnable ()
    {
        if (state > 0)
            isAwake = true;
        else
            isAwake = false;

        if (_anim != null)
        {
            _anim.SetFloat("animOffset", animOffset);

            // False is never written, so the animator keeps whatever isAwake it already had.
            if (isAwake)
            {
                _anim.SetBool("isAwake", isAwake);
            }
        }
    }
}
