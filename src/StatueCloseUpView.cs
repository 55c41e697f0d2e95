/*
 * Hides the player model while the close-up is open and shows it again on close. When isFloating
 * is set, the statue's float stops on open and restarts with 0.5 on close.
 */
using UnityEngine;

public class StatueCloseUpView : View
{
    public GameObject playerModel;
    public Floatable statueFloatable;
    public bool isFloating;

    internal override void Open()
    {
        base.Open();

        playerModel.SetActive(false);

        if (isFloating)
            statueFloatable.Deactivate();
    }

    internal override void Close()
    {
        base.Close();

        playerModel.SetActive(true);

        if (isFloating)
            statueFloatable.Activate(0.5f);
    }
}
