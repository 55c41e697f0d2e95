using UnityEngine;

/**
 * ShovelView.cs
 *
 */
public class ShovelView : View
{
    // Static classes

    // Consts

    // Public

    // Private
}
