// Stand-in for the Chartboost ads SDK: no ad network is reached. An interstitial is cached while
// online, shown once from the cache, and an open ad (interstitial or "more apps") is closed by the
// Android back button.
using UnityEngine;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");
		readonly string name;
		CBLocation(string name) { this.name = name; }
		public override string ToString() { return name; }
	}

	public static class CBExternal
	{
		static bool cached;
		// What the screen would show: the ad that is open now (null when none), and counts.
		public static string openAd;
		public static int interstitialsShown, moreAppsShown;

		public static void cacheInterstitial(CBLocation location)
		{
			if (Application.internetReachability != NetworkReachability.NotReachable)
				cached = true;
		}

		public static void showInterstitial(CBLocation location)
		{
			if (!cached) return;
			cached = false;
			openAd = "Interstitial " + location;
			interstitialsShown++;
		}

		public static void showMoreApps(CBLocation location)
		{
			if (Application.internetReachability == NetworkReachability.NotReachable) return;
			openAd = "MoreApps " + location;
			moreAppsShown++;
		}

		public static bool onBackPressed()
		{
			if (openAd == null) return false;
			openAd = null;
			return true;
		}
	}
}
