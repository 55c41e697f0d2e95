/*
 * Declares a View subclass with no members, relying entirely on the base class.
 */
using UnityEngine;

public class DoorView : View
{
}
