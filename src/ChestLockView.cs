/*
 * Runs a tile-swap puzzle on a 4x4 grid. Tiles pass clicks to Select, which lifts the first tile
 * chosen and, when a second different tile is picked, swaps the two in Grid and in their
 * gridPosition and slides each to its new cell. Grid holds the type at each cell and is compared
 * with CorrectGrid after every swap; completion plays an unlock sound.
 */
using UnityEngine;

public class ChestLockView : Puzzle
{
    public ChestTile[] tiles;
    public Material lit;
    public Material unlit;

    public ChestTile tile1;
    public ChestTile tile2;

    public Vector3 gridStart;
    public Vector3 gridSize;
    
    /// <summary>
    /// Lift given to a selected tile; Deselect subtracts the same offset, so the two must stay
    /// paired.
    /// </summary>
    Vector3 offSet = new Vector3 ( -0.0042f, 0.0052f, 0.0186f );
    
    public int[][] Grid = new int[][]{
        new int[]{1,3,-1,1},
        new int[]{-1,1,3,2},
        new int[]{0,3,2,-1},
        new int[]{-1,0,0,2}
    };

    public int[][] CorrectGrid = new int[][]{
        new int[]{0,2,0,2},
        new int[]{1,3,1,3},
        new int[]{-1,0,2,-1},
        new int[]{-1,1,3,-1}
    };

	internal override void Init ()
	{
        base.Init();

        foreach ( ChestTile tile in tiles )
		{
			tile.main = this;
			tile.SnapToGrid();
		}
    }

    internal override void Close()
    {
        if (tile1 != null)
        {
            Deselect();
        }

        base.Close();
    }

    public void Select(ChestTile tile)
    {
        // Input is ignored while the lifted tile is still tweening, so a lift and a drop never
        // overlap.
        if (tile1 != null && LeanTween.isTweening(tile1.gameObject))
        {
            return;
        }

        // Clicking the lifted tile a second time drops it instead of swapping.
        if (tile1 != null && tile1 == tile)
        {
            Deselect();
            return;
        }

        if (tile1 == null)
        {
            tile1 = tile;
            LeanTween.moveLocal(tile1.gameObject, tile1.transform.localPosition + offSet, 0.2f).setEaseOutCubic();
            LeanTween.scale(tile1.gameObject, tile1.transform.localScale + new Vector3(0.003f, 0.003f, 0.003f), 0.2f).setEaseOutCubic();
        }
        else if (tile2 == null && tile != tile1)
        {
            tile2 = tile;
        }

        // Both slots are filled, so the swap happens at once.
        if (tile1 && tile2)
        {
            SwapTiles();
        }
    }

    void Deselect ()
    {
         LeanTween.moveLocal ( tile1.gameObject, tile1.transform.localPosition - offSet, 0.2f ).setEaseOutCubic ();
        LeanTween.scale ( tile1.gameObject, tile1.transform.localScale - new Vector3 ( 0.003f, 0.003f, 0.003f ), 0.2f ).setEaseOutCubic ();

        tile1 = null;
    }

    void SwapTiles()
    {
		// Only the lift's scale is undone here; the lift's position is replaced when SnapToGrid
		// tweens to the cell from gridPosition.
		LeanTween.scale ( tile1.gameObject, tile1.transform.localScale - new Vector3 ( 0.003f, 0.003f, 0.003f ), 0.2f ).setEaseOutCubic ();

		// gridPosition.x is the row and .y the column, as in SnapToGrid.
		Grid[(int)tile1.gridPosition.x][(int)tile1.gridPosition.y] = tile2.type;
        Grid[(int)tile2.gridPosition.x][(int)tile2.gridPosition.y] = tile1.type;

        Vector2 p = tile1.gridPosition;

        tile1.gridPosition = tile2.gridPosition;
        tile2.gridPosition = p;

        tile1.SnapToGrid();
        tile2.SnapToGrid();

        tile1 = null;
        tile2 = null;

        CheckPuzzle();
    }

    void CheckPuzzle()
    {
        if (isComplete)
            return;

        for (int row = 0; row < 4; row++)
        {
            for (int column = 0; column < 4; column++)
            {
                if (Grid[row][column] != CorrectGrid[row][column])
                {
                    return;
                }
            }
        }
		
		OnComplete();
    }

	public override void SkipPuzzle ()
	{
        base.SkipPuzzle();

        foreach (ChestTile tile in tiles)
        {
            tile.GetComponent<Renderer>().material.color = new Color(0.59f, 0.59f, 0.59f, 1f);
            tile.gridPosition = tile.correctPosition;
            tile.SnapToGrid();
        }

        // Grid now refers to the same arrays as CorrectGrid, so the check below finds every cell
        // equal.
        Grid = CorrectGrid;

        CheckPuzzle();
	}

    internal override void OnComplete ()
    {
        base.OnComplete();

        Sounds.instance.Play("unlockDoor", 0.5f);
    }
}
