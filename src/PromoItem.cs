/*
 * One entry in the more-games list: SetData fills the title and picture from a PromoGame, and
 * tapping either the image or the play button passes that same game to MoreGamesWindow.OpenPromo.
 */
using UnityEngine;
using UnityEngine.UI;

public class PromoItem : MonoBehaviour
{
    [HideInInspector]
    public PromoGame data;
    public Text header;
    public RawImage image;
    public Button playNow;
    public Text playNowText;

    public Button imageButton;

    void Start()
    {
        playNow.onClick.AddListener(Clicked);
        imageButton.onClick.AddListener(Clicked);
        playNowText.text = Language.GetText("playNow").ToUpper();
    }

    void Clicked()
    {
        MoreGamesWindow.OpenPromo(data);
    }

    public void SetData(PromoGame game)
    {
        data = game;
        header.text = data.name;
        this.image.texture = data.sprite;
    }
}
