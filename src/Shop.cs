/*
 * In-app purchase window: each ShopItem reports taps here, Buy shows a wait popup and asks
 * Payments to buy, and Payments later calls PurchaseResult or RestoreResult to refresh the items
 * and either hide the popup or show an error. While the popup is up, WindowManager.busy is set, so
 * no other window can open or close.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class Shop : BaseWindow
{
    public static Shop instance; 
    public ShopItem[] items;
  
    public GameObject popup;
    public Text popupText;
    public Text paidText;
    public Text paidTextAmazon;
    public Button popupButton;

    public Button restoreButton;
    int id;
    public float buyDelay = 5f;
    int currentItemId;

    public override void Init()
    {
        
        base.Init();
        instance = this;
        for (var i = 0; i < items.Length; i++)
        {
            items[i].Init();
        }

        popupButton.onClick.AddListener(Tapped);
        restoreButton.onClick.AddListener (Restore);
        // The restore button starts hidden; its listener is still attached.
        restoreButton.gameObject.SetActive (false);
        UpdateItems();
        HidePopup();
    }

    void Restore ()
    {
        ShowPopup(Language.GetText("pleaseWaitText").ToUpper());
        Payments.instance.DoRestore ();
    }

    void Tapped()
    {
        HidePopup();
    }

    public void UpdateItems()
    {
        // ShopItem ids go straight to Payments.DoPurchase as shopItems indexes, so the items must
        // stay in the same four-slot order used here.
        items[0].UpdateControls(Model.haveLevelPack1);
        items[1].UpdateControls(Model.haveLevelPack2);
        items[2].UpdateControls(Model.haveRemoveAds);
        items[3].UpdateControls(Model.haveAllIn);
    }

    internal void ClickedOwnedItem(int id)
    {
    }

    internal void Buy(int itemId)
    {
        ShowPopup(Language.GetText("pleaseWaitText").ToUpper()); 
        currentItemId = itemId;
        DoBuy();
    }

    void DoBuy()
    {
        Payments.instance.DoPurchase(currentItemId);
    }

    void MockPurchase()
    {
        Model.PurchaseComplete(Payments.instance.shopItems[id]);
        PurchaseResult();
    }

    void ShowPopup(string text)
    {
        WindowManager.instance.busy = true;
        // The popup button stays disabled during a wait so a tap cannot dismiss it; only a failed
        // result enables it.
        popupButton.enabled = false;
        popup.SetActive(true);
        SetPopupText(text); 
    }

    void HidePopup()
    {
        WindowManager.instance.busy = false;
        popupButton.enabled = false;
        popup.SetActive(false);
    }

    void SetPopupText(string text)
    {
        popupText.text = text;
    }

    public void PurchaseResult(bool success = true)
    {
        UpdateItems();
        // LevelSelect.instance must exist here, or this call throws.
        LevelSelect.instance.UpdateLevelAvailability();

        if (success)
        {
            HidePopup();
        }
        else
        {
            SetPopupText(Language.GetText("somethingWrong").ToUpper());
            popupButton.enabled = true;
        }
    }

    public void RestoreResult(bool success = true)
    {
        UpdateItems(); 
        if (success)
        {
            HidePopup();
        }
        else
        {
            SetPopupText(Language.GetText("somethingWrong").ToUpper());
            popupButton.enabled = true;
        } 
    }
}
