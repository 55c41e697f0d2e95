/*
 * Adds no members of its own, so everything it does comes from View.
 */
using UnityEngine;

public class CoconutView : View
{
}
