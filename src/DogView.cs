using UnityEngine;

/**
 * DogView.cs
 *
 */
public class DogView : View
{
    // Static classes

    // Consts

    // Public
    
    // Private
}
