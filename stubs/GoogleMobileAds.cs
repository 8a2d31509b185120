// Stand-in for the Google Mobile Ads SDK (AdMob interstitials): no ad network is reached. A load
// fails with a message while the device is offline, else the ad is loaded until it is shown.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class InterstitialAd
	{
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		public readonly string adUnitId;
		bool loaded, destroyed;
		// What the screen would have shown: how many times this ad was put up.
		public int timesShown;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		public void LoadAd(AdRequest request)
		{
			if (destroyed) return;
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				loaded = false;
				if (AdFailedToLoad != null)
					AdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "Network Error" });
				return;
			}
			loaded = true;
		}

		public bool IsLoaded() { return loaded && !destroyed; }

		public void Show()
		{
			if (!IsLoaded()) return;
			loaded = false;
			timesShown++;
		}

		public void Destroy() { destroyed = true; loaded = false; }
	}
}
