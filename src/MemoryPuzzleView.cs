/*
 * Pair-matching puzzle over tiles. Clicking an unopened tile while the puzzle is not busy opens it
 * and records it. The second click judges the pair: matching types stay open and count toward 8
 * pairs, and a mismatch closes both after 0.5 s. isBusy blocks clicks from the second click until
 * the pair is settled.
 */
using System;
using System.Linq;
using UnityEngine;

public class MemoryPuzzleView : Puzzle
{

    private int currentPairs;

    private int numClicks;

    private bool isBusy;

    /// <summary>
    /// Only components whose id is in this list are treated as tiles and cast to MemoryTile.
    /// </summary>
    [SerializeField]
    private string[] tileComponents = new string[16];

    private int pairsNeeded = 8;

    [SerializeField]
    private MemoryTile[] currentClickedTiles = new MemoryTile[2];

    internal override void Open()
    {
        base.Open();
    }

    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, System.Object value)
    {
        if (tileComponents.Contains(component.componentId))
        {
            HandleTileClick((MemoryTile)component);
        }
    }

    private void HandleTileClick(MemoryTile clickedTile)
    {
        if (!clickedTile.isOpened && !isBusy)
        {
            Sounds.instance.Play("Click", 0.5f, true, false);
            OpenTile(clickedTile);
            // numClicks indexes the two-slot array and resets to 0 after the second click, so the
            // next click fills slot 0 again.
            currentClickedTiles[numClicks] = clickedTile;
            numClicks++;
            if (numClicks >= currentClickedTiles.Length)
            {
                isBusy = true;
                CheckTilesPair();
                numClicks = 0;
            }
        }

    }

    private void CheckTilesPair()
    {
        if (currentClickedTiles[0] != null
            && currentClickedTiles[1] != null
            && currentClickedTiles[0].tileType == currentClickedTiles[1].tileType)
        {
            currentPairs++;
            CheckPuzzleComplete();
            ResetIsBusy();
        }
        else
        {
            Invoke("CloseTiles", 0.5f);
        }
    }

    private void ResetIsBusy()
    {
        isBusy = false;
    }

    private void CheckPuzzleComplete()
    {
        if (!isComplete && currentPairs >= pairsNeeded)
        {
            OnComplete();
        }
    }

    private void OpenTile(MemoryTile tile)
    {
        tile.isOpened = true;
        // Upper tiles rise 0.0376 when opened and lower tiles sink by the same amount. CloseTiles
        // applies the reverse, so a closed tile returns to where it started.
        Vector3 movement = new Vector3(0, 0.0376f, 0);
        if (!tile.isTileUpper)
        {
            movement = -movement;
        }
        LeanTween.move(tile.gameObject, tile.transform.position + movement, 0.3f).setEaseInOutCubic();
    }

    private void CloseTiles()
    {
        for (int i = 0; i < currentClickedTiles.Length; i++)
        {
            Vector3 movement = new Vector3(0, 0.0376f, 0);
            if (currentClickedTiles[i].isTileUpper)
            {
                movement = -movement;
            }
            // Both tweens call ResetTileOpened, and each call clears both tiles' open flags and
            // isBusy.
            LeanTween.move(currentClickedTiles[i].gameObject, currentClickedTiles[i].transform.position + movement, 0.25f).setEaseInOutCubic().setOnComplete(ResetTileOpened);
        }
    }
    private void ResetTileOpened()
    {
        for (int i = 0; i < currentClickedTiles.Length; i++)
        {
            currentClickedTiles[i].isOpened = false;
        }
        ResetIsBusy();
    }

    public override void SkipPuzzle()
    {
        // Opens every still-closed tile and sets the pair count to the required 8, so completion
        // fires. Every component must carry a MemoryTile.
        foreach (BaseComponent t in components)
        {
            MemoryTile tile = t.GetComponent<MemoryTile>();
            if (!tile.isOpened)
            {
                OpenTile(tile);
            }
        }
        currentPairs = pairsNeeded;
        CheckPuzzleComplete();
    }
}
