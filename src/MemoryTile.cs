/*
 * Touchable tile holding its shape type for matching, whether it is opened, and whether opening
 * moves it up or down.
 */
using UnityEngine;

public class MemoryTile : Touchable
{
    [Header("Tile properties")]
    public MemoryTile.TileType tileType;

    public bool isOpened;

    public bool isTileUpper;

    public enum TileType
    {
        square,
        rombus,
        wedge,
        hexagon,
        triangle,
        octagon,
        pentagon,
        hexagon_vertical
    }
}
