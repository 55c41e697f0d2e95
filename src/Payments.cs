/*
 * Unity IAP wrapper: construction registers four non-consumable product ids and starts
 * asynchronous store initialization, which hands back the controller and extensions used later for
 * buying and restoring. Successful purchases are mapped back to a shop index, recorded in Model,
 * and reported to the Shop window if it exists; failures and restores report to the same window.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class Payments : IStoreListener
{
    public static Payments instance;

    public static string SHOP_ITEM_1 = "com.welrevel.mindsweeper.chapter3"; 
    public static string SHOP_ITEM_2 = "com.welrevel.mindsweeper.chapter4"; 
    public static string SHOP_ITEM_3 = "com.welrevel.mindsweeper.removeads";
    public static string SHOP_ITEM_4 = "com.welrevel.mindsweeper.vippack";

    public string[] shopItems;

    /// <summary>
    /// Both stay null until OnInitialized runs, so DoPurchase and DoRestore need initialization to
    /// have finished.
    /// </summary>
    IStoreController controller;
    IExtensionProvider extensions;

    public Payments()
    {
        instance = this;
        Init();
    }

    void Init()
    {
        Debug.Log("Init");
        shopItems = new string[]{SHOP_ITEM_1, SHOP_ITEM_2, SHOP_ITEM_3, SHOP_ITEM_4};

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        for (var i = 0; i < shopItems.Length; i++)
        { 
            builder.AddProduct(shopItems[i], ProductType.NonConsumable);
        }

        UnityPurchasing.Initialize(this, builder);
    }

    #region IStoreListener

    public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;
        Debug.Log("OnInitialized");
    }

    public void OnInitializeFailed (InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed");
        // A failed initialization retries at once by rebuilding the product list and calling
        // Initialize again, with no limit on attempts.
        Init(); 
    }

    #endregion

    public void DoPurchase(int itemId)
    {
        // itemId is an index into shopItems, 0 to 3, in the order Init builds.
        controller.InitiatePurchase(shopItems[itemId]); 
    }

    #region IStoreListener
    public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e)
    {
        var id = GetItemIdByString(e.purchasedProduct.definition.id);
        if (id > -1)
        {
            Model.PurchaseComplete(shopItems[id]);
        }

        if (Shop.instance)
        {
            Shop.instance.PurchaseResult();
        }

        Hints.UpdateState();
        // Returning Complete tells Unity IAP the purchase is handled, even when the product id was
        // not found and nothing was recorded.
        return PurchaseProcessingResult.Complete;
    }
    #endregion
     
    public void OnPurchaseFailed (Product i, PurchaseFailureReason p)
    {
        Debug.Log("Purchase Failed " + p.ToString());

        if (Shop.instance)
        {
            Shop.instance.PurchaseResult(false);
        }
    }

    public int GetItemIdByString(string item)
    {
        for (var i = 0; i < shopItems.Length; i++)
        {
            if (shopItems[i] == item)
            {
                return i;
            }
        }

        return -1;
    }

    public void DoRestore()
    {
        // Restored transactions arrive through ProcessPurchase; this callback only reports whether
        // the restore request itself succeeded.
        extensions.GetExtension<IAppleExtensions> ().RestoreTransactions (
            (bool result) => {
                if (Shop.instance)
                {
                    Shop.instance.RestoreResult(result);
                }
            }
        );
    }
}
