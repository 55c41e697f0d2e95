/*
 * Remote panel whose three button rows each show one object, chosen by the static buttonStates, so
 * choices persist across instances and openings. Open enables only the current floor's button,
 * unless its condition is set, and syncs hint availability. Close disables every button and
 * deactivates the level hint if it belongs to one of them. Skipping is off while the panel is
 * open.
 */
using System;
using UnityEngine;

public class RemoteView : Puzzle
{
    private int floor;

    public Touchable[] buttons;

    public GameObject[] fireButtons;

    public GameObject[] waterButtons;

    public GameObject[] heliButtons;

    private static int[] buttonStates = new int[]
    {
        1,
        0,
        0
    };

    private bool[] remoteEnableConditions = new bool[3];

    internal override void Open()
    {
        base.Open();
        canSkip = false;
        for (int i = 0; i < fireButtons.Length; i++)
        {
            // Water and heli arrays are read with fireButtons' index, so each must be at least as
            // long as fireButtons.
            fireButtons[i].SetActive(i == buttonStates[0]);
            waterButtons[i].SetActive(i == buttonStates[1]);
            heliButtons[i].SetActive(i == buttonStates[2]);
        }
        UpdateButtons();
        UpdateHintAvailability();
    }

    private void UpdateHintAvailability()
    {
        foreach (Touchable t in buttons)
        {
            if (Level.instance)
            {
                Level.instance.EnableHint(t, t.isEnabled);
            }
        }
    }

    internal override void Close()
    {
        base.Close();
        canSkip = true;
        DisableButtons();
        UpdateHintAvailability();
        if (Level.instance != null && Level.instance.hint != null)
        {
            String hintObjectName = Level.instance.hint.name;
            foreach (Touchable t in buttons)
            {
                if (t.componentId == hintObjectName)
                {
                    Level.instance.DeactivateHint();
                }
            }
        }
    }

    private void DisableButtons()
    {
        foreach (Touchable b in buttons)
        {
            b.Enable(false, true);
        }
    }

    private void UpdateButtons()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            // Button i is enabled only when it is the current floor and its condition flag is
            // false. For example, floor 1 with condition 1 false enables button 1 alone.
            buttons[i].Enable(i == floor && !remoteEnableConditions[i], true);
        }
    }

    public void SetFloor(int currentFloor)
    {
        floor = currentFloor;
    }

    public void SetButtonState(int currentFloor, int state)
    {
        buttonStates[currentFloor] = state;
    }

    public int GetButtonState(int currentFloor)
    {
        return buttonStates[currentFloor];
    }

    public void SetRemoteEnableConditions(int index, bool state)
    {
        remoteEnableConditions[index] = state;
    }
}
