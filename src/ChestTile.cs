/*
 * A clickable tile of the chest lock, owned by the ChestLockView that set main. Clicks are ignored
 * while it moves or the pointer is over UI, and otherwise go to Select. SnapToGrid tweens it to
 * its cell, taking X and Z from the column and Y from the row, and holds busy until the tween
 * ends.
 */
using UnityEngine;

public class ChestTile : MonoBehaviour
{
    public int type;
    public Vector2 gridPosition;
    public Vector2 correctPosition;

    internal Puzzle main;

    bool busy;

    void OnMouseDown ()
	{
        if ( busy || Level.instance.IsPointerOverUIObject () )
			return;

        Sounds.instance.Play("Click", 0.5f, true);

        ((ChestLockView)main).Select(this);
    }

    public void SnapToGrid()
    {
        busy = true;

        float newX = ( (ChestLockView)main ).gridStart.x + ( ( (ChestLockView)main ).gridSize.x * gridPosition.y );
        float newY = ( (ChestLockView)main ).gridStart.y + ( ( (ChestLockView)main ).gridSize.y * gridPosition.x );
        float newZ = ( (ChestLockView)main ).gridStart.z + ( ( (ChestLockView)main ).gridSize.z * gridPosition.y );

        LeanTween.moveLocal(gameObject, new Vector3(newX, newY, newZ), 0.3f).setOnComplete(Snapped);
    }

    void Snapped ()
    {
        busy = false;
    }
}
