/*
 * The game's video ads: one after each finished level (Game asks for none once remove-ads was
 * bought), and a rewarded one the player asks for in the hints window to earn hint points. Every ad
 * shown ends in Game.AdComplete(success, isRewarded).
 */
public class Ads {

	static bool inited;

	public static void Init() {
		inited = true;
	}

	public static bool AdAvailable() {
		return inited && AdNetwork.IsReady();
	}

	/// <summary>
	/// When no level ad can be shown the game still goes on, as after a failed ad. A rewarded ad that
	/// can't be shown gives nothing, since AdComplete rewards every rewarded call.
	/// </summary>
	public static void ShowVideoAd(bool isRewarded) {
		if (!AdAvailable()) {
			if (!isRewarded) {
				Game.instance.AdComplete(false, false);
			}
			return;
		}
		AdNetwork.Show(success => Game.instance.AdComplete(success, isRewarded));
	}

	public static void ShowRewardedVideoAd() {
		ShowVideoAd(true);
	}
}
