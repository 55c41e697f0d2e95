/*
 * Puzzle in which five tubes go into matching slots. While the view is open, selecting a tube in
 * the inventory enables only that tube's slot target. Using a slot shows the tube, lights its text
 * and counts it up to a fixed number. Each placement then schedules two checks: after 0.3 s, the
 * first empty slot is re-enabled if nothing is selected; after 2 s, completion is tested and, once
 * all five are in, the puzzle completes a second later.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CentralMachineView : Puzzle
{
    [Header("Custom view properties")]
    [SerializeField]
    private Touchable[] tubePlaceTargets;

    [SerializeField]
    private GameObject tubeObj1;

    [SerializeField]
    private GameObject tubeObj2;

    [SerializeField]
    private GameObject tubeObj3;

    [SerializeField]
    private GameObject tubeObj4;

    [SerializeField]
    private GameObject tubeObj5;

    [SerializeField]
    private Text[] tubeTexts;

    /// <summary>
    /// This is incremented on every placement, and completion needs it to reach 5.
    /// </summary>
    private int placedTubes;

    [SerializeField]
    private Color textOnColor = Color.white;

    /// <summary>
    /// The position in this list is the tube index: the id at position i becomes tube i+1 in
    /// PlaceTube. The order must therefore line up with tubeObj1..5, tubeTexts and tubeTextNumbers.
    /// </summary>
    private string[] tubeUseTargets = new string[]
    {
        "TubeUseTarget",
        "TubeUseTarget (1)",
        "TubeUseTarget (2)",
        "TubeUseTarget (3)",
        "TubeUseTarget (4)"
    };

    private string tubeId1 = "Tube0113";

    private string tubeId2 = "Tube0213";

    private string tubeId3 = "Tube0313";

    private string tubeId4 = "Tube0413";
    private string tubeId5 = "Tube0513";

    /// <summary>
    /// Final value each tube's text counts up to, by the same index. For example, index 1 shows 0
    /// through 15.
    /// </summary>
    private int[] tubeTextNumbers = new int[]
    {
        37,
        15,
        21,
        66,
        42
    };

    private bool[] tubesPlaced = new bool[5];

    private WaitForSeconds changeDelay = new WaitForSeconds(0.01f);

    internal override void Open()
    {
        base.Open();
        // The handler is attached only while the view is open and removed in Close, so inventory
        // selections are ignored while it is closed.
        EventManager.OnInventoryEvent += ReceinveInventoryEvent;
    }

    internal override void Close()
    {
        base.Close();
        EventManager.OnInventoryEvent -= ReceinveInventoryEvent;
    }

    public void ReceinveInventoryEvent(EventManager.InventoryEventType evt, InventoryItem item)
    {
        if (evt == EventManager.InventoryEventType.Select)
        {
            if (item.type == tubeId1)
            {
                EnableTubeTarget(0);
            }
            else if (item.type == tubeId2)
            {
                EnableTubeTarget(1);
            }
            else if (item.type == tubeId3)
            {
                EnableTubeTarget(2);
            }
            else if (item.type == tubeId4)
            {
                EnableTubeTarget(3);
            }
            else if (item.type == tubeId5)
            {
                EnableTubeTarget(4);
            }
        }
    }

    /// <summary>
    /// Enables exactly one slot and disables all the others, so only the slot matching the selected
    /// tube accepts it. An index past the array end disables every slot.
    /// </summary>
    private void EnableTubeTarget(int tubeTarget)
    {
        for (int i = 0; i < tubePlaceTargets.Length; i++)
        {
            if (i == tubeTarget)
            {
                tubePlaceTargets[i].Enable(true, true);
            }
            else
            {
                tubePlaceTargets[i].Enable(false, true);
            }
        }
    }

    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, System.Object value)
    {
        // IndexOf gives -1 for ids not in the list, so other components are ignored. A match at
        // position 0 becomes tube 1.
        int tube = Array.IndexOf(tubeUseTargets, component.componentId);
        if (tube > -1)
        {
            PlaceTube(tube + 1);
        }
    }

    private void PlaceTube(int tube)
    {
        if (tube == 1)
        {
            tubeObj1.SetActive(true);
            tubeTexts[tube - 1].color = textOnColor;
            placedTubes++;
            tubesPlaced[tube - 1] = true;
            StartCoroutine(ChangeNumber(tube - 1));
        }
        else if (tube == 2)
        {
            tubeObj2.SetActive(true);
            tubeTexts[tube - 1].color = textOnColor;
            placedTubes++;
            tubesPlaced[tube - 1] = true;
            StartCoroutine(ChangeNumber(tube - 1));
        }
        else if (tube == 3)
        {
            tubeObj3.SetActive(true);
            tubeTexts[tube - 1].color = textOnColor;
            placedTubes++;
            tubesPlaced[tube - 1] = true;
            StartCoroutine(ChangeNumber(tube - 1));
        }
        else if (tube == 4)
        {
            tubeObj4.SetActive(true);
            tubeTexts[tube - 1].color = textOnColor;
            placedTubes++;
            tubesPlaced[tube - 1] = true;
            StartCoroutine(ChangeNumber(tube - 1));
        }
        else if (tube == 5)
        {
            tubeObj5.SetActive(true);
            tubeTexts[tube - 1].color = textOnColor;
            placedTubes++;
            tubesPlaced[tube - 1] = true;
            StartCoroutine(ChangeNumber(tube - 1));
        }
        // The sound and both delayed calls run after every placement, whichever branch was taken.
        Sounds.instance.Play("chargeUp3", 0.2f, false, false);
        Invoke("CheckPuzzleComplete", 2f);
        Invoke("ActivateNextTubeSlot", 0.3f);
    }

    private IEnumerator ChangeNumber(int index)
    {
        int textNumber = 0;
        // The bound is inclusive, so the final number itself is shown: for 37 the text runs 0, 1,
        // … 37, with a 0.01 s wait between steps.
        while (textNumber <= tubeTextNumbers[index])
        {
            tubeTexts[index].text = textNumber.ToString();
            textNumber++;
            yield return changeDelay;
        }
    }

    private void CheckPuzzleComplete()
    {
        // Completion is scheduled one more second out, and isComplete stops further scheduling
        // once the puzzle is done.
        if (!isComplete && placedTubes >= 5)
        {
            Invoke("CompletePuzzle", 1f);
        }
    }

    private void ActivateNextTubeSlot()
    {
        // The lowest-numbered empty slot is enabled only when no inventory item is selected. For
        // example, with tubes 1 and 3 placed, slot index 1 is enabled.
        if (Inventory.instance.GetSelectedItemType() == "none")
        {
            for (int i = 0; i < tubesPlaced.Length; i++)
            {
                if (!tubesPlaced[i])
                {
                    EnableTubeTarget(i);
                    break;
                }
            }
        }
    }

    private void CompletePuzzle()
    {
        OnComplete();
    }
}
