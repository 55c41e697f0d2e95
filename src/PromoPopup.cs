/*
 * Full-screen promo window: it shows Promo.fullscreenGame's picture and, when tapped, opens that
 * game's store link, sets Model.adClicked and closes itself through GoBack.
 */
using UnityEngine;
using UnityEngine.UI;

public class PromoPopup : BaseWindow
{
    public static PromoPopup instance;
    public Button imageButton;
    public RawImage promoImage;
    public Text headerText;

    public void Init()
    {
        base.Init();
        instance = this;
        imageButton.onClick.AddListener(()=>{ImageClicked();});
        string txt = Language.GetText("continueAdventure");
        txt = txt.ToUpper();
        headerText.text = txt;
    }

    public void UpdatePromo()
    {
        print("UpdatePromo " + Promo.fullscreenGame + ", " + Promo.fullscreenGame.sprite);
        // Without a loaded sprite the previous texture is left in place.
        if (Promo.fullscreenGame.sprite != null)
        {
            promoImage.texture = Promo.fullscreenGame.sprite;
        }
    }

    public void ImageClicked()
    {
        Application.OpenURL(Promo.fullscreenGame.googlePlayUrl);
        Model.adClicked = true;
        GoBack();
    }
}
