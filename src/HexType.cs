/*
 * Hex cell kinds: an all-directions cell and six compass directions.
 */
using UnityEngine;
using UnityEngine.UI;

public enum HexType
{
    AllDir,
    North,
    NorthEast,
    SouthEast,
    South,
    SouthWest,
    NorthWest,
}
