/*
 * Sets the barman to state 3 while this view is open and puts him back in state 0 when it closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarClosedOffView : View
{
    public Barman barman;
    internal override void Open()
    {
        base.Open();
        barman.SetState(3);
    }
    internal override void Close()
    {
        base.Close();
        barman.SetState(0);
    }
}
