/*
 * Declares a View type that adds nothing to View.
 */
using UnityEngine;

public class HintView : View
{
}
