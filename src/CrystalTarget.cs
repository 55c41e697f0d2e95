/*
 * Touchable target recording its held and correct crystal indexes, where -1 means none.
 */
using UnityEngine;

public class CrystalTarget : Touchable
{
    public int currentCrystal = -1;
    public int correctCrystal = -1;
}
