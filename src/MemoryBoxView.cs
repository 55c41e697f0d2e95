/*
 * Runs a pairs memory game. Each tapped cap opens, and once two different caps are open,
 * CheckLights keeps a matching pair open or closes a mismatch, then clears the selection. Eight
 * matches complete the puzzle. While the view is open, it listens for inventory collects; on
 * close, it removes the box item if the lantern tool was taken.
 */
using UnityEngine;

public class MemoryBoxView : Puzzle
{
    static int REQUIRED_SYMBOLS = 8;
    static string JAPAN_BOX_ITEM = "JapanBox09";
    static string LANTERN_TOOL_ITEM = "LanternTool09";

    int matchedSymbols;

    public MemoryCap[] caps;

    int firstCap = -1;
    int secondCap = -1;

    bool isToolCollected;

    internal override void Init()
    {
        base.Init();
        for (int i = 0; i < caps.Length; i++)
        {
            caps[i].main = this;
            // gridPosition is the cap's index in caps, which CheckLights uses to look caps up.
            caps[i].gridPosition = i;
        }
    }

    internal override void Open()
    {
        base.Open();
        // Subscribed only while the view is open; Close removes the handler.
        EventManager.OnInventoryEvent += HandleInventoryEvent;        
    }

    internal override void Close()
    {
        base.Close();
        EventManager.OnInventoryEvent -= HandleInventoryEvent;

        if (isToolCollected)
        {
            Inventory.instance.RemoveItemOfType(JAPAN_BOX_ITEM);
        }
    }

    internal void HandleInventoryEvent(EventManager.InventoryEventType type, InventoryItem item)
    {
        if (type == EventManager.InventoryEventType.Collect && item.type == LANTERN_TOOL_ITEM)
        {
            isToolCollected = true;
        }
    }

    internal override void OnUpdate(IPuzzlePart puzzlePart = null)
    {
        base.OnUpdate(puzzlePart);
        
        ((MemoryCap)puzzlePart).Open(true, 0f);

        

        // A second tap on the first cap is ignored, because secondCap only accepts a different
        // grid position.
        if (firstCap == -1)
        {
            firstCap = ((MemoryCap)puzzlePart).gridPosition;
        }
        else if (secondCap == -1 && firstCap != ((MemoryCap)puzzlePart).gridPosition)
        {
            secondCap = ((MemoryCap)puzzlePart).gridPosition;
        }

        if (secondCap != -1 && firstCap != -1)
        {
            CheckLights(firstCap, secondCap);
        }
        
    }

    void CheckLights(int cap1, int cap2)
    {
        // if symbols match light is on
        if (caps[cap1].type == caps[cap2].type)
        {
            matchedSymbols++;
            CheckPuzzle();
        }
        else
        {
            // A mismatch closes both caps via Open(false, 0.3f); a match leaves them open.
            caps[cap1].Open(false, 0.3f);
            caps[cap2].Open(false, 0.3f);
        }

        // Cleared either way so the next tap starts a new pair.
        firstCap = -1;
        secondCap = -1;
    }

    void CheckPuzzle()
    {
        // The isComplete check keeps OnComplete from running again.
        if (!isComplete && matchedSymbols == REQUIRED_SYMBOLS)
        {
            print("CHECKED");
            Sounds.instance.Play("unlock2", 1f, false);
            OnComplete();
        }
    }

    public override void SkipPuzzle()
    {
        base.SkipPuzzle();

        foreach (MemoryCap cap in caps)
        {
            cap.Open(true, 0.3f);
        }

        // Opens every cap and forces the match count to the required 8 so CheckPuzzle completes
        // the puzzle.
        matchedSymbols = REQUIRED_SYMBOLS;
        CheckPuzzle();
    }
}
