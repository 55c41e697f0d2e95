/*
 * Window listing promoted games. BuildList instantiates one prefab per entry under the grid, and
 * OpenPromo opens an entry's store URL. Open scrolls the grid back to the top.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MoreGamesWindow : BaseWindow {

    public GameObject gamePrefab;
    public GameObject grid;
    public Text moreGamesHeader, advertismentHeader;

	public override void Init () {
        base.Init();

        // Both localized headers are upper-cased.
        moreGamesHeader.text = Language.GetText("moreGamesHeader").ToUpper();
        advertismentHeader.text = Language.GetText("advertisement").ToUpper();
	}

    public static void OpenPromo(PromoGame data) {
        Application.OpenURL(data.googlePlayUrl);
    }

    public void BuildList(List<PromoGame> promoGames) {

        foreach (PromoGame data in promoGames) {
            GameObject go = Instantiate(gamePrefab, grid.transform);
            PromoItem item = go.GetComponent<PromoItem>();
            item.SetData(data);
        }
    }

    public override void Open() {
        base.Open();

        // Only Y is reset; X is kept.
        grid.transform.localPosition = new Vector3(grid.transform.localPosition.x, 0f);
    }
}
