/*
 * A single shop slot: both its buttons route to Shop, which starts a purchase for id unless
 * UpdateControls has marked the item owned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour
{
    public int id;

    public string headerTextId;
    public Button buyButton;
    public Button bigButton;
    public Text headerText;
    public GameObject tick;

    bool ownIt;
    
    public void Init()
    {
        buyButton.onClick.AddListener(()=>{
            Clicked();
        });
        bigButton.onClick.AddListener(()=>{
            Clicked();
        });
    }

    void Clicked()
    {
        if (ownIt)
        {
            Shop.instance.ClickedOwnedItem(id);
        }
        else
        {
            Shop.instance.Buy(id);
        }

    }

    /// <summary>
    /// Owning an item shows the tick, hides the buy button and disables both GameButtons; the
    /// header text is reloaded on every call.
    /// </summary>
    public void UpdateControls(bool haveIt = false)
    {
        ownIt = haveIt;

        tick.SetActive(ownIt);
        buyButton.gameObject.SetActive(!ownIt);
        var txt = Language.GetText(headerTextId);
        headerText.text = txt.ToUpper();

        buyButton.GetComponent<GameButton>().Enable(!ownIt);
        bigButton.GetComponent<GameButton>().Enable(!ownIt);
    }
}
