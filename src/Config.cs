/*
 * Static settings shared across the game: store links for rating and cross-promotion, zoom and
 * inventory animation times, UI scale, tooltip time and hint point values.
 */
using UnityEngine;

public class Config
{
	public static string RATE_ME_GOOGLE_PLAY = "https://play.google.com/store/apps/details?id=com.welrevel.mindsweeper";
	public static string RATE_ME_IOS = "https://itunes.apple.com/app/id1457254879";
	public static string RATE_ME_URL = "www.google.com";

	public static string PROMO_GOOGLE_PLAY = "https://play.google.com/store/apps/details?id=com.draledor.faraway&referrer=utm_source%3DMachine-City%26utm_medium%3Dcrosspromotion%26utm_campaign%3DMachine-City";
	public static string PROMO_IOS = "https://itunes.apple.com/app/faraway-puzzle-escape/id1202839666";
	public static string PROMO_URL = "www.google.com";

	public static float viewZoomTime = 0.6f;
	public static float viewZoomOutTime = 0.6f;
	public static float minZoomTime = 0.6f;
	public static float inventoryItemCollectTime = 0.4f;
	public static float inventoryItemReturnTime = 0.8f;

	public static float baseUIScale = 0.527f;
	public static float chapterOutroStayTime = 10f;

	public static float TOOLTIP_STAY = 2f;
	public static float FULL_HD = 1.775f;

	public static int hintPointsPerRewardedVideo = 1;
	public static int hintPointsForPuzzleSkip = 5;
	public static int hintPointsForShowHint = 1;

	public static void Init()
	{
		// Both assignments run in order, so after Init RATE_ME_URL holds the Google Play link.
		RATE_ME_URL = RATE_ME_IOS;
		RATE_ME_URL = RATE_ME_GOOGLE_PLAY;
	}
}
