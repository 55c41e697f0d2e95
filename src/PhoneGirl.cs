using UnityEngine;

/**
 * PhoneGirl.cs
 *
 */
public class PhoneGirl : Character
{
    // Static classes

    // Consts

    // Public
    public GameObject phoneCamCanvas;
    public Animator phoneCam;

    // Private
	private bool isFirstInteraction = true;

    /// <summary>
    /// Interact event.
    /// </summary>
    internal override void Interact()
    {
        // Only activate hint if the item to give is in the inventory
		hintEnabled = (!gotItem && Inventory.instance.GetSlotPositionOfType(itemToGive) > -1)? true : false;

        DispatchEvent(ComponentEventType.Action);
    }

    private void PlayFirstInteraction()
    {
		isFirstInteraction = false;
		phoneCamCanvas.SetActive(true);
		phoneCam.Play("PhoneCamWireFollow");
		Invoke("Say", 5.25f);
		Invoke("DisablePhoneCamCanvas", 9.05f);
    }

    private void DisablePhoneCamCanvas()
    {
        phoneCamCanvas.SetActive (false);
    }
}
