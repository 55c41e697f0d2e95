// Stand-in for the ad network behind the game's Ads class (not here): an ad is always ready, and each
// one reports itself as watched to the end as soon as it is shown.
using System;

public static class AdNetwork
{
	public static bool IsReady() => true;

	public static void Show(Action<bool> finished)
	{
		Console.WriteLine("Ad shown");
		finished(true);
	}
}
